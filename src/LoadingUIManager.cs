/*
 * Awake stores the component as instance and finds its child Label. Start shows tip 0, which needs
 * LoadingWord.InitList to have run, and gives ResmgrNative.Init to a LoadTask; OnLoadOver then
 * hands AllFinsh to InitFileInfoTool and begins its resource load.
 */
using System;
using UnityEngine;

/// <summary>
/// 加载界面：检查资源版本，更新资源，完成后调用 AllFinsh
/// </summary>
public class LoadingUIManager : MonoBehaviour
{
    public static LoadingUIManager instance;
    public static Action AllFinsh;

    public UILabel loadingState;

    void Awake()
    {
        instance = this;
        loadingState = transform.Find("Label").GetComponent<UILabel>();
    }

    void Start()
    {
        loadingState.text = LoadingWord.GetTipWord(0);
        new LoadTask(ResmgrNative.Instance.Init, OnLoadOver).Load();
    }

    void OnLoadOver(LoadTask task)
    {
        InitFileInfoTool.FileCopyFinshFunc = AllFinsh;
        InitFileInfoTool.GetInstance().BeginLoadRes();
    }
}

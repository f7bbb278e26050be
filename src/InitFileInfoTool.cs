/*
 * Brings the resources of the groups in copyGroups up to date. BeginLoadRes gets the pending list
 * from ResmgrNative and starts every download; DownLoadfiles re-registers itself through
 * WaitForTaskFinish while items remain. Each successful callback removes its item, and once the
 * list empties the local version is saved and FileCopyFinshFunc is called. After an error, Finish
 * runs without saving.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class InitFileInfoTool
{
    private static InitFileInfoTool instance;
    private const string FirstEnterGame = "FirstEnterGame";
    private IList<LocalVersion.ResInfo> downLoadList;

    public string[] copyGroups = { "common" };
    public static Action FileCopyFinshFunc;

    private float total = 0;

    public static InitFileInfoTool GetInstance()
    {
        if (instance == null)
        {
            instance = new InitFileInfoTool();
        }
        return instance;
    }

    /// <summary>
    /// Reading this has a side effect: the first read for a VERSION stores the key and returns
    /// true. Later reads return false, including in later launches, since PlayerPrefs persists.
    /// </summary>
    public bool isFirstCopy
    {
        get
        {
            if (PlayerPrefs.HasKey(FirstEnterGame + Driver.VERSION))
            {
                return false;
            }
            else
            {
                PlayerPrefs.SetString(FirstEnterGame + Driver.VERSION, "true");
                return true;
            }
        }
    }

    public void BeginLoadRes()
    {
        downLoadList = ResmgrNative.Instance.GetLocaloadRes(copyGroups);
        total = downLoadList.Count;
        if (downLoadList.Count > 0)
        {
            DownLoadfiles();
        }
        else
        {
            Finish();
        }
    }

    void DownLoadfiles()
    {
        ResmgrNative.Instance.taskState.Clear();

        LoadingUIManager.instance.loadingState.text = LoadingWord.GetTipWord(1);
        foreach (var resinfo in downLoadList)
        {
            resinfo.Download(DownLoadCallBack, true, true);
        }
        // Items not yet removed are tried again when the current tasks finish.
        if (downLoadList.Count > 0)
        {
            ResmgrNative.Instance.WaitForTaskFinish(DownLoadfiles);
        }
    }

    private void DownLoadCallBack(LocalVersion.ResInfo resinfo, System.Exception err)
    {
        if (err == null)
        {
            // The lock keeps the removal and the empty check together, so onDownLoadFinish runs
            // once when the last item goes.
            lock (downLoadList)
            {
                downLoadList.Remove(resinfo);

                if (downLoadList.Count == 0)
                    onDownLoadFinish();
            }
        }
        else
        {
            ResmgrNative.Instance.WaitForTaskFinish(Finish);
        }
    }
    private void onDownLoadFinish()
    {
        ResmgrNative.Instance.verLocal.Save(copyGroups);
        Finish();
    }

    private void Finish()
    {
        // Task state is cleared before the finish callback runs.
        ResmgrNative.Instance.taskState.Clear();
        if (FileCopyFinshFunc != null)
        {
            FileCopyFinshFunc();
        }
    }

}

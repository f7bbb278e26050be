/*
 * Hooks Unity's log callback and shows each error or exception as a popup under
 * Driver.Instance.UIRoot. The popup is destroyed four seconds later by Update, or when a newer
 * error replaces it.
 */
using UnityEngine;

public class BaseGameLogTool : MonoBehaviour
{

    GameObject popItem;//弹出项
    float disposeTime = 4;

    void Start()
    {
        Debuger.EnableLog = true;
        Application.RegisterLogCallback(HandleLog);
    }

    /// <summary>
    /// Plain logs and warnings fall through without any popup.
    /// </summary>
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        string outputString = "{0}:{1}";
        //屏蔽warning，只显示错误和异常
        if (type == LogType.Error || type == LogType.Exception)
        {
            outputString = string.Format(outputString, type, (logString + '\n' + stackTrace));
            ShowDebugItem(outputString);
        }
    }

    /// <summary>
    /// 显示debug弹出项
    /// </summary>
    /// <param name="str"></param>
    void ShowDebugItem(string str)
    {
        // The old popup is destroyed first, so only one exists at a time, and the timer is reset
        // so each new error restarts the four-second countdown.
        DestroyItem();
        disposeTime = 4;
        // This expects a "DebugPopItem" prefab under Resources with a child "Label" carrying a
        // UILabel.
        Object resource = Resources.Load("DebugPopItem");

        popItem = Instantiate(resource) as GameObject;
        popItem.transform.parent = Driver.Instance.UIRoot.transform;
        popItem.transform.localPosition = Vector3.zero - new Vector3(0, 300, 0);
        popItem.transform.localScale = Vector3.one;
        UILabel label = popItem.transform.Find("Label").GetComponent<UILabel>();
        label.text = str;
    }

    void DestroyItem()
    {
        if (popItem != null)
        {
            GameObject.Destroy(popItem);
            popItem = null;
        }
    }

    void Update()
    {
        if (popItem != null)
        {
            disposeTime -= Time.deltaTime;
            if (disposeTime < 0)
            {
                DestroyItem();
            }
        }
    }
}

// 游戏的启动：替 Unity 播放器指向游戏服务器，摆好启动场景，再以每秒约 60 帧运行。
// 用法：Example <游戏服务器地址> [秒数]
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // args[0] is required; running with no arguments throws IndexOutOfRangeException before
        // anything starts.
        Start(args[0]);
        int seconds = args.Length > 1 ? int.Parse(args[1]) : 5;
        // Runs seconds × 60 frames of 1/60 s each, so the default of 5 gives 300 frames, with
        // about 4.8 s of sleep plus the work of each frame.
        for (int i = 0; i < seconds * 60; i++)
        {
            MonoBehaviour.RunFrame(1 / 60f);
            Thread.Sleep(16);
        }
    }

    public static void Start(string url)
    {
        Driver.SERVER_URL = url;
        Driver.VERSION_URL = url + "/ver.html";
        Driver.RES_URL_List = new List<string>() { url + "/" };
        Transform parent = null;
        // Builds the chain UI Root > Camera > loading > Label, putting each new object under the
        // one before it, so parent ends as Label's transform.
        foreach (string name in new string[] { "UI Root", "Camera", "loading", "Label" })
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            parent = go.transform;
        }
        parent.gameObject.AddComponent<UILabel>();
        GameObject driver = new GameObject("Driver");
        driver.AddComponent<BaseGameLogTool>();
        driver.AddComponent<BuglyScripts>();
        driver.AddComponent<Driver>();
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests : IDisposable
{
    static readonly string Cdn = Path.GetFullPath(AppContext.BaseDirectory + "../../../../stubs/cdn");
    static readonly string Ver = File.ReadAllText(Cdn + "/ver.html");
    const string Effect = "common/data/Effect.unity3d";
    readonly string temp = Directory.CreateTempSubdirectory().FullName;
    readonly List<string> logs = new List<string>();

    public BootTests()
    {
        Application.persistentDataPath = temp + "/data";
        Application.RegisterLogCallback((message, stackTrace, type) => logs.Add(type + ":" + message));
    }

    public void Dispose()
    {
        Stop();
        Directory.Delete(temp, true);
    }

    static void Stop()
    {
        UnityEngine.Object.Destroy(GameObject.Find("UI Root"));
        UnityEngine.Object.Destroy(Driver.Instance.gameObject);
    }

    // 像 example 一样对着 stubs/cdn 启动，可换掉 ver.html 和下载服务器
    void Boot(string ver = null, params string[] servers)
    {
        logs.Clear();
        // The overrides below land after the components' Awake, which runs inside Program.Start,
        // and before their Start, which waits for the first frame.
        Program.Start("file://" + Cdn);
        if (ver != null)
        {
            File.WriteAllText(temp + "/ver.html", ver);
            Driver.VERSION_URL = "file://" + temp + "/ver.html";
        }
        if (servers.Length > 0)
        {
            Driver.RES_URL_List = new List<string>(servers);
        }
        // Runs at most 2500 frames, each sleeping 2 ms, and each test then asserts Started itself.
        for (int i = 0; i < 2500 && !Started; i++)
        {
            Frames(1);
        }
    }

    bool Started { get { return logs.Contains("Log:GameData 已启动"); } }

    /// <summary>
    /// The trailing space stops a name from matching a longer name that shares its prefix.
    /// </summary>
    bool Reported(string name) { return logs.Exists(l => l.StartsWith("Error:资源与服务器不符 name:" + name + " ")); }

    Transform Popup { get { return Driver.Instance.UIRoot.transform.Find("DebugPopItem(Clone)"); } }

    void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            MonoBehaviour.RunFrame(1 / 60f);
            Thread.Sleep(2);
        }
    }

    [Fact]
    public void BootDownloadsCommonFilesAndStartsGameData()
    {
        Boot();
        Assert.True(Started);
        Assert.Equal(File.ReadAllBytes(Cdn + "/" + Effect), File.ReadAllBytes(temp + "/data/" + Effect));
        // The saved list must reproduce ver.html exactly, including line order and format.
        Assert.Equal(Ver, File.ReadAllText(temp + "/data/localver.html"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Error"));

        // 错误日志弹出 DebugPopItem，4 秒后消失；普通日志不弹
        Debug.LogError("测试错误");
        Assert.Equal(new Vector3(0, -300, 0), Popup.localPosition);
        Assert.StartsWith("Error:测试错误\n", Popup.Find("Label").GetComponent<UILabel>().text);
        // 250 frames of 1/60 s make about 4.17 s, just past the 4 seconds.
        Frames(250);
        Assert.Null(Popup);
        Debug.Log("普通日志");
        Assert.Null(Popup);
    }

    [Fact]
    public void NextServerServesWhenFirstFails()
    {
        // The first server is a folder that does not exist, so every download falls back to Cdn.
        Boot(null, "file://" + temp + "/none/", "file://" + Cdn + "/");
        Assert.True(Started);
        Assert.Contains("Log:下载资源:file://" + Cdn + "/" + Effect, logs);
        Assert.False(Reported(Effect));
    }

    [Fact]
    public void FileThatDiffersFromVerListIsReported()
    {
        // Ver.Split(' ')[1] is the first line's hash, and swapping in a made-up value makes the
        // downloaded file's MD5 disagree with the list.
        Boot(Ver.Replace(Ver.Split(' ')[1], new string('0', 32)));
        Assert.True(Started);
        Assert.True(Reported(Effect));
    }

    [Fact]
    public void FileThatNoServerHasIsReportedAndGameStartsOnce()
    {
        Boot("common/none.txt 0123456789abcdef0123456789abcdef 5\n" + Ver);
        Frames(30);
        Assert.Single(logs, "Log:GameData 已启动");
        Assert.True(Reported("common/none.txt"));
        Assert.False(Reported(Effect));
    }

    [Fact]
    public void SecondStartDownloadsNothing()
    {
        Boot();
        Stop();
        // Uses the same persistentDataPath as the first boot, which left localver.html and the
        // downloaded files in place.
        Boot();
        Assert.True(Started);
        Assert.DoesNotContain(logs, l => l.Contains("下载资源"));
    }
}

/*
 * Holds the local and remote lists and a first-in, first-out queue of URL requests that Update
 * advances one at a time. Init loads the local list and queues the ver.html request; when that
 * request finishes, it parses the remote list, gives every remote file a local entry and calls
 * onInit. GetLocaloadRes then picks the entries to update, and Update fires the WaitForTaskFinish
 * callback once the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 资源管理：读取本地和远程的资源列表，在主线程的 Update 里逐个执行下载任务
/// </summary>
public class ResmgrNative
{
    public static ResmgrNative Instance = new ResmgrNative();

    public LocalVersion verLocal;
    public RemoteVersion verRemote;
    public TaskState taskState = new TaskState();

    public class Task
    {
        public string url;
        public Action<WWW> onDone;
        public WWW www;
    }

    public class TaskState
    {
        public List<Task> tasks = new List<Task>();
        public Action onTaskFinish;

        public void Clear()
        {
            tasks.Clear();
            onTaskFinish = null;
        }
    }

    /// <summary>
    /// 读取本地和远程的列表，每个远程文件在本地列表中都有一项
    /// </summary>
    public void Init(Action onInit)
    {
        verLocal = new LocalVersion();
        AddTask(Driver.VERSION_URL, (www) =>
        {
            if (www.error != null)
            {
                Debug.LogError("获取资源版本失败:" + Driver.VERSION_URL + " " + www.error);
            }
            // A failed request still calls onInit, with an empty remote list, so nothing is picked
            // for update.
            verRemote = new RemoteVersion(www.error == null ? Encoding.UTF8.GetString(www.bytes) : "");
            verLocal.AddFiles(verRemote, false);
            onInit();
        });
    }

    /// <summary>
    /// Needs Init to have finished. Picks each local entry whose hash or size differs from the
    /// remote list; for example, the same hash with size 9 against 10 is picked. Groups that the
    /// remote list lacks are skipped.
    /// </summary>
    public List<LocalVersion.ResInfo> GetLocaloadRes(string[] groups)
    {
        List<LocalVersion.ResInfo> list = new List<LocalVersion.ResInfo>();
        foreach (string group in groups)
        {
            if (!verRemote.groups.ContainsKey(group))
            {
                continue;
            }
            foreach (RemoteVersion.Group.FileInfo file in verRemote.groups[group].files.Values)
            {
                // This lookup cannot miss, because AddFiles in Init gave every remote file a local
                // entry.
                LocalVersion.ResInfo info = verLocal.groups[group].listfiles[file.name];
                if (info.hash != file.hash || info.size != file.length)
                {
                    list.Add(info);
                }
            }
        }
        return list;
    }

    public void AddTask(string url, Action<WWW> onDone)
    {
        taskState.tasks.Add(new Task() { url = url, onDone = onDone });
    }

    public void WaitForTaskFinish(Action onFinish)
    {
        // Replaces any callback that is already waiting.
        taskState.onTaskFinish = onFinish;
    }

    public void LoadAssetBundleFromCache(string path, string name, Action<AssetBundle, string> onLoad)
    {
        onLoad(AssetBundle.CreateFromFile(Application.persistentDataPath + "/" + path), name);
    }

    /// <summary>
    /// 每帧执行排在最前的任务；没有任务时调用等待的回调
    /// </summary>
    public void Update()
    {
        if (taskState.tasks.Count == 0)
        {
            // The callback is cleared before it is called, so it fires once, and a callback that
            // registers a new one keeps it.
            Action onFinish = taskState.onTaskFinish;
            taskState.onTaskFinish = null;
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }
        Task task = taskState.tasks[0];
        if (task.www == null)
        {
            // The request is created only when its task reaches the head, so one request is in
            // flight at a time.
            task.www = new WWW(task.url);
        }
        if (task.www.isDone)
        {
            // The task is removed before onDone runs, so a callback that throws is not called
            // again on the next Update.
            taskState.tasks.Remove(task);
            task.onDone(task.www);
        }
    }
}

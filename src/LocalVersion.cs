/*
 * Keeps, for each group, a map from file path to the hash and size last recorded locally. The
 * constructor reloads localver.html by parsing it with RemoteVersion and copying its values, and
 * AddFiles then merges in remote paths that are still missing. ResInfo.Download fetches one file
 * through ResmgrNative's task queue, falling back along RES_URL_List, and can record the file's
 * hash and size and write it to disk. Save writes the chosen groups back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 本地资源列表，和 ver.html 同样格式，存在 persistentDataPath
/// </summary>
public class LocalVersion
{
    const string ListFile = "/localver.html";

    public class ResInfo
    {
        public string name;
        public string hash = "";
        public int size;

        /// <summary>
        /// 按 RES_URL_List 的顺序下载，失败就换下一个服务器；updateHash：按内容设 hash 和 size；save：存到本地
        /// </summary>
        public void Download(Action<ResInfo, Exception> onDown, bool updateHash, bool save)
        {
            Download(onDown, updateHash, save, 0);
        }

        void Download(Action<ResInfo, Exception> onDown, bool updateHash, bool save, int server)
        {
            // The name is appended straight to the base URL, so each base needs a trailing slash;
            // an empty RES_URL_List throws here.
            string url = Driver.RES_URL_List[server] + name;
            Debug.Log("下载资源:" + url);
            // The callback runs later, from ResmgrNative.Update, and a retry is appended to the
            // queue behind every waiting task. With two servers, a failure at index 0 retries at
            // index 1, and a failure there reports the last URL and its error.
            ResmgrNative.Instance.AddTask(url, (www) =>
            {
                if (www.error != null)
                {
                    if (server + 1 < Driver.RES_URL_List.Count)
                    {
                        Download(onDown, updateHash, save, server + 1);
                    }
                    else
                    {
                        onDown(this, new Exception(url + " " + www.error));
                    }
                    return;
                }
                if (updateHash)
                {
                    // This is the lowercase hex MD5 of the bytes, 32 characters as in ver.html,
                    // and a 1234-byte file gets size 1234. Nothing here compares these values with
                    // the remote list.
                    hash = BitConverter.ToString(MD5.Create().ComputeHash(www.bytes)).Replace("-", "").ToLower();
                    size = www.bytes.Length;
                }
                if (save)
                {
                    string path = Application.persistentDataPath + "/" + name;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, www.bytes);
                }
                onDown(this, null);
            });
        }
    }

    public class VerInfo
    {
        public Dictionary<string, ResInfo> listfiles = new Dictionary<string, ResInfo>();
    }

    public Dictionary<string, VerInfo> groups = new Dictionary<string, VerInfo>();

    public LocalVersion()
    {
        string path = Application.persistentDataPath + ListFile;
        if (File.Exists(path))
        {
            AddFiles(new RemoteVersion(File.ReadAllText(path)), true);
        }
    }

    /// <summary>
    /// 给列表中还没有的文件各加一项，copy 为 false 时新项为空
    /// </summary>
    public void AddFiles(RemoteVersion list, bool copy)
    {
        foreach (KeyValuePair<string, RemoteVersion.Group> group in list.groups)
        {
            if (!groups.ContainsKey(group.Key))
            {
                groups[group.Key] = new VerInfo();
            }
            foreach (RemoteVersion.Group.FileInfo file in group.Value.files.Values)
            {
                // Entries already present keep their values, so remote values never replace stored
                // ones. With copy false, a new entry has only its name until a Download with
                // updateHash fills it.
                if (!groups[group.Key].listfiles.ContainsKey(file.name))
                {
                    groups[group.Key].listfiles[file.name] = copy ? new ResInfo() { name = file.name, hash = file.hash, size = file.length } : new ResInfo() { name = file.name };
                }
            }
        }
    }

    /// <summary>
    /// The file is rewritten whole, so groups not named here are dropped from it. Unknown group
    /// names are skipped, and an empty array writes an empty file.
    /// </summary>
    public void Save(string[] saveGroups)
    {
        StringBuilder text = new StringBuilder();
        foreach (string group in saveGroups)
        {
            if (groups.ContainsKey(group))
            {
                foreach (ResInfo info in groups[group].listfiles.Values)
                {
                    text.Append(info.name + " " + info.hash + " " + info.size + "\n");
                }
            }
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Application.persistentDataPath + ListFile, text.ToString());
    }
}

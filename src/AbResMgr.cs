/*
 * Keeps one cache entry per bundle url in a static dictionary and loads each bundle at most once
 * while its entry exists. LoadCacheAb creates an entry, stores it and starts a WWW coroutine on
 * Driver.Instance; later requests for the same url either get the loaded bundle or queue their
 * callback on the entry, and doPostLoad receives the result. CacheLoadingDic_ResetCount zeroes
 * every usedNum, so a following CacheLoadingDic_Clear unloads and drops those entries unless their
 * counts are raised in between. The static Get helpers then pull single assets out of a bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class AbResMgr
{
    private AbResMgr()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            DirAbRes = "jar:file://" + Application.dataPath + "!/assets/" + "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            DirAbRes = "file:///" + Application.dataPath + "/Raw/" + "ios";
        }
        else//电脑版
        {
            DirAbRes = "file://" + Application.dataPath + "/StreamingAssets/" + "pc";
        }
    }
    /// <summary>
    /// 本地资源文件路径
    /// </summary>
    public static string m_dirRes;
    private static AbResMgr _instance = null;
    /// <summary>
    /// An entry is added before its load finishes, so a second request for the same url joins that
    /// entry instead of starting another download.
    /// </summary>
    private static Dictionary<string, AbCacheInfo> m_dictCacheLoading = new Dictionary<string, AbCacheInfo>();

    /// <summary>
    /// 清除加载列表里的空项目
    /// </summary>
    public static void CacheLoadingDic_Clear()
    {
        // Entries are gathered here and removed after the loop, because changing a Dictionary
        // while enumerating it throws InvalidOperationException.
        List<AbCacheInfo> clearList = new List<AbCacheInfo>();
        foreach (KeyValuePair<string, AbCacheInfo> item in m_dictCacheLoading)
        {
            AbCacheInfo acInfo = item.Value;
            if (acInfo.ab != null)
            {
                // Unload(false) frees the bundle but keeps objects already loaded from it. Entries
                // whose ab is null are removed without unloading.
                if (acInfo.usedNum == 0)
                {
                    clearList.Add(item.Value);
                    acInfo.ab.Unload(false);
                }
            }
            else
            {
                clearList.Add(item.Value);
            }

        }
        for (int i = 0; i < clearList.Count; i++)
        {
            // Removal is keyed by resName, so an entry is dropped only if resName equals the url
            // it was stored under.
            m_dictCacheLoading.Remove(clearList[i].resName);
            clearList[i].Release();
        }
        clearList.Clear();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 重置场景
    /// </summary>
    public static void CacheLoadingDic_ResetCount()
    {
        foreach (KeyValuePair<string, AbCacheInfo> item in m_dictCacheLoading)
        {
            item.Value.usedNum = 0;
        }
    }

    public void ClearCache()
    {
        Resources.UnloadUnusedAssets();
        Debug.Log("UnloadUnusedAssets!!!");
        System.GC.Collect();
        Debug.Log("System.GC.Collect!!!");
    }
    private static void ClearCacheImp()
    {
        Caching.CleanCache();
    }

    public static AbResMgr Instance()
    {
        if (_instance == null)
        {
            _instance = new AbResMgr();
        }
        return _instance;
    }


    public delegate void NotifyHandlerString(string text);

    /// <summary>
    /// 获取AB包资源缓存
    /// </summary>
    /// <param name="url">Assetbunld路径</param>
    /// <param name="callBackFun">获取ab文件回调</param>
    /// <returns></returns>
    public AssetBundle LoadCacheAb(string url, NotifyHandlerString callBackFun)
    {
        // For a new url the coroutine has only reached its first yield, so null is returned and
        // the result arrives through the entry. If the bundle is already loaded, it is returned
        // and callBackFun is not used.
        AbCacheInfo acImp = null;
        m_dictCacheLoading.TryGetValue(url, out acImp);
        if (acImp != null)
        {
            if (acImp.ab == null)
            {
                acImp.addCB(callBackFun);
            }
        }
        else
        {
            acImp = AbCacheInfo.NewCacheAb(url, callBackFun, null);
            m_dictCacheLoading.Add(url, acImp);
            Driver.Instance.StartCoroutine(LoadCacheAB(acImp, callBackFun, null));

        }
        return acImp.ab;

    }
    public int LoadCacheAb(string url, UnityAction<AssetBundle> OnFinished)
    {
        // A cached bundle is passed to OnFinished synchronously, a pending one queues it, and a
        // new url starts a load. The return value is 1 on every path.
        AbCacheInfo acImp = null;
        m_dictCacheLoading.TryGetValue(url, out acImp);
        if (acImp != null)
        {
            if (acImp.ab == null)
            {
                acImp.addAction(OnFinished);
            }
            else
            {
                OnFinished(acImp.ab);
            }
        }
        else
        {
            acImp = AbCacheInfo.NewCacheAb(url, null, OnFinished);
            m_dictCacheLoading.Add(url, acImp);
            Driver.Instance.StartCoroutine(LoadCacheAB(acImp, null, OnFinished));

        }
        return 1;
    }

    IEnumerator LoadCacheAB(AbCacheInfo ac, NotifyHandlerString callBackFun, UnityAction<AssetBundle> actionCB)
    {
        // The coroutine waits for the request to complete. On an error or a missing bundle,
        // doPostLoad receives null in place of a bundle.
        WWW pwww = new WWW(ac.path);
        yield return pwww;
        if (pwww != null)
        {
            if (pwww.assetBundle == null || pwww.error != null)
            {
                Debug.LogError("loadAssetBundle error path:" + ac.path);
                ac.doPostLoad(ac.resName, null);
            }
            else
            {
                ac.doPostLoad(ac.resName, pwww.assetBundle);
            }
            pwww.Dispose();
            
        }
        else
        {
            Debug.LogError("www error path:" + ac.path);
            ac.doPostLoad(ac.resName, null);
        }
    }
    private byte[] LoadDirect(string filePath)
    {
        // The buffer is sized from the stream length and filled by a single Read call.
        using (Stream fs = File.OpenRead(filePath))
        {
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, (int)fs.Length);
            return bytes;
        }
    }
    public string DirAbRes { get { return m_dirRes; } set { m_dirRes = value; } }
    /// <summary>
    /// 获取prefb预制文件
    /// </summary>
    /// <param name="ab"></param>
    /// <param name="resName"></param>
    /// <returns></returns>
    public static GameObject GetGameObj(AssetBundle ab, string resName)
    {
        if (ab == null)
        {
            Debug.LogWarning("AssetBunlde resource failed: " + resName);
            return null;
        }
        // Loading is filtered by the GameObject type, and a new instance is returned rather than
        // the asset stored in the bundle.
        GameObject res = ab.Load(resName, typeof(GameObject)) as GameObject;
        if (res == null)
        {
            Debug.LogWarning("AssetBunlde Instantiate resource failed: " + resName);
            return null;
        }
        return GameObject.Instantiate(res) as GameObject;
    }
    /// <summary>
    /// 获取资源文件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="ab"></param>
    /// <param name="resName"></param>
    /// <returns></returns>
    public static T GetResouse<T>(AssetBundle ab, string resName) where T : UnityEngine.Object
    {
        if (ab == null)
        {
            Debug.LogWarning("AssetBunlde resource failed: " + resName);
            return null;
        }
        // Unlike GetGameObj, this returns the loaded asset itself without instantiating it.
        T res = ab.Load(resName, typeof(T)) as T;
        if (res == null)
        {
            Debug.LogWarning("AssetBunlde Instantiate resource failed: " + resName);
            return null;
        }
        return res;
    }

    /// <summary>
    /// 获取单张图片
    /// </summary>
    /// <param name="ab"></param>
    /// <param name="resName"></param>
    /// <returns></returns>
    public static Texture2D GetTexture(AssetBundle ab, string resName)
    {
        // Loads without a type filter; the as-cast yields null when the named asset is not a
        // Texture2D.
        Texture2D res = ab.Load(resName) as Texture2D;
        return res;
    }
}

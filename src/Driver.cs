/*
 * Persistent root object that holds server addresses and version strings and drives loading. Awake
 * sets up the loading screen and hands InitDLL to LoadingUIManager as its completion callback.
 * InitDLL loads an assembly from a bundle and attaches its GameData type, and Update pumps
 * ResmgrNative every frame.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


public class Driver : MonoBehaviour
{
    public static string AC_DLL = "common/data/Effect.unity3d";

    public static string SERVER_URL = "http://www.game-server.example";

    public static string VERSION_URL = SERVER_URL + "/ver.html";

    static string RES_URL1 = "http://cdn1.game-server.example/";//合作方指定cdn
    static string RES_URL2 = "http://res.game-server.example/";//网易云
    static string RES_URL3 = "http://www.game-server.example/";//游戏自带服务器

    static string RES_URL4 = "http://203.0.113.10/";//备用CDN IP
    static string RES_URL5 = "http://203.0.113.11/";
    static string RES_URL6 = "http://203.0.113.12/";//CDN IP  

    public static List<string> RES_URL_List = new List<string>() { RES_URL1, RES_URL2, RES_URL3, RES_URL4, RES_URL5, RES_URL6 };

    public static string VERSION = "4.6.0";

    public static string UMENG_IOS_KEY = "YOUR_UMENG_IOS_KEY";
    public static string UMENG_ANDROID_KEY = "YOUR_UMENG_ANDROID_KEY";

    public static string SoureceVersion
    {
        get { return "27"; }
    }
    [HideInInspector]
    public string traceStr = string.Empty;
    public static Driver Instance;//单例

    public GameObject loading;

    public bool isUpdataVersion = false;

    //UIRoot组件
    public GameObject UIRoot;

    void Awake()
    {
        
        // Instance is set first, because AbResMgr starts its coroutines on Driver.Instance and
        // throws if Instance is null.
        Instance = this;
		//不允许Sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        //设置不销毁
        DontDestroyOnLoad(gameObject);

        Application.targetFrameRate = 60;

        UIRoot = GameObject.Find("UI Root");

        // This throws NullReferenceException if "UI Root" or its "Camera/loading" child is absent.
        loading = GameObject.Find("UI Root").transform.Find("Camera/loading").gameObject;
        loading.SetActive(true);
        // AllFinsh is assigned before AddComponent, because AddComponent runs the new component's
        // Awake immediately.
        LoadingUIManager.AllFinsh = InitDLL;
        loading.AddComponent<LoadingUIManager>();
        LoadingWord.InitList();


    }


    void Start()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId(Driver.UMENG_ANDROID_KEY, "yingyongbao");
        //level start here
        Umeng.GA.StartLevel("your level name");

    }

    void InitDLL()
    {
        // This only shows a message; loading still continues.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            LoadingUIManager.instance.loadingState.text = "请确认网络连接正常再进行游戏";
        }
        // The callback reads the TextAsset "Assembly-CSharp" from the bundle and loads its bytes
        // as an assembly. GameData is added as a component only if that type exists.
        ResmgrNative.Instance.LoadAssetBundleFromCache(Driver.AC_DLL, "Assembly", (ab, txt) =>
        {
            TextAsset assets = ab.Load("Assembly-CSharp", typeof(TextAsset)) as TextAsset;
            Assembly assembly = Assembly.Load(assets.bytes);
            if (assembly.GetType("GameData") != null)
            {
                gameObject.AddComponent(assembly.GetType("GameData"));
            }

        });
        // The check runs right after the load is requested, not after its callback.
        BaseCheckDownLoad.CheckDownLoadRes();
    }


    void Update()
    {
        ResmgrNative.Instance.Update();
    }
}

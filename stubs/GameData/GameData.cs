// 下载的游戏代码（GameData）的样例，游戏服务器替身把它放在 Effect.unity3d 里：Start 时只打印它已启动。
using UnityEngine;

public class GameData : MonoBehaviour
{
    void Start()
    {
        Debug.Log("GameData 已启动");
    }
}

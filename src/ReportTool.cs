/*
 * Writes one error log that names the mismatched resource with the size and hash it is given.
 */
using UnityEngine;

/// <summary>
/// 上报出错的资源：走错误日志，屏幕弹窗和 Bugly 都会收到
/// </summary>
public class ReportTool
{
    public static void SendErrorAsset(string name, string size, string hash)
    {
        Debug.LogError("资源与服务器不符 name:" + name + " size:" + size + " hash:" + hash);
    }
}

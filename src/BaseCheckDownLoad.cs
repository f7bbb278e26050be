/*
 * Compares the "common" group of the remote version list with the local one and reports each file
 * whose hash or length differs from the local record. It returns early if either list lacks that
 * group.
 */
using UnityEngine;
using System.IO;




public class BaseCheckDownLoad
{
    public BaseCheckDownLoad()
    {

    }

    private static string commonGroupStr = "common";

    public static void CheckDownLoadRes()
    {
        if (!ResmgrNative.Instance.verRemote.groups.ContainsKey(commonGroupStr) || !ResmgrNative.Instance.verLocal.groups.ContainsKey(commonGroupStr))
        {
            return;
        }

        RemoteVersion.Group remoteGroup = ResmgrNative.Instance.verRemote.groups[commonGroupStr];
        LocalVersion.VerInfo localGroup = ResmgrNative.Instance.verLocal.groups[commonGroupStr];

        if (remoteGroup != null && localGroup != null)
        {
            foreach (RemoteVersion.Group.FileInfo remoteInfo in remoteGroup.files.Values)
            {
                // Remote files with no local record are skipped, so only files present in both
                // lists are compared.
                if (localGroup.listfiles.ContainsKey(remoteInfo.name))
                {
                    LocalVersion.ResInfo localInfo = localGroup.listfiles[remoteInfo.name];
                    if (localInfo != null)
                    {
                        // The remote length is compared against the local size; a mismatch in
                        // either value triggers a report.
                        if (remoteInfo.hash != localInfo.hash || remoteInfo.length != localInfo.size)
                        {
                            ReportTool.SendErrorAsset(localInfo.name, localInfo.size.ToString(), localInfo.hash);
                        }
                    }
                }
            }
        }
    }

}

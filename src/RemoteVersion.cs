/*
 * Parses the list text into groups keyed by each path's first segment, then by the full path.
 * After trimming, a line that does not split on single spaces into exactly three fields is
 * skipped. A repeated path keeps its last line, and a size that is not a number throws. For
 * example, "common/data/Effect.unity3d <md5> 1234" lands in group common.
 */
using System.Collections.Generic;

/// <summary>
/// 资源列表 ver.html：每行一个文件，路径 md5 大小，以空格分隔；路径的第一层目录是它的组
/// </summary>
public class RemoteVersion
{
    public class Group
    {
        public class FileInfo
        {
            public string name;
            public string hash;
            public int length;
        }

        public Dictionary<string, FileInfo> files = new Dictionary<string, FileInfo>();
    }

    public Dictionary<string, Group> groups = new Dictionary<string, Group>();

    public RemoteVersion(string text)
    {
        foreach (string line in text.Split('\n'))
        {
            string[] fields = line.Trim().Split(' ');
            if (fields.Length != 3)
            {
                continue;
            }
            string group = fields[0].Split('/')[0];
            if (!groups.ContainsKey(group))
            {
                groups[group] = new Group();
            }
            groups[group].files[fields[0]] = new Group.FileInfo() { name = fields[0], hash = fields[1], length = int.Parse(fields[2]) };
        }
    }
}

// 友盟统计的替身：这里连不上友盟的服务，每个调用只打印它收到的参数。
using System;

namespace Umeng;

public class Analytics
{
    public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
    {
        Console.WriteLine("Umeng.Analytics.StartWithAppKeyAndChannelId(" + appKey + ", " + channelId + ")");
    }
}

public class GA : Analytics
{
    public static void StartLevel(string level)
    {
        Console.WriteLine("Umeng.GA.StartLevel(" + level + ")");
    }
}

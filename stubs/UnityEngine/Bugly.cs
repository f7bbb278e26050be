// 腾讯 Bugly 的替身：这里连不上 Bugly 的服务，每个调用只打印它收到的参数；
// RegisterHandler 之后，把该级别及更严重的每条日志作为上报打印出来。
using System;
using UnityEngine;

namespace com.tencent.bugly.unity3d;

public enum LogSeverity { Log, LogWarning, LogAssert, LogError, LogException }

public static class Bugly
{
    static LogSeverity[] severities = { LogSeverity.LogError, LogSeverity.LogAssert, LogSeverity.LogWarning, LogSeverity.Log, LogSeverity.LogException };

    static void Print(string call, object value) => Console.WriteLine("Bugly." + call + "(" + value + ")");

    public static void EnableLog(bool enable) => Print("EnableLog", enable);
    public static void SetAppVersion(string version) => Print("SetAppVersion", version);
    public static void SetChannel(string channel) => Print("SetChannel", channel);
    public static void SetReportDelayTime(string delay) => Print("SetReportDelayTime", delay);
    public static void InitSDK(string appId) => Print("InitSDK", appId);
    public static void EnableExceptionHandler() => Print("EnableExceptionHandler", "");

    public static void RegisterHandler(LogSeverity level)
    {
        Print("RegisterHandler", level);
        Application.RegisterLogCallback((condition, stackTrace, type) =>
        {
            if (severities[(int)type] >= level) Print("Report", severities[(int)type] + ": " + condition);
        });
    }
}

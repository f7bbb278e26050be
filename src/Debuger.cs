/// <summary>
/// 调试日志开关
/// </summary>
public class Debuger
{
    public static bool EnableLog = false;
}

/// <summary>
/// 加载界面的提示语
/// </summary>
public class LoadingWord
{
    static string[] tipWords;

    public static void InitList()
    {
        tipWords = new string[] { "正在检查资源版本...", "正在更新资源..." };
    }

    /// <summary>
    /// InitList must run first, or tipWords is null and this throws; only indexes 0 and 1 exist.
    /// </summary>
    public static string GetTipWord(int index)
    {
        return tipWords[index];
    }
}

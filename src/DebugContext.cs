/// <summary>
/// デバッグ情報を保存します。
/// </summary>
public static class DebugContext
{
    /// <summary>
    /// Static, so it holds its value across scene loads.
    /// </summary>
    public static string previousScene;
}

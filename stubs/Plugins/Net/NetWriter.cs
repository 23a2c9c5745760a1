// Stands in for the game-server client SDK's NetWriter: holds the address the next request goes to.
public static class NetWriter
{
    internal static string Url;

    public static void SetUrl(string url)
    {
        Url = url;
    }
}

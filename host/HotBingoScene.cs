/// <summary>Scene builder of HotBingo (to be written).</summary>
public static class HotBingoScene
{
    public static void Register()
    {
    }
}

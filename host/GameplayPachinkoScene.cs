/// <summary>Scene builder of GameplayPachinko (to be written).</summary>
public static class GameplayPachinkoScene
{
    public static void Register()
    {
    }
}

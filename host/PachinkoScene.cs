/// <summary>Scene builder of Pachinko (to be written).</summary>
public static class PachinkoScene
{
    public static void Register()
    {
    }
}

/// <summary>Scene builder of Pharaos (to be written).</summary>
public static class PharaosScene
{
    public static void Register()
    {
    }
}

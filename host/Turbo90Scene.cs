/// <summary>Scene builder of Turbo90 (to be written).</summary>
public static class Turbo90Scene
{
    public static void Register()
    {
    }
}

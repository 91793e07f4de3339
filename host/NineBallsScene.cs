/// <summary>Scene builder of NineBalls (to be written).</summary>
public static class NineBallsScene
{
    public static void Register()
    {
    }
}

/// <summary>Scene builder of SilverBall (to be written).</summary>
public static class SilverBallScene
{
    public static void Register()
    {
    }
}

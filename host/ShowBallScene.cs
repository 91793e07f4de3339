/// <summary>Scene builder of ShowBall (to be written).</summary>
public static class ShowBallScene
{
    public static void Register()
    {
    }
}

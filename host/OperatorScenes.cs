/// <summary>Scene builder of the operator screens (to be written).</summary>
public static class OperatorScenes
{
    public static void Register()
    {
    }
}

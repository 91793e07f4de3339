/*
 * Sets the screen height to match a target aspect ratio at the current width, and scales vectors
 * against an 800-pixel-wide reference.
 */
using UnityEngine;

public static class ScreenHelper
{
    public static void SetResolution(int width, int height)
    {
        int desiredHeight = Screen.width * height / width;
        Screen.SetResolution(Screen.width, desiredHeight, Screen.fullScreen);
    }

    public static Vector3 ScaleVector(Vector3 vector)
    {
        float factor = Screen.width / 800f;
        return vector * factor;
    }
}

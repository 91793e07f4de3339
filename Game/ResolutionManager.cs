/*
 * Forces a 4:3 render height from the current screen width, computed once per run, and rescales
 * the listed objects horizontally to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
    [SerializeField]
    private List<Transform> objectsToMaintain;

    private static int NEW_HEIGHT = -1;
    private static float INVERSE_PROPORTION = -1;

    private void Awake()
    {
        if (NEW_HEIGHT == -1)
        {
            // This uses integer math: a width of 1920 gives 1440, and a 1080 screen height then
            // gives a proportion of 0.75.
            NEW_HEIGHT = (Screen.width * 600) / 800;
            INVERSE_PROPORTION = (float) Screen.height/(float) NEW_HEIGHT;
        }

        foreach (Transform objectToMaintain in objectsToMaintain)
        {
            Vector3 scale = objectToMaintain.localScale;
            scale.x *= INVERSE_PROPORTION;
            objectToMaintain.localScale = scale;
        }

        Screen.SetResolution(Screen.width, NEW_HEIGHT, Screen.fullScreen);
    }
}

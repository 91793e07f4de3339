using UnityEngine;

/// <summary>
/// ResetObject reloads GetSceneAt(0), the first loaded scene, which may not be the active one.
/// </summary>
[RequireComponent(typeof (GUITexture))]
public class ForcedReset : MonoBehaviour
{
    // Update is called once per frame
    private void Update ()
    {
        // if we have forced a reset ...
        if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
            //... reload the scene
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetSceneAt(0).path);
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds each scene's objects when it loads, as Unity would from the scene files: Intro, then
/// Game. The tests start the game through this too.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Loads the Intro scene and runs the frame that builds it.
    /// </summary>
    public static void Start()
    {
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        SceneManager.LoadScene("Intro");
        Engine.Step();
    }

    static void Build(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Intro")
        {
            new GameObject("Intro").AddComponent<Intro>();
        }
        else if (scene.name == "Game")
        {
            GameObject manager = new GameObject("GameManager");
            manager.AddComponent<GameManager>();
            manager.AddComponent<ToastMessage>();

            GameObject mainCamera = new GameObject("Main Camera");
            mainCamera.tag = "MainCamera";
            mainCamera.transform.position = new Vector3(0f, 0f, -10f);
            Camera camera = mainCamera.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 6f;
            mainCamera.AddComponent<CameraControl>();

            // As in NGUI, the root's scale fits manualHeight pixels into the two world units that
            // its camera shows from top to bottom.
            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>().manualHeight = 720;
            GameObject uiCamera = new GameObject("Camera");
            uiCamera.transform.SetParent(uiRoot.transform);
            uiCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
            Camera ui = uiCamera.AddComponent<Camera>();
            ui.orthographic = true;
            ui.orthographicSize = 1f;
            uiCamera.AddComponent<UICamera>();

            new GameObject("BackGround").AddComponent<BackGround>();
            new GameObject("GoogleAdsService").AddComponent<GoogleAdsService>();
        }
    }
}

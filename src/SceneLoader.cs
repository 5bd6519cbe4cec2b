/*
 * A persistent singleton that switches between the main menu and the game through an additively
 * loaded loading screen. Each load routine sets loading, loads LoadingScreen, unloads the current
 * scene, waits, loads the target scene additively, waits fakeWaitForSeconds, then clears loading
 * and raises LoadingComplete. The loading screen then plays its outro and raises Complete, and
 * this class answers by unloading LoadingScreen. While loading is set, further load requests are
 * ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public static event EventHandler LoadingComplete = delegate { };
    public static SceneLoader instance;
    /// <summary>
    /// Extra seconds spent on the loading screen after the target scene is loaded.
    /// </summary>
    public float fakeWaitForSeconds;

    private bool loading;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);

        LoadingScreen.Complete += OnLoadingScreenComplete;
    }

    private void OnDestroy()
    {
        LoadingScreen.Complete -= OnLoadingScreenComplete;
    }

    private void Update()
    {
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    public void LoadGameScene()
    {
        // Ignored while a routine is running, so repeated clicks start only one load.
        if(!loading)
        {
            StartCoroutine(LoadGameSceneRoutine());
        }
    }

    public void LoadMainMenu()
    {
        if(!loading)
        {
            StartCoroutine(LoadMainMenuRoutine());
        }
    }

    public void UnloadScene(string sceneName)
    {
        SceneManager.UnloadScene(sceneName);
    }


    private IEnumerator LoadGameSceneRoutine()
    {
        loading = true;

        yield return SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);

        // Yielding the result of this call waits one frame.
        yield return SceneManager.UnloadScene("MainMenu");

        yield return new WaitForSeconds(1.0f);

        yield return SceneManager.LoadSceneAsync("MainScene", LoadSceneMode.Additive);
        // Found by name, since the loading screen is still loaded beside it.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("MainScene"));

        yield return new WaitForSeconds(fakeWaitForSeconds);

        loading = false;
        // Raised after loading is cleared, so a listener can start another load.
        LoadingComplete(this, null);
    }

    private IEnumerator LoadMainMenuRoutine()
    {
        loading = true;

        yield return SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);

        // Player data is saved while the game scene is still loaded, before it is unloaded.
        Persistence.instance.SaveAll();

        yield return new WaitForSeconds(0.25f);

        yield return SceneManager.UnloadScene("MainScene");

        yield return new WaitForSeconds(1.0f);

        yield return SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);

        yield return new WaitForSeconds(fakeWaitForSeconds);

        loading = false;
        LoadingComplete(this, null);
    }

    private void OnLoadingScreenComplete(object sender, EventArgs e)
    {
        SceneManager.UnloadScene("LoadingScreen");
    }
}

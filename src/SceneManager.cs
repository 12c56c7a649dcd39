/*
 * One shared instance loads scenes by name, or loads the scene whose build index follows the
 * loaded one.
 */
using UnityEngine;

public class SceneManager
{
    public static readonly SceneManager Instance = new SceneManager();

    public void LoadSplashScreen()
    {
        Application.LoadLevel("SplashScreen");
    }

    public void LoadControllerScreen()
    {
        Application.LoadLevel("ControllerScreen");
    }

    public void LoadMenu()
    {
        Application.LoadLevel("Menu");
    }

    public void LoadNextLevel()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}

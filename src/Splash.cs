using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour 
{
    public int nextSceneTime;
    WaitForSeconds wFS;

    /// <summary>
    /// Shows the splash for nextSceneTime seconds, then loads "MainMenu".
    /// </summary>
    void Start()
    {
        wFS = new WaitForSeconds(nextSceneTime);
        Invoke("LoadScene", nextSceneTime);
    }

    void LoadScene()
    {
        SceneManager.LoadScene("MainMenu");
    }
}

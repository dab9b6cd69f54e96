using UnityEngine;
using UnityEngine.SceneManagement;

public class TitlescreenScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
    {
        SceneManager.LoadScene("Game");
    }
    public void QuitGame()
    {
        Application.Quit();
    }
    /// <summary>
    /// Returns to the title rather than reloading the game scene.
    /// </summary>
    public void RestartGame()
    {
        SceneManager.LoadScene("Titlescreen");
    }
}

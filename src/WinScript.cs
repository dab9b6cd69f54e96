using UnityEngine;
using UnityEngine.SceneManagement;

public class WinScript : MonoBehaviour
{
    //when player hits the star, switch to "You Win!" scene
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Matches the object name, not its tag, so a renamed player cannot win.
        if(collision.name == "Player")
        {
            SceneManager.LoadScene("YouWin");
        }
    }
}

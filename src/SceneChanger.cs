/*
 * Button handlers that load scenes by build index 0, 1 or 2, or quit the application, which has no
 * effect in the editor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    public void MenuScene()
    {
        SceneManager.LoadScene(0);
    }

    public void GameScene()
    {
        SceneManager.LoadScene(1);
    }

    public void EndScene()
    {
        SceneManager.LoadScene(2);
    }

    public void ExitApp()
    {
        Application.Quit();
    }

}

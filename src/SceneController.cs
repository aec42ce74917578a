using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes by name or by build order.
/// </summary>
public class SceneController
{
    public void GotoMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Loads the scene just before the active one in build order.
    /// </summary>
    public void PreviousScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
    }
}

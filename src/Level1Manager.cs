/*
 * Ends a level by recording success or failure on the current session, restoring normal time scale
 * and loading the Lobby scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level1Manager : MonoBehaviour
{
    public void LevelCompleted()
    {
        GameData.gameSession.LevelCompleted = true;
        GameData.openLevels.Add(2);
        Time.timeScale = 1;
        SceneManager.LoadScene("Lobby");
    }

    public void LevelFailed()
    {
        GameData.gameSession.LevelCompleted = false;
        Time.timeScale = 1;
        SceneManager.LoadScene("Lobby");
    }
}

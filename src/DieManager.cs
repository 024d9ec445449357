/*
 * Respawns the player at the current spawn point with normal downward gravity, no leftover
 * movement and no active gravity field, then replays the death message.
 */
using UnityEngine;

public class DieManager : MonoBehaviour
{
    [SerializeField] private PlayerFPSController player;
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private GameObject dieText;
    [SerializeField] private GravityAxisSwitcher gravityAxisSwitcher;

    public void OnPlayerDie() {
        player.SetPosition(spawnPoint.position);
        // Disabling first makes the enable callbacks run again even when the text is already
        // showing.
        dieText.SetActive(false);
        dieText.SetActive(true);
        player.SetGravityVector(new Vector3(0, -9.81f, 0), true);
        player.ResetMovementVelocity();

        if (gravityAxisSwitcher != null) {
            gravityAxisSwitcher.ClearActiveField();
        }
    }

    public void UpdateSpawnPoint(Transform newPoint) {
        spawnPoint = newPoint;
    }
}

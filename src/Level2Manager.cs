/*
 * Swaps two sets of scene objects by layer when the mask is toggled: objects on the no-mask layers
 * show only while the mask is off, and those on the mask layers only while it is on. It also
 * records the level result in the session and returns to the lobby.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level2Manager : MonoBehaviour
{
    [SerializeField] private MaskManager maskManager;
    [SerializeField] private LayerMask NonMaskLayer;
    [SerializeField] private LayerMask WithMaskLayer;

    /// <summary>
    /// Collected once in Awake; objects created later must be added through the Add methods to be
    /// switched.
    /// </summary>
    private List<GameObject> NonMaskObjects;
    private List<GameObject> WithMaskObjects; 

    void Awake()
    {
        maskManager.OnMaskEquipped.AddListener(HandleMaskEquipped);
        maskManager.OnMaskUnequipped.AddListener(HandleMaskUnequipped);

        // FindObjectsOfType returns only active objects, so anything inactive at Awake is never
        // tracked. A layer counts when its bit is set in the mask: layer 8 tests 1 << 8 = 256.
        NonMaskObjects = FindObjectsOfType<GameObject>().Where(go => (NonMaskLayer.value & (1 << go.layer)) != 0).ToList();
        WithMaskObjects = FindObjectsOfType<GameObject>().Where(go => (WithMaskLayer.value & (1 << go.layer)) != 0).ToList();

        UpdateNonMaskObjectsVisibility(true);
        UpdateWithMaskObjectsVisibility(false);
    }

    private void OnDestroy()
    {
        maskManager.OnMaskEquipped.RemoveListener(HandleMaskEquipped);
        maskManager.OnMaskUnequipped.RemoveListener(HandleMaskUnequipped);
    }

    void UpdateNonMaskObjectsVisibility(bool active) {
        foreach (var item in NonMaskObjects)
        {
            item.SetActive(active);
        }
    }

    void UpdateWithMaskObjectsVisibility(bool active) {
        foreach (var item in WithMaskObjects)
        {
            item.SetActive(active);
        }
    }

    void HandleMaskEquipped(IMask mask) {
        UpdateNonMaskObjectsVisibility(false);
        UpdateWithMaskObjectsVisibility(true);
    }

    void HandleMaskUnequipped(IMask mask) {
        UpdateNonMaskObjectsVisibility(true);
        UpdateWithMaskObjectsVisibility(false);
    }

    public void AddNewNonMaskObject(GameObject obj) {
        NonMaskObjects.Add(obj);
        // Matches the new object to the current mask state right away instead of waiting for the
        // next toggle.
        if(MaskManager.Instance.Mask.IsEquipped) {
            obj.SetActive(false);
        } else {
            obj.SetActive(true);
        }
    }

    public void AddNewWithMaskObject(GameObject obj) {
        WithMaskObjects.Add(obj);
        if(MaskManager.Instance.Mask.IsEquipped) {
            obj.SetActive(true);
        } else {
            obj.SetActive(false);
        }
    }

    public void LevelCompleted() {
        GameData.gameSession.LevelCompleted = true;
        // Restores normal time speed before loading, since the time scale carries over between
        // scenes.
        Time.timeScale = 1f;
        SceneManager.LoadScene("Lobby");
    }
    public void LevelFailed() {
        GameData.gameSession.LevelCompleted = false;
        Time.timeScale = 1f;
        SceneManager.LoadScene("Lobby");
    }
}

/*
 * Drives the level HUD: it tints the aim image while PlayerInteract reports an object in view,
 * hides the 3D panel while a mask is equipped and shows it when unequipped, and shows the
 * session's level title.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Level1UIManager : MonoBehaviour
{
    [SerializeField] private Image aimImage;
    [SerializeField] private Color32 defaultAimColor;
    [SerializeField] private Color32 highlightedAimColor;

    [SerializeField] private GameObject _3DPanel;
    [SerializeField] private TMP_Text LevelTitleText;
    private void Awake()
    {
        aimImage.color = defaultAimColor;
        PlayerInteract.OnObjectDetected += HighlightAim;
        PlayerInteract.OnObjectLost += ResetAim;
        // MaskManager.Instance and GameData.gameSession must already exist when this Awake runs.
        MaskManager.Instance.OnMaskEquipped.AddListener(OnMaskEquipped);
        MaskManager.Instance.OnMaskUnequipped.AddListener(OnMaskUnequipped);
        LevelTitleText.text = GameData.gameSession.data.LevelTitle;
    }

    /// <summary>
    /// The PlayerInteract events are static, so without these removals they would keep calling this
    /// destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        MaskManager.Instance.OnMaskEquipped.RemoveListener(OnMaskEquipped);
        MaskManager.Instance.OnMaskUnequipped.RemoveListener(OnMaskUnequipped);
        PlayerInteract.OnObjectDetected -= HighlightAim;
        PlayerInteract.OnObjectLost -= ResetAim;
    }

    private void OnMaskUnequipped(IMask arg0)
    {
        _3DPanel.SetActive(true);
    }

    private void OnMaskEquipped(IMask arg0)
    {
        _3DPanel.SetActive(false);
    }


    public void HighlightAim()
    {
        aimImage.color = highlightedAimColor;
    }

    public void ResetAim()
    {
        aimImage.color = defaultAimColor;
    }
}

/*
 * Implements a mask that fades the post-processing color adjustments toward gray and higher
 * contrast while equipped, and back to neutral when removed. Equip and unequip only set targets;
 * Update moves the volume's current values toward them each frame, so the change is gradual.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

public class GrayMask : MonoBehaviour, IMask
{
    [SerializeField] private PlayerFPSController player;
    [SerializeField] private Volume globalVolume;

    [Header("Gray Transition")]
    [SerializeField] private float transitionSpeed = 6f;
    [SerializeField] private float graySaturation = -100f;
    [SerializeField] private float contrast = 42f;

    public bool IsEquipped { get; set; }

    /// <summary>
    /// Override taken from the global volume's profile; while null, Update does nothing.
    /// </summary>
    private ColorAdjustments colorAdjustments;
    private float targetSaturation;
    private float targetContrast;

    void Awake()
    {
        if (globalVolume != null && globalVolume.profile != null)
        {
            globalVolume.profile.TryGet(out colorAdjustments);
            if (colorAdjustments != null)
            {
                colorAdjustments.active = true;
                // The targets are still zero here, so the effect starts neutral.
                colorAdjustments.saturation.value = targetSaturation;
                colorAdjustments.contrast.value = targetContrast;
            }
        }
    }

    public void OnEquip()
    {
        IsEquipped = true;
        targetSaturation = graySaturation;
        targetContrast = contrast;
    }

    public void OnUnequip()
    {
        IsEquipped = false;
        targetSaturation = 0f;
        targetContrast = 0f;
    }

    private void Update()
    {
        if (colorAdjustments == null) return;

        float currentSat = colorAdjustments.saturation.value;
        float currentContrast = colorAdjustments.contrast.value;

        // Eases by a share of the remaining gap: at 60 fps, 0.0167 × 6 ≈ 0.1, so each frame closes
        // about a tenth of it.
        float newSat = Mathf.Lerp(currentSat, targetSaturation, Time.deltaTime * transitionSpeed);
        float newContrast = Mathf.Lerp(currentContrast, targetContrast, Time.deltaTime * transitionSpeed);

        // Snaps once within 0.05 so the value settles exactly instead of approaching forever.
        if (Mathf.Abs(newSat - targetSaturation) < 0.05f) newSat = targetSaturation;
        if (Mathf.Abs(newContrast - targetContrast) < 0.05f) newContrast = targetContrast;

        colorAdjustments.saturation.value = newSat;
        colorAdjustments.contrast.value = newContrast;
    }
}

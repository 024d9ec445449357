/*
 * Toggles the scene's single mask with the EquipMask input, calling the mask's own equip or
 * unequip and then raising the matching event so level scripts can react.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class MaskManager : MonoBehaviour
{
    public UnityEvent<IMask> OnMaskEquipped { get; private set; } = new UnityEvent<IMask>();
    public UnityEvent<IMask> OnMaskUnequipped { get; private set; } = new UnityEvent<IMask>();

    public static MaskManager Instance { get; private set; }

    private IMask mask;
    public IMask Mask { get => mask; } 

    void Awake()
    {
        Instance = this;
        // Takes the first behaviour implementing IMask; the search is unsorted, so with several
        // masks the one chosen is not fixed.
        if (mask == null) mask = FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None).OfType<IMask>().FirstOrDefault();
        InputActionsManager.Instance.GetAction("MaskManager", "EquipMask").performed += EquipMask;
    }

    private void OnDestroy()
    {
        InputActionsManager.Instance.GetAction("MaskManager", "EquipMask").performed -= EquipMask;
    }

    public void EquipMask(InputAction.CallbackContext a) {
        // The flag changes before the callback and the event, so listeners see the new state.
        if(mask.IsEquipped) {
            mask.IsEquipped = false;
            mask.OnUnequip();
            OnMaskUnequipped?.Invoke(mask);
            return;
        }
        mask.IsEquipped = true;
        mask.OnEquip();
        OnMaskEquipped?.Invoke(mask);
    }
}

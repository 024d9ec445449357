/*
 * Implements a mask that flattens the view into one of three orthographic projections. Equipping
 * saves the player's facing, makes the main camera orthographic, turns it to look from the top,
 * right or front, and hooks the three orientation inputs. Unequipping undoes these and restores
 * the facing after the side views. While equipped, an orientation input unequips, changes the
 * orientation and re-equips, then raises OnMaskUpdated for listeners such as On2DDim.
 */
using System;
using UnityEngine;

public class TwoDimensionalMask : MonoBehaviour, IMask
{
    public enum MaskOrientationEnum { Top, Right, Front }
    public bool IsEquipped { get; set; }
    /// <summary>
    /// Kept across unequips, so the next equip reuses the last chosen view; it starts as Top, the
    /// first enum value.
    /// </summary>
    public MaskOrientationEnum MaskOrientation { get; private set; }

    [SerializeField] private PlayerFPSController player;
    [SerializeField] private LayerMask BridgeLayer;

    public Action OnMaskUpdated;

    public static TwoDimensionalMask Instance { get; private set; }

    /// <summary>
    /// Saved on each equip before the side views reset the player, so unequip can restore the
    /// player's facing.
    /// </summary>
    private Quaternion playerLastRotation;

    private void Awake()
    {
        Instance = this;
    }

    private void ChangeToFrontOrientation(UnityEngine.InputSystem.InputAction.CallbackContext context) {
        if (!IsEquipped) return;
        // The old view is undone first, so its handlers are not added twice and the saved facing
        // stays the one the player had.
        OnUnequip();
        MaskOrientation = MaskOrientationEnum.Front;
        OnEquip();
        OnMaskUpdated?.Invoke();
    }

    private void ChangeToRightOrientation(UnityEngine.InputSystem.InputAction.CallbackContext context) {
        if (!IsEquipped) return;
        OnUnequip();
        MaskOrientation = MaskOrientationEnum.Right;
        OnEquip();
        OnMaskUpdated?.Invoke();
    }

    private void ChangeToTopOrientation(UnityEngine.InputSystem.InputAction.CallbackContext context) {
        if (!IsEquipped) return;
        OnUnequip();
        MaskOrientation = MaskOrientationEnum.Top;
        OnEquip();
        OnMaskUpdated?.Invoke();
    }

    public void OnEquip()
    {
        InputActionsManager.Instance.GetAction("2DMask", "TopOrientation").performed += ChangeToTopOrientation;
        InputActionsManager.Instance.GetAction("2DMask", "RightOrientation").performed += ChangeToRightOrientation;
        InputActionsManager.Instance.GetAction("2DMask", "FrontOrientation").performed += ChangeToFrontOrientation;

        player.SetFollowXRotation(true);
        player.SetFollowYRotation(false);

        playerLastRotation = player.transform.rotation;

        Camera.main.orthographic = true;
        // Centers the camera horizontally on its parent while keeping its height.
        Camera.main.transform.localPosition = new Vector3(0, Camera.main.transform.localPosition.y, 0);
        // A negative near plane lets the orthographic camera draw objects behind its own position.
        Camera.main.nearClipPlane = -50f;

        switch (MaskOrientation)
        {
            case MaskOrientationEnum.Top:
                // Pitches 90 degrees to look straight down; the player's own rotation is left as
                // it was.
                Camera.main.transform.localRotation = Quaternion.Euler(90,0,0);
                break;
            case MaskOrientationEnum.Right:
                player.SetRotation(Quaternion.Euler(0,0,0));
                // With the player reset to no rotation, a 270 degree yaw points the camera along
                // negative X relative to its parent.
                Camera.main.transform.localRotation = Quaternion.Euler(0,270,0);
                player.SetFollowXRotation(false);
                break;
            case MaskOrientationEnum.Front:
                player.SetRotation(Quaternion.Euler(0,0,0));
                Camera.main.transform.localRotation = Quaternion.Euler(0,180,0);
                player.SetFollowXRotation(false);
                break;
        }
    }

    public void OnUnequip()
    {
        InputActionsManager.Instance.GetAction("2DMask", "TopOrientation").performed -= ChangeToTopOrientation;
        InputActionsManager.Instance.GetAction("2DMask", "RightOrientation").performed -= ChangeToRightOrientation;
        InputActionsManager.Instance.GetAction("2DMask", "FrontOrientation").performed -= ChangeToFrontOrientation;

        player.SetFollowXRotation(true);
        player.SetFollowYRotation(true);

        Camera.main.orthographic = false;
        Camera.main.nearClipPlane = 0.01f;

        // Top never changed the player's rotation, so only the side views restore it.
        switch (MaskOrientation)
        {
            case MaskOrientationEnum.Right:
            case MaskOrientationEnum.Front:
                player.SetRotation(playerLastRotation);
                break;
        }
    }
}

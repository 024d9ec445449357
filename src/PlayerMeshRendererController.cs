/*
 * Keeps this renderer visible only while a mask is equipped, switching it through MaskManager's
 * equip and unequip events subscribed in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class PlayerMeshRendererController : MonoBehaviour
{
    private MeshRenderer selfMesh;

    private void Awake()
    {
        selfMesh = GetComponent<MeshRenderer>();

        MaskManager.Instance.OnMaskEquipped.AddListener(OnMaskEquipped);
        MaskManager.Instance.OnMaskUnequipped.AddListener(OnMaskUnequipped);

        // Starts hidden whatever the current mask state is.
        selfMesh.enabled = false;
    }

    private void OnMaskUnequipped(IMask arg0)
    {
        selfMesh.enabled = false;
    }

    private void OnMaskEquipped(IMask arg0)
    {
        selfMesh.enabled = true;
    }
}

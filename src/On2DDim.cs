/*
 * Shows, hides and shifts this object's direct children for one view of the 2D mask. When the mask
 * is on and its orientation matches, the children take the show state and move by the offset;
 * otherwise they take the opposite state at their original spots. It listens to both the mask
 * toggle and the orientation change, and needs both mask singletons set before its Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class On2DDim : MonoBehaviour
{
    [SerializeField] private TwoDimensionalMask.MaskOrientationEnum orientation;
    /// <summary>
    /// Visibility used while the matching view is active; the children get its opposite the rest of
    /// the time.
    /// </summary>
    [SerializeField] private bool show;
    [SerializeField] private bool changeVisibility = true;
    [SerializeField] private Vector3 offset;

    private List<GameObject> childs = new();
    /// <summary>
    /// Parallel to childs by index and captured once in Awake. Example: an offset of (0, 0, 2)
    /// takes a child at (1, 0, 0) to (1, 0, 2).
    /// </summary>
    private List<Vector3> initialPosition;
    private List<Vector3> offsetPosition;

    private void Awake()
    {
        childs = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++) {
            childs.Add(transform.GetChild(i).gameObject);
        }

        initialPosition = new List<Vector3>();
        offsetPosition = new List<Vector3>();
        foreach (var go in childs)
        {
            initialPosition.Add(go.transform.localPosition);
            offsetPosition.Add(go.transform.localPosition + offset);
        }

        MaskManager.Instance.OnMaskEquipped.AddListener(HandleMaskEquipped);
        MaskManager.Instance.OnMaskUnequipped.AddListener(HandleMaskUnequipped);
        TwoDimensionalMask.Instance.OnMaskUpdated += HandleMaskUpdated;

        if (changeVisibility) {
            foreach (var child in childs) {
                // Children start in the state used when the view is not active.
                child.SetActive(!show);
            }
        }
    }

    private void OnDestroy()
    {
        MaskManager.Instance.OnMaskEquipped.RemoveListener(HandleMaskEquipped);
        MaskManager.Instance.OnMaskUnequipped.RemoveListener(HandleMaskUnequipped);
        TwoDimensionalMask.Instance.OnMaskUpdated -= HandleMaskUpdated;
    }

    private void UpdateActiveState(TwoDimensionalMask.MaskOrientationEnum currentOrientation) {
        if (orientation == currentOrientation) {
            if (changeVisibility) {
                foreach (var child in childs) {
                    child.SetActive(show);
                }
            }

            for (int i = 0; i < childs.Count; i++) {
                childs[i].transform.localPosition = offsetPosition[i];
            }
        }
        else
        {
            if (changeVisibility) {
                foreach (var child in childs) {
                    child.SetActive(!show);
                }
            }
            foreach (var go in childs) {
                // IndexOf finds each child's slot, giving the same result as the index loop above.
                go.transform.localPosition = initialPosition[childs.IndexOf(go)];
            }
        }
    }

    private void HandleMaskUpdated() {
        UpdateActiveState(TwoDimensionalMask.Instance.MaskOrientation);
    }

    private void HandleMaskEquipped(IMask mask) {
        UpdateActiveState(TwoDimensionalMask.Instance.MaskOrientation);
    }

    private void HandleMaskUnequipped(IMask mask) {
        if (changeVisibility) {
            foreach (var child in childs) {
                child.SetActive(!show);
            }
        }

        // Positions only need restoring when this view was the active one; otherwise they are
        // already at their originals.
        if (orientation == TwoDimensionalMask.Instance.MaskOrientation) {
            for (int i = 0; i < childs.Count; i++) {
                childs[i].transform.localPosition = initialPosition[i];
            }
        }
    }
}

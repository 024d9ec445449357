/*
 * Contract for a mask: an equipped flag plus equip and unequip hooks.
 */
using UnityEngine;

public interface IMask
{
    bool IsEquipped { get; set; }

    void OnEquip();
    void OnUnequip();
}

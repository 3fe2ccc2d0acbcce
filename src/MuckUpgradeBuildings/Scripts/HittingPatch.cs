/*
 * Turns hits with the build hammer into repairs. Two Harmony prefixes share the static
 * currentItem: the SetWeapon prefix records the equipped item, and the UseHitbox prefix reads it.
 * When that item is not the build hammer, the normal hit runs unchanged. With the hammer, it
 * sphere-casts forward from the camera and checks hits nearest first. The first Upgradable that
 * needs repair and whose full cost sits in one inventory cell gets repaired: the cost is taken
 * from that cell, the hotbar is refreshed, and a repair request is sent with the object's hitable
 * id.
 */
using HarmonyLib;
using System;
using UnityEngine;

namespace MuckUpgradeBuildings
{
    class HittingPatch
    {
        /// <summary>
        /// Stays null until SetWeapon has run at least once.
        /// </summary>
        public static InventoryItem currentItem;
        [HarmonyPatch(typeof(UseInventory), nameof(UseInventory.SetWeapon))]
        [HarmonyPrefix]
        private static void SetWeaponPrefix(InventoryItem item)
        {
            currentItem = item;
        }

        [HarmonyPatch(typeof(HitBox), nameof(HitBox.UseHitbox))]
        [HarmonyPrefix]
        private static bool UseHitboxPrefix(HitBox __instance)
        {
            // Any weapon other than the build hammer, including no recorded weapon, falls through
            // to the game's normal hit logic.
            if(currentItem == null || currentItem.id != HammerPatches.buildHammerID)
            {
                return true;
            }

            // Reach grows with the player's chunk armor multiplier; for example, a multiplier of
            // 0.5 gives 1.2 + 0.5 = 1.7 units.
            float range = 1.2f + PlayerStatus.Instance.currentChunkArmorMultiplier;
            // The cast starts 0.1 units in front of the camera, uses a radius of 3 and only hits
            // layers in whatIsHittable.
            RaycastHit[] hits = Physics.SphereCastAll(__instance.playerCam.position + __instance.playerCam.forward * 0.1f, 3f, __instance.playerCam.forward, range, __instance.whatIsHittable);
            // The hits are sorted by ascending distance so the nearest repairable object is the
            // one chosen.
            Array.Sort(hits, (RaycastHit x, RaycastHit y) => x.distance.CompareTo(y.distance));
            // Returning false even with no hits means a hammer swing never runs the original
            // damage logic.
            if (hits.Length < 1) { return false; }
            foreach (RaycastHit raycastHit in hits)
            {
                Upgradable upgradable = raycastHit.collider.GetComponent<Upgradable>();
                if (upgradable != null)
                {
                    //valid object but check if repair possible
                    if (upgradable.isRepairable())
                    {
                        //check if materials are available
                        bool hasMaterials = false;
                        int itemId = upgradable.getRepairItemID();
                        int itemAmount = upgradable.getRepairCost();
                        InventoryCell repairCell = null;
                        
                        // Only a single cell holding the whole cost counts. Stacks are not
                        // combined, so a cost of 10 spread as 6 and 6 over two cells gives no
                        // repair.
                        foreach(InventoryCell cell in InventoryUI.Instance.cells)
                        {
                            if(cell.currentItem != null)
                            {
                                if(cell.currentItem.id == itemId)
                                {
                                    if(cell.currentItem.amount >= itemAmount)
                                    {
                                        hasMaterials = true;
                                        repairCell = cell;
                                        break;
                                    }
                                }
                            }
                        }
                        if(hasMaterials && repairCell != null)
                        {
                            // A stack larger than the cost is reduced in place; a stack exactly
                            // equal to the cost is removed from the cell.
                            if(repairCell.currentItem.amount > itemAmount)
                            {
                                repairCell.currentItem.amount -= itemAmount;
                                repairCell.UpdateCell();
                            }
                            else if(repairCell.currentItem.amount == itemAmount)
                            {
                                repairCell.RemoveItem();
                            }
                            InventoryUI.Instance.hotbar.UpdateHotbar();
                            // The repair itself is requested over the network by hitable id; this
                            // method does not call repair() directly.
                            UpgradeClientSend.HandleRepair(upgradable.GetComponent<Hitable>().GetId());
                            // Stops after the first successful repair, so one swing repairs at
                            // most one object.
                            break;
                        }
                    }
                }
            }

            return false;
        }
    }
}

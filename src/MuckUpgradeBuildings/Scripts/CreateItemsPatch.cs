/*
 * After the game fills its item table, this adds a build hammer item. The item takes Copy from the
 * item named Chunky Hammer, then gets the mod's own mesh, material and sprite and a crafting cost
 * of five Wood, and its id is stored in HammerPatches.buildHammerID. A second postfix on
 * CraftingUI.Awake appends that item to the second crafting tab, so it reads the stored id and
 * needs the first postfix to have run already.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MuckUpgradeBuildings
{
    class CreateItemsPatch
    {
        [HarmonyPatch(typeof(ItemManager), nameof(ItemManager.InitAllItems))]
        [HarmonyPostfix]
        private static void Postfix()
        {
            // With no items there is nothing to copy or link to, so nothing is added and
            // buildHammerID keeps its value.
            if(ItemManager.Instance.allItems.Count < 1)
            {
                return;
            }
            Debug.Log("Adding Hammer");
            InventoryItem copiedItem = ScriptableObject.CreateInstance<InventoryItem>();
            foreach(InventoryItem item in ItemManager.Instance.allItems.Values)
            {
                if(item.name == "Chunky Hammer")
                {
                    copiedItem.Copy(item, 1);
                    break;
                }
            }
            copiedItem.name = "Build Hammer";
            copiedItem.description = "Repair, upgrade and destroy structures.";
            // The new id is the current count, e.g. 120 items give id 120, so no existing item may
            // already use that id.
            copiedItem.id = ItemManager.Instance.allItems.Count;
            copiedItem.mesh = MuckUpgradeBuildings.hammerMesh;
            copiedItem.material = MuckUpgradeBuildings.hammerMaterial;
            copiedItem.sprite = Sprite.Create(MuckUpgradeBuildings.hammerSprite, new Rect(0.0f, 0.0f, MuckUpgradeBuildings.hammerSprite.width, MuckUpgradeBuildings.hammerSprite.height), new Vector2(0.5f, 0.5f));
            InventoryItem.CraftRequirement req = new InventoryItem.CraftRequirement();
            foreach (InventoryItem item in ItemManager.Instance.allItems.Values)
            {
                if(item.name == "Wood")
                {
                    req.item = item;
                    break;
                }
            }
            req.amount = 5;
            copiedItem.requirements = (new InventoryItem.CraftRequirement[] { req });
            ItemManager.Instance.allItems.Add(copiedItem.id, copiedItem);
            Debug.Log("Added Hammer");

            HammerPatches.buildHammerID = copiedItem.id;
        }

        [HarmonyPatch(typeof(CraftingUI), nameof(CraftingUI.Awake))]
        [HarmonyPostfix]
        private static void CraftingPostfix(CraftingUI __instance)
        {
            // Index 1 is the second tab, and a new array one element longer is built because
            // arrays cannot grow.
            InventoryItem[] items = __instance.tabs[1].items;
            InventoryItem[] newItems = new InventoryItem[items.Length + 1];
            items.CopyTo(newItems, 0);
            newItems[items.Length] = ItemManager.Instance.allItems[HammerPatches.buildHammerID];
            __instance.tabs[1].items = newItems;
        }
    }
}

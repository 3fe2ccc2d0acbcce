/*
 * Harmony prefixes replace the cauldron's material, craftable, fuel and update logic so that the
 * building's current level scales its output, speed and fuel use. Each prefix finds the
 * UpgradableCauldron on a parent object and keeps the run state there (processing flag, elapsed
 * time and target time) rather than on the synced chest. UpdateCraftables starts a run, and Update
 * advances it and calls ProcessItem when the time is up. Returning false skips the game's original
 * method.
 */
using HarmonyLib;
using UnityEngine;

namespace MuckUpgradeBuildings
{
	internal class CauldronPatch
	{
		[HarmonyPatch(typeof(CauldronSync), "AddMaterial")]
		[HarmonyPrefix]
		public static bool addMaterialPrefix(CauldronSync __instance, InventoryItem item, int processedItemId)
		{
			UpgradableCauldron cauldron = __instance.gameObject.GetComponentInParent<UpgradableCauldron>();
			// Output slot 5 starts as a clone of the processed item's template holding
			// processFactor items, or grows by processFactor. At a level with factor 3, for
			// example, an existing stack of 2 becomes 5.
			if (__instance.cells[5] == null)
			{
				__instance.cells[5] = Object.Instantiate<InventoryItem>(ItemManager.Instance.allItems[processedItemId]);
				__instance.cells[5].amount = cauldron.currentLevel.processFactor;
			}
			else
			{
				__instance.cells[5].amount = __instance.cells[5].amount + cauldron.currentLevel.processFactor;
			}
			ClientSend.ChestUpdate(__instance.id, 5, processedItemId, __instance.cells[5].amount);
			return false;
		}

		[HarmonyPatch(typeof(CauldronSync), "UpdateCraftables")]
		[HarmonyPrefix]
		public static bool updateCraftablesPrefix(CauldronSync __instance)
		{
			UpgradableCauldron cauldron = __instance.GetComponentInParent<UpgradableCauldron>();
			InventoryItem inventoryItem = __instance.CanProcess();
			if (!cauldron.processing && inventoryItem != null)
			{
				ItemFuel fuel = __instance.cells[0].fuel;
				cauldron.currentProcessTime = 0f;
				// Process time is divided by both the fuel's multiplier and the level's speed. A
				// 10-second item with multiplier 1 at speed 1.5 takes about 6.7 seconds.
				cauldron.timeToProcess = inventoryItem.processTime / fuel.speedMultiplier / cauldron.currentLevel.speedFactor;
				cauldron.processing = true;
			}
			if (CauldronUI.Instance && OtherInput.Instance.currentChest == __instance)
			{
				CauldronUI.Instance.CopyChest(OtherInput.Instance.currentChest);
				CauldronUI.Instance.processBar.transform.localScale = new Vector3(cauldron.currentProcessTime / cauldron.timeToProcess, 1f, 1f);
			}
			return false;
		}

		[HarmonyPatch(typeof(CauldronSync), "UseFuel")]
		[HarmonyPrefix]
		public static bool useFuelPrefix(CauldronSync __instance, InventoryItem fuelItem)
		{
			UpgradableCauldron cauldron = __instance.GetComponentInParent<UpgradableCauldron>();
			ItemFuel fuel = fuelItem.fuel;
			if (fuel.currentUses > 0)
			{
				fuel.currentUses = 0;
			}
			// Uses are counted downward from zero, and one fuel item is spent once the count
			// reaches -maxUses × fuelFactor. With maxUses 5 and factor 2, one item lasts ten
			// calls.
			fuel.currentUses--;
			if (fuel.currentUses <= -fuel.maxUses * cauldron.currentLevel.fuelFactor)
			{
				fuelItem.amount--;
				fuel.currentUses = 0;
				ClientSend.ChestUpdate(__instance.id, 0, fuelItem.id, fuelItem.amount);
			}
			if (fuelItem.amount <= 0)
			{
				fuelItem = null;
				ClientSend.ChestUpdate(__instance.id, 0, -1, 0);
			}
			return false;
		}

		[HarmonyPatch(typeof(CauldronSync), "Update")]
		[HarmonyPrefix]
		public static bool updatePrefix(CauldronSync __instance)
		{
			UpgradableCauldron cauldron = __instance.GetComponentInParent<UpgradableCauldron>();
			if (!cauldron.processing)
			{
				return false;
			}
			if (__instance.CanProcess() == null)
			{
				// When nothing can be processed, the game's own Update runs instead of this one.
				return true;
			}
			cauldron.currentProcessTime += Time.deltaTime;
			if (CauldronUI.Instance && OtherInput.Instance.currentChest == __instance)
			{
				CauldronUI.Instance.processBar.transform.localScale = new Vector3(cauldron.currentProcessTime / cauldron.timeToProcess, 1f, 1f);
			}
			if (cauldron.currentProcessTime >= cauldron.timeToProcess)
			{
				__instance.ProcessItem();
				cauldron.currentProcessTime = 0f;
			}
			return false;
		}
	}
}

/*
 * Harmony prefixes replace the furnace's material, start, fuel and update logic so that the parent
 * UpgradableFurnace's level scales output, speed and fuel use. StartProcessing records the fuel
 * (slot 0), the metal (slot 1) and the target time on that component. Update adds frame time there
 * and calls ProcessItem when the target is reached, and AddMaterial adds level-scaled output to
 * slot 2. Each prefix returns false to skip the original, except Update when CanProcess fails.
 */
using HarmonyLib;
using UnityEngine;

namespace MuckUpgradeBuildings
{
	internal class FurnacePatch
	{
		[HarmonyPatch(typeof(FurnaceSync), "AddMaterial")]
		[HarmonyPrefix]
		public static bool addMaterialPrefix(FurnaceSync __instance, InventoryItem item, int processedItemId)
		{
			UpgradableFurnace furnace = __instance.gameObject.GetComponentInParent<UpgradableFurnace>();
			if (__instance.cells[2] == null)
			{
				// A fresh clone of the item template is used so that the stack's amount can be set
				// without changing the shared template.
				__instance.cells[2] = Object.Instantiate<InventoryItem>(ItemManager.Instance.allItems[processedItemId]);
				__instance.cells[2].amount = furnace.currentLevel.processFactor;
			}
			else
			{
				__instance.cells[2].amount = __instance.cells[2].amount + furnace.currentLevel.processFactor;
			}
			ClientSend.ChestUpdate(__instance.id, 2, processedItemId, __instance.cells[2].amount);
			return false;
		}

		[HarmonyPatch(typeof(FurnaceSync), "StartProcessing")]
		[HarmonyPrefix]
		public static bool startProcessingPrefix(FurnaceSync __instance)
		{
			UpgradableFurnace furnace = __instance.GetComponentInParent<UpgradableFurnace>();
			furnace.currentFuel = __instance.cells[0];
			furnace.currentMetal = __instance.cells[1];
			ItemFuel fuel = furnace.currentFuel.fuel;
			furnace.currentProcessTime = 0f;
			furnace.timeToProcess = furnace.currentMetal.processTime / fuel.speedMultiplier / furnace.currentLevel.speedFactor;
			furnace.processing = true;
			return false;
		}

		[HarmonyPatch(typeof(FurnaceSync), "UseFuel")]
		[HarmonyPrefix]
		public static bool useFuelPrefix(FurnaceSync __instance, InventoryItem fuelItem)
		{
			UpgradableFurnace furnace = __instance.GetComponentInParent<UpgradableFurnace>();
			ItemFuel fuel = fuelItem.fuel;
			if (fuel.currentUses > 0)
			{
				fuel.currentUses = 0;
			}
			fuel.currentUses--;
			// The threshold scales with fuelFactor, so a level with factor 3 gets three times the
			// uses from each fuel item before the item's amount drops by one and slot 0 is
			// re-sent.
			if (fuel.currentUses <= -fuel.maxUses * furnace.currentLevel.fuelFactor)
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

		[HarmonyPatch(typeof(FurnaceSync), "Update")]
		[HarmonyPrefix]
		public static bool updatePrefix(FurnaceSync __instance)
		{
			UpgradableFurnace furnace = __instance.GetComponentInParent<UpgradableFurnace>();
			if (!furnace.processing)
			{
				return false;
			}
			if (!__instance.CanProcess())
			{
				return true;
			}
			furnace.currentProcessTime += Time.deltaTime;
			if (FurnaceUI.Instance && OtherInput.Instance.currentChest == __instance)
			{
				FurnaceUI.Instance.processBar.transform.localScale = new Vector3(furnace.currentProcessTime / furnace.timeToProcess, 1f, 1f);
			}
			if (furnace.currentProcessTime >= furnace.timeToProcess)
			{
				__instance.ProcessItem();
				// Only the timer is reset. The processing flag stays set, so the next item starts
				// timing at once with the same timeToProcess.
				furnace.currentProcessTime = 0f;
			}
			return false;
		}
	}
}

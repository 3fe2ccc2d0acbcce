using HarmonyLib;
using UnityEngine;

namespace MuckUpgradeBuildings
{
	internal class FurnacePatch
	{
		[HarmonyPatch(typeof(FurnaceSync), "AddMaterial")]
		[HarmonyPrefix]
		public static bool processPrefix(FurnaceSync __instance, InventoryItem item, int processedItemId)
		{
			UpgradableFurnace componentInParent = __instance.gameObject.GetComponentInParent<UpgradableFurnace>();
			if (__instance.cells[2] == null)
			{
				__instance.cells[2] = Object.Instantiate<InventoryItem>(ItemManager.Instance.allItems[processedItemId]);
				__instance.cells[2].amount = componentInParent.currentLevel.processFactor;
			}
			else
			{
				__instance.cells[2].amount = __instance.cells[2].amount + componentInParent.currentLevel.processFactor;
			}
			ClientSend.ChestUpdate(__instance.id, 2, processedItemId, __instance.cells[2].amount);
			return false;
		}

		[HarmonyPatch(typeof(FurnaceSync), "StartProcessing")]
		[HarmonyPrefix]
		public static bool startProcessingPrefix(FurnaceSync __instance)
		{
			UpgradableFurnace component = __instance.GetComponentInParent<UpgradableFurnace>();
			component.currentFuel = __instance.cells[0];
			component.currentMetal = __instance.cells[1];
			ItemFuel fuel = component.currentFuel.fuel;
			component.currentProcessTime = 0f;
			component.timeToProcess = component.currentMetal.processTime / fuel.speedMultiplier / component.currentLevel.speedFactor;
			component.processing = true;
			return false;
		}

		[HarmonyPatch(typeof(FurnaceSync), "UseFuel")]
		[HarmonyPrefix]
		public static bool useFuelPrefix(FurnaceSync __instance, InventoryItem fuelItem)
		{
			UpgradableFurnace component = __instance.GetComponentInParent<UpgradableFurnace>();
			ItemFuel fuel = fuelItem.fuel;
			if (fuel.currentUses > 0)
			{
				fuel.currentUses = 0;
			}
			fuel.currentUses--;
			if (fuel.currentUses <= -fuel.maxUses * component.currentLevel.fuelFactor)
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
			UpgradableFurnace component = __instance.GetComponentInParent<UpgradableFurnace>();
			if (!component.processing)
			{
				return false;
			}
			if (!__instance.CanProcess())
			{
				return true;
			}
			component.currentProcessTime += Time.deltaTime;
			if (FurnaceUI.Instance && OtherInput.Instance.currentChest == __instance)
			{
				FurnaceUI.Instance.processBar.transform.localScale = new Vector3(component.currentProcessTime / component.timeToProcess, 1f, 1f);
			}
			if (component.currentProcessTime >= component.timeToProcess)
			{
				__instance.ProcessItem();
				component.currentProcessTime = 0f;
			}
			return false;
		}
	}
}

/*
 * Drives the client side of the upgrade menu: which building the player is looking at, what the
 * menu offers, and what happens when a choice is made. checkForUpgradable picks the nearest
 * Upgradable within 5 units along the camera ray and tints it gray. openMenu checks the inventory,
 * records the cell and cost to pay with, and shows the menu, and closeMenu acts on the selection.
 * All state is static, so openMenu must run before closeMenu for the stored cell and flags to
 * match the current building. noHammer clears the selection and its tint.
 */
using System;
using UnityEngine;

namespace MuckUpgradeBuildings
{
	internal class Upgrade
	{
		private static MenuScript menuScript
		{
			get
			{
				return MuckUpgradeBuildings.menuScript;
			}
		}

		public static void noHammer()
		{
			if (Upgrade.currentBuild != null)
			{
				Upgrade.currentBuild.gameObject.GetComponentInChildren<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 1f);
				Upgrade.currentBuild = null;
			}
		}

		public static void checkForUpgradable()
		{
			if (PlayerMovement.Instance == null)
			{
				return;
			}
			Upgradable upgradable = null;
			RaycastHit[] hits = Physics.RaycastAll(PlayerMovement.Instance.playerCam.transform.position, PlayerMovement.Instance.playerCam.transform.forward, 5f);
			// RaycastAll returns hits in no guaranteed order, so they are sorted by distance to
			// make the nearest Upgradable win.
			Array.Sort<RaycastHit>(hits, (RaycastHit x, RaycastHit y) => x.distance.CompareTo(y.distance));
			foreach (RaycastHit raycastHit in hits)
			{
				upgradable = raycastHit.collider.GetComponent<Upgradable>();
				if (upgradable != null)
				{
					break;
				}
			}
			// Colors change only when the target changes: the new target is grayed and the old one
			// is restored to white.
			if (upgradable != null && Upgrade.currentBuild != upgradable)
			{
				upgradable.gameObject.GetComponentInChildren<MeshRenderer>().material.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				if (Upgrade.currentBuild != null)
				{
					Upgrade.currentBuild.gameObject.GetComponentInChildren<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 1f);
				}
			}
			if (upgradable == null && Upgrade.currentBuild != null)
			{
				Upgrade.currentBuild.gameObject.GetComponentInChildren<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 1f);
			}
			Upgrade.currentBuild = upgradable;
		}

		public static void openMenu()
		{
			if (OtherInput.Instance.OtherUiActive())
			{
				return;
			}
			if (Upgrade.currentBuild == null)
			{
				return;
			}
			Upgrade.canUpgrade = false;
			if (Upgrade.currentBuild.isUpgradable())
			{
				int upgradeItemID = Upgrade.currentBuild.getUpgradeItemID();
				int upgradeCost = Upgrade.currentBuild.getUpgradeCost();
				Upgrade.upgradeAmount = upgradeCost;
				foreach (InventoryCell inventoryCell in InventoryUI.Instance.cells)
				{
					// Only a single cell holding at least the full cost counts, and the first such
					// cell is kept for payment. A cost split across two stacks is therefore
					// reported as not enough.
					if (inventoryCell.currentItem != null && inventoryCell.currentItem.id == upgradeItemID && inventoryCell.currentItem.amount >= upgradeCost)
					{
						Upgrade.canUpgrade = true;
						Upgrade.upgradeCell = inventoryCell;
						break;
					}
				}
				string upgradeText = Upgrade.canUpgrade ? ("Upgrade to " + Upgrade.currentBuild.getNextLevelName() + "\nwith " + upgradeCost.ToString() + " " + Upgrade.currentBuild.getUpgradeItem()) : ("Need " + upgradeCost.ToString() + " " + Upgrade.currentBuild.getUpgradeItem());
				Upgrade.menuScript.changeUpgradeText(upgradeText);
			}
			else
			{
				Upgrade.menuScript.changeUpgradeText("Cannot be upgraded further");
			}
			Upgrade.canRepair = false;
			if (Upgrade.currentBuild.isRepairable())
			{
				int repairItemID = Upgrade.currentBuild.getRepairItemID();
				int repairCost = Upgrade.currentBuild.getRepairCost();
				Upgrade.repairAmount = repairCost;
				foreach (InventoryCell inventoryCell in InventoryUI.Instance.cells)
				{
					if (inventoryCell.currentItem != null && inventoryCell.currentItem.id == repairItemID && inventoryCell.currentItem.amount >= repairCost)
					{
						Upgrade.canRepair = true;
						Upgrade.repairCell = inventoryCell;
						break;
					}
				}
				string repairText = Upgrade.canRepair ? ("Repair\nwith " + repairCost.ToString() + " " + Upgrade.currentBuild.getRepairItem()) : ("Need " + repairCost.ToString() + " " + Upgrade.currentBuild.getRepairItem());
				Upgrade.menuScript.changeRepairText(repairText);
			}
			else
			{
				Upgrade.menuScript.changeRepairText("This structure\nis fully repaired");
			}
			Upgrade.menuScript.show();
			Upgrade.menuOpen = true;
		}

		public static void closeMenu()
		{
			if (!Upgrade.menuOpen)
			{
				return;
			}
			Upgrade.menuOpen = false;
			Debug.Log("Upgrade: " + Upgrade.menuScript.getSelected().ToString());
			MenuScript.MenuOptions selected = Upgrade.menuScript.getSelected();
			Upgrade.menuScript.hide();
			if (Upgrade.canUpgrade && selected == MenuScript.MenuOptions.Upgrade)
			{
				// The building is not changed here; it changes when the matching packet reaches
				// UpgradeClientHandle. The payment, however, is taken locally right away.
				UpgradeClientSend.HandleUpgrade(Upgrade.currentBuild.getHitable().GetId());
				// A stack larger than the cost is reduced, and an exact match empties the cell.
				// For example, 5 bars with cost 1 leave 4.
				if (Upgrade.upgradeCell.currentItem.amount > Upgrade.upgradeAmount)
				{
					Upgrade.upgradeCell.currentItem.amount -= Upgrade.upgradeAmount;
					Upgrade.upgradeCell.UpdateCell();
				}
				else if (Upgrade.upgradeCell.currentItem.amount == Upgrade.upgradeAmount)
				{
					Upgrade.upgradeCell.RemoveItem();
				}
				InventoryUI.Instance.hotbar.UpdateHotbar();
				return;
			}
			if (Upgrade.canRepair && selected == MenuScript.MenuOptions.Repair)
			{
				UpgradeClientSend.HandleRepair(Upgrade.currentBuild.getHitable().GetId());
				if (Upgrade.repairCell.currentItem.amount > Upgrade.repairAmount)
				{
					Upgrade.repairCell.currentItem.amount -= Upgrade.repairAmount;
					Upgrade.repairCell.UpdateCell();
				}
				else if (Upgrade.repairCell.currentItem.amount == Upgrade.repairAmount)
				{
					Upgrade.repairCell.RemoveItem();
				}
				InventoryUI.Instance.hotbar.UpdateHotbar();
				return;
			}
			// Destroy needs no items and acts directly on the building, without sending a packet.
			if (selected == MenuScript.MenuOptions.Destroy)
			{
				Upgrade.currentBuild.destroy();
			}
		}

		/// <summary>
		/// The building currently aimed at, or null when nothing is. checkForUpgradable sets it,
		/// and both menu methods read it.
		/// </summary>
		private static Upgradable currentBuild;

		/// <summary>
		/// The cell and amount that openMenu chooses for payment, which closeMenu then deducts.
		/// </summary>
		private static InventoryCell upgradeCell;

		private static InventoryCell repairCell;

		private static int upgradeAmount;

		private static int repairAmount;

		private static bool canUpgrade;

		private static bool canRepair;

		private static bool menuOpen;
	}
}

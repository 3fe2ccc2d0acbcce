/*
 * Holds one furnace upgrade level: a process factor, speed and fuel factors, the items and counts
 * needed to upgrade or repair, and a texture. Item fields are either given directly or resolved by
 * name in init against ItemManager's item table.
 */
using UnityEngine;

namespace MuckUpgradeBuildings
{
	public class FurnaceLevel
	{
		public FurnaceLevel(string name, int processFactor, float speedFactor, float fuelFactor, InventoryItem upgradeItem, InventoryItem repairItem, int upgradeCost, int repairCost, Texture2D texture)
		{
			this.name = name;
			this.processFactor = processFactor;
			this.speedFactor = speedFactor;
			this.fuelFactor = fuelFactor;
			this.upgradeItem = upgradeItem;
			this.repairItem = repairItem;
			this.upgradeCost = upgradeCost;
			this.repairCost = repairCost;
			this.texture = texture;
			this.initiated = true;
		}

		/// <summary>
		/// Only the item names are stored here, so upgradeItem and repairItem stay null until init
		/// runs.
		/// </summary>
		public FurnaceLevel(string name, int processFactor, float speedFactor, float fuelFactor, string upgradeItemString, string repairItemString, int upgradeCost, int repairCost, Texture2D texture)
		{
			this.name = name;
			this.processFactor = processFactor;
			this.speedFactor = speedFactor;
			this.fuelFactor = fuelFactor;
			this.upgradeCost = upgradeCost;
			this.repairCost = repairCost;
			this.texture = texture;
			this.repairItemString = repairItemString;
			this.upgradeItemString = upgradeItemString;
			this.initiated = false;
		}

		public bool isInitiated()
		{
			return this.initiated;
		}

		public void init()
		{
			// Levels built with item objects start initiated, so init does nothing for them, and
			// repeated calls stop here.
			if (this.initiated)
			{
				return;
			}
			this.initiated = true;
			// Each item is checked against both names and the last match wins; a name with no
			// match leaves its field null, and since initiated is already set, no later call
			// retries.
			foreach (InventoryItem inventoryItem in ItemManager.Instance.allItems.Values)
			{
				if (inventoryItem.name.Equals(this.upgradeItemString))
				{
					this.upgradeItem = inventoryItem;
				}
				if (inventoryItem.name.Equals(this.repairItemString))
				{
					this.repairItem = inventoryItem;
				}
			}
		}

		public string name;

		public int processFactor;

		public float speedFactor;

		public float fuelFactor;

		public InventoryItem upgradeItem;

		public InventoryItem repairItem;

		public int upgradeCost;

		public int repairCost;

		public Texture2D texture;

		private bool initiated;

		private string repairItemString;

		private string upgradeItemString;
	}
}

/*
 * Gives each furnace an upgrade level, taken from a static tier table that every furnace shares,
 * plus the queries and actions that the upgrade menu and network handler use. The first Awake
 * fills the table once and resolves item names against the loaded item list. Each furnace stores
 * only its index, starting at 0 with the Stone tier. The furnace patches read currentLevel and
 * keep per-run timing in the public fields here, and setHitable and setRenderer supply the objects
 * that repair, upgrade and the hp checks need.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MuckUpgradeBuildings
{
	public class UpgradableFurnace : Upgradable
	{
		private void Awake()
		{
			if (!UpgradableFurnace.initiated)
			{
				UpgradableFurnace.initiated = true;
				UpgradableFurnace.addLevel(new FurnaceLevel("Stone", 1, 1f, 1f, "Rock", "Rock", 1, 1, null));
				UpgradableFurnace.addLevel(new FurnaceLevel("Iron", 1, 1.5f, 1f, "Iron bar", "Rock", 1, 1, MuckUpgradeBuildings.furnaceIron));
				UpgradableFurnace.addLevel(new FurnaceLevel("Gold", 2, 1.5f, 1f, "Gold bar", "Rock", 1, 1, MuckUpgradeBuildings.furnaceGold));
				UpgradableFurnace.addLevel(new FurnaceLevel("Mithril", 2, 1.5f, 2f, "Mithril bar", "Rock", 1, 1, MuckUpgradeBuildings.furnaceMithril));
				UpgradableFurnace.addLevel(new FurnaceLevel("Adamantite", 3, 1.5f, 2f, "Adamantite bar", "Rock", 1, 1, MuckUpgradeBuildings.furnaceAdamantite));
				UpgradableFurnace.addLevel(new FurnaceLevel("Obamium", 3, 3f, 3f, "Obamium bar", "Rock", 1, 1, MuckUpgradeBuildings.furnaceObamium));
				foreach (FurnaceLevel furnaceLevel in UpgradableFurnace.levels)
				{
					furnaceLevel.init();
				}
			}
		}

		public static void addLevel(FurnaceLevel furnaceLevel)
		{
			// Once the table has been built, any tier added later gets its item names resolved
			// immediately.
			if (initiated)
			{
				furnaceLevel.init();
			}
			for (int i = 0; i < UpgradableFurnace.levels.Count; i++)
			{
				// Sorted ascending by processFactor, then by speedFactor, inserting before the
				// first strictly greater tier. Adding Iron (1, 1.5) after Stone (1, 1) finds
				// nothing larger, so Iron is appended.
				if (UpgradableFurnace.levels[i].processFactor > furnaceLevel.processFactor || (UpgradableFurnace.levels[i].processFactor == furnaceLevel.processFactor && UpgradableFurnace.levels[i].speedFactor > furnaceLevel.speedFactor))
				{
					UpgradableFurnace.levels.Insert(i, furnaceLevel);
					return;
				}
			}
			UpgradableFurnace.levels.Add(furnaceLevel);
		}

		public FurnaceLevel currentLevel
		{
			get
			{
				return UpgradableFurnace.levels[this.currentLevelIndex];
			}
		}

		private FurnaceLevel nextLevel
		{
			get
			{
				if (this.isUpgradable())
				{
					// Null at the top tier, so the upgrade getters below must only be called after
					// isUpgradable returns true.
					return UpgradableFurnace.levels[this.currentLevelIndex + 1];
				}
				return null;
			}
		}

		public override Hitable getHitable()
		{
			return this.hitable;
		}

		public override bool isUpgradable()
		{
			// True while a higher tier exists. With six tiers, indices 0 to 4 can still upgrade.
			return this.currentLevelIndex < UpgradableFurnace.levels.Count - 1;
		}

		public override bool isRepairable()
		{
			return this.hitable.hp < this.hitable.maxHp;
		}

		public override string getNextLevelName()
		{
			return this.nextLevel.name;
		}

		public override string getUpgradeItem()
		{
			return this.nextLevel.upgradeItem.name;
		}

		public override string getRepairItem()
		{
			return this.currentLevel.repairItem.name;
		}

		public override int getUpgradeItemID()
		{
			return this.nextLevel.upgradeItem.id;
		}

		public override int getRepairItemID()
		{
			return this.currentLevel.repairItem.id;
		}

		public override int getUpgradeCost()
		{
			return this.nextLevel.upgradeCost;
		}

		public override int getRepairCost()
		{
			return this.currentLevel.repairCost;
		}

		public Sprite getUpgradeSprite()
		{
			return this.nextLevel.repairItem.sprite;
		}

		public override void upgrade()
		{
			this.currentLevelIndex++;
			this.hitable.hp = this.hitable.maxHp;
			this.renderer.material.mainTexture = this.currentLevel.texture;
			Object.Instantiate<GameObject>(BuildManager.Instance.buildFx, this.hitable.transform.position, Quaternion.identity);
		}

		public override void repair()
		{
			// Heals up to half of max hp, capped at the missing amount. Starting from 10 of 100
			// hp, one repair adds 50 and the next adds 40.
			int hp = System.Math.Min((int)(0.5 * this.hitable.maxHp), this.hitable.maxHp - this.hitable.hp);
			this.hitable.hp += hp;
			Object.Instantiate<GameObject>(BuildManager.Instance.buildFx, this.hitable.transform.position, Quaternion.identity);
			// The hit number is aimed from the furnace toward a point just above the local player.
			Vector3 position = GameManager.players[LocalClient.instance.myId].transform.position + Vector3.up * 1.5f;
			Vector3 dir = (position - this.hitable.transform.position).normalized;
			Object.Instantiate<GameObject>(this.hitable.numberFx, this.hitable.transform.position, Quaternion.identity).GetComponent<HitNumber>().SetTextAndDir(-hp, dir, HitEffect.None).GetComponentInChildren<TextMeshProUGUI>().text = "<color=green>+" + hp.ToString() + "\n<color=red>-" + this.getRepairCost().ToString() + " " + this.getRepairItem();
		}

		public override void destroy()
		{
			// Destroys the furnace by hitting it for its full max hp.
			this.hitable.Hit(this.hitable.maxHp, 0f, 0, this.hitable.transform.position, 2);
		}

		public void setHitable(HitableChest hitable)
		{
			this.hitable = hitable;
		}

		public void setRenderer(Renderer meshRenderer)
		{
			this.renderer = meshRenderer;
		}

		private static List<FurnaceLevel> levels = new List<FurnaceLevel>();

		private static bool initiated = false;

		public float currentProcessTime;

		public float timeToProcess;

		public bool processing;

		public InventoryItem currentFuel;

		public InventoryItem currentMetal;

		private int currentLevelIndex;

		private Renderer renderer;

		private HitableChest hitable;
	}
}

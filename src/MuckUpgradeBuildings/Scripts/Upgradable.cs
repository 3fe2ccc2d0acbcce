/*
 * Abstract component for buildings the hammer menu acts on: it upgrades, repairs and destroys,
 * reports whether upgrade or repair applies, gives the item ids, costs and names for both, and
 * exposes its Hitable.
 */
using UnityEngine;

namespace MuckUpgradeBuildings
{
    public abstract class Upgradable : MonoBehaviour
    {
        public abstract void upgrade();

        public abstract void repair();

        public abstract void destroy();

        public abstract bool isUpgradable();

        public abstract bool isRepairable();

        public abstract int getRepairItemID();

        public abstract int getRepairCost();

        public abstract int getUpgradeItemID();

        public abstract int getUpgradeCost();

        public abstract string getNextLevelName();

        public abstract string getUpgradeItem();

        public abstract string getRepairItem();

        public abstract Hitable getHitable();

    }
}

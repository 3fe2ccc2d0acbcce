/*
 * Names the three upgradable building kinds and the packet ids for upgrade, 1000, and repair,
 * 1001, in each direction.
 */
namespace MuckUpgradeBuildings
{
    public class MultiplayerConstants
    {
        public enum UpgradeType
        {
            Structure,
            Furnace,
            Cauldron
        }
        public static int handleUpgradeIndexToServer = 1000;
        public static int handleRepairIndexToServer = 1001;

        public static int handleUpgradeIndexToClient = 1000;
        public static int handleRepairIndexToClient = 1001;
    }
}

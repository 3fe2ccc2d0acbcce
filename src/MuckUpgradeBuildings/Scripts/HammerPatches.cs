/*
 * Holds the build hammer's item id, set when items are created.
 */
namespace MuckUpgradeBuildings
{
    class HammerPatches
    {
        public static int buildHammerID;
    }
}

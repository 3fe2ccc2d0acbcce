/*
 * After the game's UI controller wakes, places a copy of the upgrade menu prefab on its canvas,
 * adds MenuScript to it and stores that in MuckUpgradeBuildings.menuScript.
 */
using HarmonyLib;
using UnityEngine;

namespace MuckUpgradeBuildings
{
    class UIPatch
    {
        [HarmonyPatch(typeof(UiController), nameof(UiController.Awake))]
        [HarmonyPostfix]
        private static void Postfix()
        {
            GameObject canvas = UiController.Instance.canvas.gameObject;
            GameObject uiObject = GameObject.Instantiate(MuckUpgradeBuildings.upgradeMenuPrefab, canvas.transform);
            MuckUpgradeBuildings.menuScript = uiObject.AddComponent<MenuScript>();
        }
    }
}

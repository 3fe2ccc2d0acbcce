/*
 * A postfix on HitableResource.Start that adds the matching Upgradable component to each object as
 * it starts. The first marker found decides the type. BuildSnappingInfo on the object gives an
 * UpgradableBuild bound to its HitableTree. FurnaceSync or CauldronSync in the object or its
 * children gives an UpgradableFurnace or UpgradableCauldron bound to its HitableChest. Objects
 * with none of these markers are left as they are.
 */
using HarmonyLib;
using UnityEngine;

namespace MuckUpgradeBuildings
{
	class HitableUpgradablePatch
	{
        //check for buildsnapping info (Structures), furnacesync (Furnaces), cauldronsync (Cauldrons)
		[HarmonyPatch(typeof(HitableResource), nameof(HitableResource.Start))]
		[HarmonyPostfix]
		private static void Postfix(HitableResource __instance)
		{
			GameObject obj = __instance.gameObject;
            if(obj.GetComponent<BuildSnappingInfo>() != null)
            {
                UpgradableBuild build = obj.AddComponent<UpgradableBuild>();
                // The HitableTree and Renderer are looked up on the root object, not on its
                // children.
                build.setHitable(obj.GetComponent<HitableTree>());
                build.setRenderer(obj.GetComponent<Renderer>());
            }else if(obj.GetComponentInChildren<FurnaceSync>() != null)
            {
                UpgradableFurnace furnace = obj.AddComponent<UpgradableFurnace>();
                // The furnace marker may sit on a child, but the HitableChest and Renderer are
                // still taken from the root object.
                furnace.setHitable(obj.GetComponent<HitableChest>());
                furnace.setRenderer(obj.GetComponent<Renderer>());
            }else if(obj.GetComponentInChildren<CauldronSync>() != null)
            {
                UpgradableCauldron cauldron = obj.AddComponent<UpgradableCauldron>();
                cauldron.setHitable(obj.GetComponent<HitableChest>());
                cauldron.setRenderer(obj.GetComponent<Renderer>());
            }
		}
	}
}

/*
 * Entry point of the BepInEx plugin. Awake applies the Harmony patches of eight patch classes,
 * then loads five asset bundles embedded in the assembly. It keeps the menu prefab, the hammer
 * mesh, material and sprite, and the wall, furnace and cauldron textures in static fields for the
 * patches to read. Each frame, handleInput checks whether the player holds the build hammer. If
 * so, it scans through Upgrade, opens the menu on right-button press and closes it on release;
 * otherwise it calls Upgrade.noHammer.
 */
using BepInEx;
using HarmonyLib;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace MuckUpgradeBuildings
{
    [BepInPlugin("dev.pelvavel.plugins.muckupgradebuildings", "Muck Upgrade Buildings Plug-In", "1.3.0")]
    public class MuckUpgradeBuildings : BaseUnityPlugin
    {
        public static GameObject upgradeMenuPrefab;
        /// <summary>
        /// Assigned by UIPatch once the menu has been instantiated on the game canvas.
        /// </summary>
        public static MenuScript menuScript;
        /// <summary>
        /// These hammer assets feed CreateItemsPatch, which builds the hammer item from them.
        /// </summary>
        public static Mesh hammerMesh;
        public static Texture2D hammerSprite;
        public static Material hammerMaterial;
        public static Texture2D wallBirch;
        public static Texture2D wallFir;
        public static Texture2D wallOak;
        public static Texture2D wallDarkOak;
        public static Texture2D furnaceIron;
        public static Texture2D furnaceGold;
        public static Texture2D furnaceMithril;
        public static Texture2D furnaceAdamantite;
        public static Texture2D furnaceObamium;
        public static Texture2D cauldronIron;
        public static Texture2D cauldronGold;
        public static Texture2D cauldronMithril;
        public static Texture2D cauldronAdamantite;
        public static Texture2D cauldronObamium;
        /// <summary>
        /// CreateItemsPatch and UIPatch read these statics in their postfixes, so the bundles must
        /// be loaded before ItemManager.InitAllItems and UiController.Awake run.
        /// </summary>
        private void Awake()
        {
            Logger.LogInfo("Started!");
            Harmony.CreateAndPatchAll(typeof(ChatCommandPatch));
            Harmony.CreateAndPatchAll(typeof(UIPatch));
            Harmony.CreateAndPatchAll(typeof(PacketsPatch));
            Harmony.CreateAndPatchAll(typeof(HitableUpgradablePatch));
            Harmony.CreateAndPatchAll(typeof(CreateItemsPatch));
            Harmony.CreateAndPatchAll(typeof(HittingPatch));
            Harmony.CreateAndPatchAll(typeof(FurnacePatch));
            Harmony.CreateAndPatchAll(typeof(CauldronPatch));
            Logger.LogInfo("Patched");

            Logger.LogInfo("Loading Prefabs");
			// Each bundle comes from a resource embedded in the plugin assembly and named with the
			// MuckUpgradeBuildings prefix, and the stream and bundle variables are reused for
			// every bundle.
			Stream stream = Utility.GetEmbeddedResourceStream("MuckUpgradeBuildings.ui");
			AssetBundle ab = AssetBundle.LoadFromStream(stream);
			if (ab == null)
			{
				Debug.Log("Failed to load AssetBundle ui!"); 
			}
            upgradeMenuPrefab = ab.LoadAsset<GameObject>("UpgradeMenu");

            stream = Utility.GetEmbeddedResourceStream("MuckUpgradeBuildings.hammer");
            ab = AssetBundle.LoadFromStream(stream);
			if (ab == null)
			{
				Debug.Log("Failed to load AssetBundle hammer!"); 
			}
            // The sprite is kept as a raw texture, and CreateItemsPatch turns it into a Sprite
            // covering the whole image.
            hammerSprite = ab.LoadAsset<Texture2D>("sprite_Hammer");
            hammerMaterial = ab.LoadAsset<Material>("m_Hammer");
            hammerMesh = ab.LoadAsset<Mesh>("mesh_Hammer");

            stream = Utility.GetEmbeddedResourceStream("MuckUpgradeBuildings.walls");
            ab = AssetBundle.LoadFromStream(stream);
            if (ab == null)
            {
                Debug.Log("Failed to load AssetBundle walls!");
            }
            wallBirch = ab.LoadAsset<Texture2D>("BirchWallTexture");
            wallFir = ab.LoadAsset<Texture2D>("FirWallTexture");
            wallOak = ab.LoadAsset<Texture2D>("OakWallTexture");
            wallDarkOak = ab.LoadAsset<Texture2D>("DarkOakWallTexture");

            stream = Utility.GetEmbeddedResourceStream("MuckUpgradeBuildings.furnace");
            ab = AssetBundle.LoadFromStream(stream);
            if (ab == null)
            {
                Debug.Log("Failed to load AssetBundle furnace!");
            }
            furnaceIron = ab.LoadAsset<Texture2D>("IronFurnaceTexture");
            furnaceGold = ab.LoadAsset<Texture2D>("GoldFurnaceTexture");
            furnaceMithril = ab.LoadAsset<Texture2D> ("MithrilFurnaceTexture");
            furnaceAdamantite = ab.LoadAsset<Texture2D>("AdamantiteFurnaceTexture");
            furnaceObamium = ab.LoadAsset<Texture2D>("ObamiumFurnaceTexture");

            stream = Utility.GetEmbeddedResourceStream("MuckUpgradeBuildings.cauldron");
            ab = AssetBundle.LoadFromStream(stream);
            if (ab == null)
            {
                Debug.Log("Failed to load AssetBundle furnace!");
            }
            cauldronIron = ab.LoadAsset<Texture2D>("IronCauldronTexture");
            cauldronGold = ab.LoadAsset<Texture2D>("GoldCauldronTexture");
            cauldronMithril = ab.LoadAsset<Texture2D>("MithrilCauldronTexture");
            cauldronAdamantite = ab.LoadAsset<Texture2D>("AdamantiteCauldronTexture");
            cauldronObamium = ab.LoadAsset<Texture2D>("ObamiumCauldronTexture");
        }

        void Update()
        {
            handleInput();
        }

        private void handleInput()
        {
            // The null check must come first because the player may hold no item, and the hammer
            // is recognised by the id CreateItemsPatch stored.
            if(HittingPatch.currentItem != null && HittingPatch.currentItem.id == HammerPatches.buildHammerID)
            {
                // The scan runs every frame the hammer is held, before the mouse buttons are read.
                Upgrade.checkForUpgradable();
                if (Input.GetMouseButtonDown(1))//right button
                {
                    // Press opens and release closes, so the menu is up only while the right
                    // button is held.
                    Upgrade.openMenu();
                } else if (Input.GetMouseButtonUp(1))
                {
                    Upgrade.closeMenu();
                }
            }
            else
            {
                // Any other held item, or none, goes to Upgrade.noHammer every frame.
                Upgrade.noHammer();
            }
        }
    }
}

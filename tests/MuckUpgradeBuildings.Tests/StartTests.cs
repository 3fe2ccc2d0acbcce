/*
 * Checks what the plug-in leaves once the shared game has started: its load and log lines in the
 * output HostGame captured from Start, the hammer's material and mesh, all 15 Texture2D fields
 * filled from its bundles, and the hidden upgrade menu it puts first on the canvas.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MuckUpgradeBuildings.Tests.HostGame;

namespace MuckUpgradeBuildings.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsThePluginItsPatchesAndItsFiveBundles()
        {
            Assert.Contains("Loading [Muck Upgrade Buildings Plug-In 1.3.0]", StartOutput);
            Assert.Contains("Started!", StartOutput);
            Assert.Contains("Patched", StartOutput);
            Assert.DoesNotContain("Failed to load AssetBundle", StartOutput);
            Assert.NotNull(MuckUpgradeBuildings.hammerMaterial);
            Assert.NotNull(MuckUpgradeBuildings.hammerMesh);
            // Reflection picks the public Texture2D fields, so adding or dropping one changes the
            // expected count of 15.
            Texture2D[] textures = typeof(MuckUpgradeBuildings).GetFields().Where(f => f.FieldType == typeof(Texture2D)).Select(f => (Texture2D)f.GetValue(null)).ToArray();
            Assert.Equal(15, textures.Length);
            Assert.All(textures, Assert.NotNull);
        }

        [Fact]
        public void TheUpgradeMenuJoinsTheCanvasHiddenWithItsFourOptions()
        {
            Transform menu = CanvasTransform.GetChild(0);
            Assert.Equal("UpgradeMenu", menu.gameObject.name);
            Assert.NotNull(menu.GetComponent<MenuScript>());
            Assert.False(menu.gameObject.activeSelf);
            // Children 2 to 5 are the four options; Program's OptionText reads the upgrade text
            // from 3 and the repair text from 4.
            Assert.All(new[] { 2, 3, 4, 5 }, i => Assert.NotNull(menu.GetChild(i).GetComponent<MenuItemScript>()));
        }
    }
}

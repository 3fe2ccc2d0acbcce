/*
 * Checks, through the shared host game, that the plug-in adds a Build Hammer to the game's item
 * table and to crafting tab 1, and that its chat commands print credits, hand out items and put a
 * menu on the canvas, while an unknown command prints nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MuckUpgradeBuildings.Tests.HostGame;

namespace MuckUpgradeBuildings.Tests
{
    public class ItemsAndChatTests
    {
        [Fact]
        public void TheBuildHammerFollowsTheGamesItemsAndIsCraftedFromFiveWoodInTab1()
        {
            Assert.Contains("tab 1: Rock Axe, Chunky Hammer, Build Hammer (5 Wood)", Run("crafting"));
            InventoryItem hammer = ItemManager.Instance.allItems[HammerPatches.buildHammerID];
            Assert.Equal("Build Hammer", hammer.name);
            // The hammer's id equals the count of the game's own items, so it follows them rather
            // than taking one of their ids.
            Assert.Equal(ItemManager.Instance.items.Length, hammer.id);
            Assert.Equal("Repair, upgrade and destroy structures.", hammer.description);
            Assert.Same(MuckUpgradeBuildings.hammerSprite, hammer.sprite.texture);
        }

        [Fact]
        public void ChatCommandsPrintCreditsGiveItemsAndAddAMenu()
        {
            string credit = Run("/credit");
            Assert.Contains("Upgrade Buildings Mod by SelvaVex", credit);
            Assert.Contains("Icons from OpenMoji CCBY", credit);

            // Counting before and after keeps the check true whatever Obamium earlier tests left
            // in the shared inventory; /start1337 adds 14 items, 100 of them Obamium bars.
            int obamium = Count("Obamium bar");
            string start = Run("/start1337");
            Assert.Equal(14, start.Split('\n').Count(l => l.Contains("Added item")));
            Assert.Equal(obamium + 100, Count("Obamium bar"));

            Transform canvas = CanvasTransform;
            // The canvas keeps menus from earlier commands, so the check compares with the child
            // count just before /test.
            int menus = canvas.childCount;
            Run("/test");
            Assert.Equal(menus + 1, canvas.childCount);
            Assert.Same(canvas.GetChild(menus).GetComponent<MenuScript>(), MuckUpgradeBuildings.menuScript);

            // An unknown chat command prints nothing and adds no menu.
            Assert.Equal("", Run("/hello"));
            Assert.Equal(menus + 1, canvas.childCount);
        }
    }
}

/*
 * Handles three chat commands before the game's own ChatBox.ChatCommand runs. "test" puts the
 * upgrade menu prefab under a Canvas and stores its new MenuScript in a shared static field.
 * "credit" prints two chat lines. "start1337" adds 100 of each listed item to the inventory. The
 * original command handler then runs in every case.
 */
using HarmonyLib;
using UnityEngine;

namespace MuckUpgradeBuildings
{
    [HarmonyPatch(typeof(ChatBox), nameof(ChatBox.ChatCommand))]
    class ChatCommandPatch
    {
        [HarmonyPrefix]
        private static bool Prefix(string message)
        {
            // Drops the first character of the message and splits the rest on spaces, so words[0]
            // is the command name without its prefix character.
            string[] words = message.Substring(1).Split(' ');
            if (words[0].Equals("test"))
            {
                ChatBox.Instance.AppendMessage(0, "trying to add ui", "Mod");
                // FindObjectOfType returns whichever active Canvas Unity finds first, so the menu
                // attaches to that Canvas.
                GameObject canvas = Object.FindObjectOfType<Canvas>().gameObject;
                GameObject uiObject = Object.Instantiate(MuckUpgradeBuildings.upgradeMenuPrefab, canvas.transform);
                MuckUpgradeBuildings.menuScript = uiObject.AddComponent<MenuScript>();
                
            }else if (words[0].Equals("credit"))
            {
                ChatBox.Instance.AppendMessage(0, "Upgrade Buildings Mod by SelvaVex", "SelvaVex");
                ChatBox.Instance.AppendMessage(0, "Icons from OpenMoji CCBY", "SelvaVex");
            }else if (words[0].Equals("start1337"))
            {
                string[] items = {
                    "Rock",
                    "Wood",
                    "Birch Wood",
                    "Fir Wood",
                    "Oak Wood",
                    "Dark Oak Wood",
                    "Furnace",
                    "Cauldron",
                    "Anvil",
                    "Iron bar",
                    "Gold bar",
                    "Mithril bar",
                    "Adamantite bar",
                    "Obamium bar"
                };
                foreach (InventoryItem item in ItemManager.Instance.allItems.Values)
                {
                    // The match is by exact, case-sensitive item name against the list above, so a
                    // name that differs in case or spacing is skipped.
                    if(System.Array.IndexOf(items, item.name) > -1)
                    {
                        // A new InventoryItem is built through Copy with 100 as its amount
                        // argument, so the entry held in allItems is not placed into the inventory
                        // itself.
                        InventoryItem copiedItem = ScriptableObject.CreateInstance<InventoryItem>();
                        copiedItem.Copy(item, 100);
                        InventoryUI.Instance.AddItemToInventory(copiedItem);
                        ChatBox.Instance.AppendMessage(0, "Added item " + copiedItem.name, "Mod");
                    }
                }
            }
            // Returning true lets Harmony run the original ChatCommand as well.
            return true;
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Patches are applied once per process: all tests share one game, started as the host program starts it, and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MuckUpgradeBuildings.Tests
{
    public static class HostGame
    {
        /// <summary>
        /// Each is one screen point per corner area, and the menu option under it is the one
        /// picked.
        /// </summary>
        public const string OnUpgrade = "mouse 1500 800", OnRepair = "mouse 1500 200", OnDestroy = "mouse 200 200", OnCancel = "mouse 200 800";
        private static readonly Game game = new Game();
        public static readonly string StartOutput;

        // A static constructor: the game starts before any of this class's members is first used.
        static HostGame() => StartOutput = Capture(game.Start);

        public static Transform CanvasTransform => UiController.Instance.canvas.transform;

        /// <summary>
        /// The console is restored in finally, so an exception in the action still leaves later
        /// output going to the real console.
        /// </summary>
        private static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Each command ends with a frame and a report, so the returned text holds everything the
        /// commands made visible.
        /// </summary>
        public static string Run(params string[] lines) => Capture(() => Array.ForEach(lines, game.Command));

        /// <summary>
        /// If place fails, the output has no "kind id" match and int.Parse gets an empty string and
        /// throws.
        /// </summary>
        public static int Place(string kind) => int.Parse(Regex.Match(Run("place " + kind), kind + @" (\d+)").Groups[1].Value);

        // Aims at the structure with the Build Hammer and releases the right mouse button over the option.
        public static string Choose(int id, string option) => Run("equip Build Hammer", "look " + id, "rmb down", option, "rmb up");

        public static Hitable Hitable(int id) => ResourceManager.Instance.list[id].GetComponent<Hitable>();

        public static string Show(int id) => Run("show " + id);

        public static int Count(string item) =>
            InventoryUI.Instance.cells.Where(c => c.currentItem != null && c.currentItem.name == item).Sum(c => c.currentItem.amount);

        /// <summary>
        /// All tests share one inventory, so tests that count items start from empty.
        /// </summary>
        public static void EmptyInventory() => InventoryUI.Instance.cells.ForEach(c => c.RemoveItem());
    }
}

using System.Text.RegularExpressions;
using Xunit;
using static MuckUpgradeBuildings.Tests.HostGame;

namespace MuckUpgradeBuildings.Tests
{
    public class ProcessingTests
    {
        /// <summary>
        /// Stone is the base level with no bars. Each later level needs the bars of all levels
        /// before it.
        /// </summary>
        private static readonly string[] Stone = new string[0], Gold = { "Iron bar", "Gold bar" }, Mithril = { "Iron bar", "Gold bar", "Mithril bar" };

        // Places a furnace (10 Iron ore, 2 s each) or a cauldron (20 Wheat, 2 s a Bread of 2), upgrades it with the bars,
        // puts in the coal (2 uses each), waits, and returns the amount in the output cell.
        private static int Process(string kind, string[] bars, int coal, int seconds)
        {
            int id = Place(kind);
            foreach (string bar in bars)
            {
                Run("give 1 " + bar);
                Choose(id, OnUpgrade);
            }
            if (coal > 0)
            {
                Run($"put {id} 0 {coal} Coal");
            }
            // Cell 0 takes the fuel and cell 1 the input. The output lands in cell 2 of a furnace
            // and cell 5 of a cauldron.
            Run(kind == "furnace" ? $"put {id} 1 10 Iron ore" : $"put {id} 1 20 Wheat", "wait " + seconds);
            Match output = Regex.Match(Show(id), kind == "furnace" ? @"2 Iron bar x(\d+)" : @"5 Bread x(\d+)");
            return output.Success ? int.Parse(output.Groups[1].Value) : 0;
        }

        [Theory]
        [InlineData("furnace")]
        [InlineData("cauldron")]
        public void LevelsMakeMoreFasterWithLongerFuel(string kind)
        {
            Assert.Equal(2, Process(kind, Stone, 5, 5)); // one each 2 s
            // At 1.33 s per round, 5 s gives 3 full rounds of two, which makes 6.
            Assert.Equal(6, Process(kind, Gold, 5, 5)); // two each 1.33 s
            Assert.Equal(2, Process(kind, Stone, 1, 20)); // a coal lasts 2 uses
            // One coal gives 4 uses at Mithril, and at two items each that makes 8.
            Assert.Equal(8, Process(kind, Mithril, 1, 20)); // and 4 at Mithril
            Assert.Equal(0, Process(kind, Stone, 0, 5)); // no fuel
        }
    }
}

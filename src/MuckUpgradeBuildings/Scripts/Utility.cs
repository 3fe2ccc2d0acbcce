/*
 * Opens a named resource embedded in this assembly; null when none matches.
 */
using System.IO;

namespace MuckUpgradeBuildings
{
    public class Utility
    {
        public static Stream GetEmbeddedResourceStream(string name)
        {
            return typeof(Utility).Assembly.GetManifestResourceStream(name);
        }
    }
}

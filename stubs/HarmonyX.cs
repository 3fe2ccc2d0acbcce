// Stand-in for HarmonyX's Harmony.CreateAndPatchAll(Type), which the plug-in calls. HarmonyX (the Harmony that BepInEx ships)
// is not served; this static extension member hands on to Lib.Harmony, which does the patching.
using System;

namespace HarmonyLib
{
    public static class HarmonyX
    {
        extension(Harmony)
        {
            public static Harmony CreateAndPatchAll(Type type)
            {
                Harmony harmony = new Harmony("harmony-auto-" + Guid.NewGuid());
                harmony.CreateClassProcessor(type).Patch();
                return harmony;
            }
        }
    }
}

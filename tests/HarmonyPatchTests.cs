/*
 * Checks that each type carrying a HarmonyPatch attribute in the plug-in assembly has patch
 * methods and that every one of them is applied under the plug-in's Harmony ID. All applied
 * prefixes, postfixes, transpilers and finalizers are first gathered into one set.
 */
using System.Linq;
using System.Reflection;
using HarmonyLib;
using Xunit;

namespace BillionNemesis.Tests;

public class HarmonyPatchTests : HostTest
{
    [Fact]
    public void EveryPatchClassHasItsPatchesOnTheirTargets()
    {
        var applied = Harmony.GetAllPatchedMethods()
            .Select(Harmony.GetPatchInfo)
            .SelectMany(info => info.Prefixes.Concat(info.Postfixes).Concat(info.Transpilers).Concat(info.Finalizers))
            .Where(patch => patch.owner == "examplemodder.billionnemesis")
            .Select(patch => patch.PatchMethod)
            .ToHashSet();

        // NotEmpty keeps the loop below from passing when no patch classes are found.
        var patchClasses = typeof(Plugin).Assembly.GetTypes().Where(t => t.GetCustomAttributes<HarmonyPatch>().Any()).ToArray();
        Assert.NotEmpty(patchClasses);
        foreach (var type in patchClasses)
        {
            // A method counts by the name Prefix or Postfix or by a Harmony attribute;
            // DeclaredOnly leaves out inherited statics.
            var patchMethods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .Where(m => m.Name is "Prefix" or "Postfix" || m.IsDefined(typeof(HarmonyPrefix)) || m.IsDefined(typeof(HarmonyPostfix)) || m.IsDefined(typeof(HarmonyPatch)))
                .ToArray();
            Assert.True(patchMethods.Length > 0, type.Name);
            foreach (var method in patchMethods)
                Assert.True(applied.Contains(method), $"{type.Name}.{method.Name} is not on its target");
        }
    }
}

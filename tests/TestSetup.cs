using Xunit;

// The settings and the material catalogues are process-wide statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class TestSetup
    {
        /// <summary>Points the settings at a registry key of the tests' own and loads it.</summary>
        public static void UseTestRegistry()
        {
            RalviNia.Settings.RegPath = "Software\\LorlaliaTests";
            RalviNia.Settings.LoadFromDisk();
        }
    }
}

/*
 * Drives HardwareInfo and PlatformInfo through answers written to the temporary file that
 * WMI_STUB_DATA names, and through a registry key under the current user. The constructor points
 * the variable at a fresh file, deletes the key tree and clears PlatformInfo's cached GPU vendor,
 * and Dispose undoes all three. Answer turns each tuple into one WMI object, in the order the
 * searcher returns them. Expected values are built from StringTable and NumericConstants keys
 * rather than literal text.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Synchronization;
using Microsoft.Win32;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Runs the probes through the WMI stand-in's data file and Mono's registry, and removes both
    /// afterwards.
    /// </summary>
    public class PlatformTests : IDisposable
    {
        private static readonly string KeyPath = StringTable.Get(2448);
        /// <summary>
        /// GetTempFileName creates an empty file, so until Answer runs every query finds no
        /// objects.
        /// </summary>
        private readonly string dataFile = Path.GetTempFileName();

        public PlatformTests()
        {
            Environment.SetEnvironmentVariable("WMI_STUB_DATA", dataFile);
            // Passing false means no exception is thrown when the key tree is absent.
            Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
            ResetGpuVendor();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WMI_STUB_DATA", null);
            File.Delete(dataFile);
            Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
            ResetGpuVendor();
        }

        private static void ResetGpuVendor()
        {
            // The vendor is cached after its first read, and setting this private field to null
            // lets the next read query again.
            typeof(PlatformInfo).GetField("cachedGpuVendor", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Writes the data file: one object for each (query key, property key, value).
        /// </summary>
        private void Answer(params Tuple<int, int, string>[] objects)
        {
            // For example, WmiObject(q, p, "v") becomes the two lines "[text of q]" and "text of
            // p=v". WriteAllLines replaces the file, so each call discards earlier answers.
            File.WriteAllLines(dataFile, objects.SelectMany(o => new[]
            {
                "[" + StringTable.Get(o.Item1) + "]",
                StringTable.Get(o.Item2) + "=" + o.Item3
            }));
        }

        private static Tuple<int, int, string> WmiObject(int query, int property, string value)
        {
            return Tuple.Create(query, property, value);
        }

        [Fact]
        public void EachKnownKindHasItsOwnLabelAndOtherKindsGetTheHardwareIdentifier()
        {
            Answer(WmiObject(2331, 2414, "board-7"));
            var kinds = Enum.GetValues(typeof(PlatformKind)).Cast<PlatformKind>().ToList();

            var labels = kinds.Select(HardwareInfo.GetPlatformLabel).ToList();

            // The enum must have exactly ten values, each with a label that no other value shares.
            Assert.Equal(10, kinds.Count);
            Assert.Equal(labels.Count, labels.Distinct().Count());
            Assert.DoesNotContain("board-7", labels);
            // No known kind falls back to the answer "board-7", but a value outside the enum does.
            Assert.Equal("board-7", HardwareInfo.GetPlatformLabel((PlatformKind)(-1)));
        }

        [Fact]
        public void HardwareIdentifierTakesTheFirstQueryAnswerCleaned()
        {
            // Two objects answer the same query and only the first is used. The test expects the
            // texts of keys 2429 and 1569 to be removed and the outer spaces trimmed, leaving
            // "abcdef".
            Answer(
                WmiObject(2331, 2414, "  ab" + StringTable.Get(2429) + "cd" + StringTable.Get(1569) + "ef  "),
                WmiObject(2331, 2414, "second"));

            Assert.Equal("abcdef", HardwareInfo.GetHardwareIdentifier());
        }

        [Fact]
        public void HardwareIdentifierFallsBackToTheRegistryThenToEmpty()
        {
            // With an empty data file and no registry key there is no source at all, and the
            // result is the empty string.
            Assert.Equal("", HardwareInfo.GetHardwareIdentifier());

            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(StringTable.Get(2537), "Maker");
                // Expecting "xyz" means that the first value's text, the spaces and the same two
                // key texts are all removed from the second value.
                key.SetValue(StringTable.Get(2556), " Maker x" + StringTable.Get(2429) + "y" + StringTable.Get(1569) + "z ");
            }

            Assert.Equal("xyz", HardwareInfo.GetHardwareIdentifier());
        }

        [Fact]
        public void GpuVendorTakesTheFirstMatchingPatternAndKeepsItsAnswer()
        {
            Answer(WmiObject(2767, 2836, "Card " + StringTable.Get(2607) + " " + StringTable.Get(2588)));

            Assert.Equal((GraphicsVendor)NumericConstants.Get(1016), PlatformInfo.GpuVendor);
            // IsGpuVendorKnown must agree with comparing the vendor's number against the constant
            // of key 1044.
            Assert.Equal((int)PlatformInfo.GpuVendor > NumericConstants.Get(1044), PlatformInfo.IsGpuVendorKnown);

            Answer(WmiObject(2767, 2836, "Card " + StringTable.Get(2641)));
            // A new answer changes nothing while the cached vendor stands. Only after the reset
            // does the second description's vendor appear.
            Assert.Equal((GraphicsVendor)NumericConstants.Get(1016), PlatformInfo.GpuVendor);
            ResetGpuVendor();
            Assert.Equal((GraphicsVendor)NumericConstants.Get(1028), PlatformInfo.GpuVendor);
        }

        [Fact]
        public void GpuVendorTellsAnUnmatchedDescriptionFromAMissingAdapter()
        {
            Answer(WmiObject(2767, 2836, "plain card"));
            Assert.Equal((GraphicsVendor)NumericConstants.Get(1032), PlatformInfo.GpuVendor);

            ResetGpuVendor();
            Answer();
            // An adapter whose description matches nothing and no adapter at all must give two
            // different vendors.
            Assert.Equal((GraphicsVendor)NumericConstants.Get(1036), PlatformInfo.GpuVendor);
        }

        [Fact]
        public void AdapterPropertiesComeFromTheFirstObjectThatHasThem()
        {
            // The first object lacks the description property, so the description comes from the
            // second. Of the two driver versions, the first is used.
            Answer(
                WmiObject(2767, 1, "no description here"),
                WmiObject(2767, 2836, "Second card"),
                WmiObject(2693, 2742, "1.2.3"),
                WmiObject(2693, 2742, "4.5.6"));

            Assert.Equal("Second card", PlatformInfo.GetAdapterDescription());
            Assert.Equal("1.2.3", PlatformInfo.GetAdapterDriverVersion());

            Answer();
            // With no objects, both reads give null rather than throwing.
            Assert.Null(PlatformInfo.GetAdapterDescription());
            Assert.Null(PlatformInfo.GetAdapterDriverVersion());
        }

        [Fact]
        public void TotalVideoMemoryAddsEveryConvertibleValue()
        {
            Answer(
                WmiObject(2847, 2930, "1073741824"),
                WmiObject(2847, 2930, "not a number"),
                WmiObject(2847, 2930, "536870912"));

            // The text that isn't a number is skipped. The other two add up: 1073741824 +
            // 536870912 = 1610612736, on top of the constant of key 1048.
            Assert.Equal((ulong)NumericConstants.Get(1048) + 1610612736UL, PlatformInfo.GetTotalVideoMemory());
        }

        [Fact]
        public void VersionAndArchitectureGiveTheirFallbacksWithoutKernel32()
        {
            Assert.Equal((PlatformKind)NumericConstants.Get(980), PlatformInfo.OsVersion);
            // Both properties are expected to give their fallback constants when kernel32 cannot
            // be called, as the test name puts it.
            Assert.Equal((Architecture)NumericConstants.Get(1012), PlatformInfo.OsArchitecture);
        }
    }
}

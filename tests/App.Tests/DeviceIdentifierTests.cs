/*
 * Checks DeviceIdentifier.DeviceSid against its real file and registry copies. The constructor
 * finds the file path through a private static method, saves both copies, and deletes them so each
 * test starts with nothing stored. Dispose deletes whatever the test left, writes the saved copies
 * back and clears the cache. Resolve clears the private cache field before each read, so every
 * call rebuilds the identifier from the two copies.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using App.Synchronization;
using Microsoft.Win32;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Works on the real file and Mono's registry, and puts back whatever copies were there before.
    /// </summary>
    public class DeviceIdentifierTests : IDisposable
    {
        private static readonly string KeyPath = string.Format(StringTable.Get(2010), ProductNameProvider.Invoke());
        private static readonly string ValueName = StringTable.Get(2035);
        private readonly string filePath;
        private readonly byte[] savedFile;
        private readonly object savedValue;

        public DeviceIdentifierTests()
        {
            // GetSidFilePath is private and static, so it is invoked by reflection with no
            // instance and no arguments. If the method is renamed, GetMethod gives null and every
            // test fails here.
            filePath = (string)typeof(DeviceIdentifier)
                .GetMethod("GetSidFilePath", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, null);
            savedFile = File.Exists(filePath) ? File.ReadAllBytes(filePath) : null;
            // The ?. keeps a missing key from throwing. savedValue is then null, and Dispose
            // writes no registry value back.
            savedValue = Registry.CurrentUser.OpenSubKey(KeyPath)?.GetValue(ValueName);
            // File.Delete does nothing when the file is absent, so this is safe on a machine that
            // has never stored an identifier.
            File.Delete(filePath);
            DeleteRegistryValue();
        }

        public void Dispose()
        {
            File.Delete(filePath);
            DeleteRegistryValue();
            if (savedFile != null)
            {
                File.WriteAllBytes(filePath, savedFile);
            }
            if (savedValue != null)
            {
                // The value is written back as Binary, the kind RegistryCopy casts to byte[] when
                // it reads.
                Registry.CurrentUser.CreateSubKey(KeyPath).SetValue(ValueName, savedValue, RegistryValueKind.Binary);
            }
            // The cache is cleared last, so nothing the test resolved outlives the restored
            // copies.
            ClearCache();
        }

        /// <summary>
        /// Clears the process cache, so the next read resolves as a new process would.
        /// </summary>
        private static void ClearCache()
        {
            // The field is found by name. If it is renamed, GetField returns null and this line
            // throws.
            typeof(DeviceIdentifier).GetField("cachedSid", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "");
        }

        private static string Resolve()
        {
            ClearCache();
            return DeviceIdentifier.DeviceSid;
        }

        private static byte[] RegistryCopy()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                // This gives null when either the key or the value is missing.
                return (byte[])key?.GetValue(ValueName);
            }
        }

        private static void DeleteRegistryValue()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KeyPath, true))
            {
                // Passing false stops DeleteValue throwing on an absent value, and ?. covers a
                // missing key.
                key?.DeleteValue(ValueName, false);
            }
        }

        [Fact]
        public void SecondResolveGivesTheSameIdentifier()
        {
            string first = Resolve();

            Assert.True(Guid.TryParse(first, out _));
            Assert.Equal(first, Resolve());
            // This last read is not preceded by ClearCache, so it checks the cached path after the
            // two fresh ones.
            Assert.Equal(first, DeviceIdentifier.DeviceSid);
        }

        [Fact]
        public void MissingFileIsRestoredFromTheRegistryCopy()
        {
            string first = Resolve();
            File.Delete(filePath);

            Assert.Equal(first, Resolve());
            // Byte-for-byte equality shows that the file was rewritten from the registry copy, not
            // regenerated.
            Assert.Equal(RegistryCopy(), File.ReadAllBytes(filePath));
        }

        [Fact]
        public void MissingRegistryValueIsRestoredFromTheFileCopy()
        {
            string first = Resolve();
            DeleteRegistryValue();

            Assert.Equal(first, Resolve());
            Assert.Equal(File.ReadAllBytes(filePath), RegistryCopy());
        }

        [Fact]
        public void CopyWithAlteredSignatureIsReplaced()
        {
            string first = Resolve();
            string stored = Encoding.UTF8.GetString(File.ReadAllBytes(filePath));
            char last = stored[stored.Length - 1];
            // Only the last character changes, and the test picks 'y' when it already is 'x' so
            // the text always differs. For example, a copy ending in 'x' ends in 'y', and any
            // other ending becomes 'x'.
            byte[] altered = Encoding.UTF8.GetBytes(stored.Substring(0, stored.Length - 1) + (last == 'x' ? 'y' : 'x'));
            File.WriteAllBytes(filePath, altered);
            // Both copies carry the same altered bytes, so neither can repair the other. Resolving
            // must then produce a new identifier, and the next resolve must keep it.
            Registry.CurrentUser.CreateSubKey(KeyPath).SetValue(ValueName, altered, RegistryValueKind.Binary);

            string second = Resolve();

            Assert.NotEqual(first, second);
            Assert.True(Guid.TryParse(second, out _));
            Assert.Equal(second, Resolve());
        }
    }
}

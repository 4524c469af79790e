/*
 * Detects and caches facts about the host: an operating system kind, the OS architecture and a
 * graphics vendor. It also has helpers that read the display adapter's description, driver version
 * and total video memory through WMI queries. Each cached property keeps its result in a private
 * nullable static and computes it on first read. OsVersion and OsArchitecture return a fallback
 * without storing it when detection fails, while GpuVendor stores a value on every path, including
 * exceptions. OsArchitecture reads OsVersion to pick a native system-info call, and GpuVendor
 * classifies the string from GetAdapterDescription.
 */
using StringResources = App.Synchronization.StringTable;
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace App.Synchronization
{
    /// <summary>
    /// Holds only static members; the three caches below are plain static fields written without
    /// any locking around them.
    /// </summary>
    internal class PlatformInfo
    {
        /// <summary>
        /// Stays null when GetVersionEx fails, when no case in the switch matches or when an
        /// exception is thrown, so the next read of OsVersion runs detection again.
        /// </summary>
        private static PlatformKind? cachedOsVersion;
        /// <summary>
        /// Set by every run of the OsArchitecture getter body that does not throw, because the
        /// mapping there has a final else branch.
        /// </summary>
        private static Architecture? cachedOsArchitecture;
        /// <summary>
        /// Set on every path once the GpuVendor getter body is entered, so with no other writes
        /// detection runs at most once per process in single-threaded use.
        /// </summary>
        private static GraphicsVendor? cachedGpuVendor;

        /// <summary>
        /// 操作系统
        /// </summary>
        public static PlatformKind OsVersion
        {
            get
            {
                // Detection runs only while the cache check reports no stored value; once a value
                // is cached, later reads skip both the managed and the native version calls.
                if (!PlatformKindPresenceHolder.Invoke(ref cachedOsVersion))
                {
                    try
                    {
                        // The managed OperatingSystem value supplies the platform id and the major
                        // and minor numbers, while the native structure below supplies the
                        // service-pack string and the product type.
                        OperatingSystem osInfo;
                        osInfo = OsVersionProvider.Invoke();
                        OsVersionInfo versionInfo;
                        versionInfo = new OsVersionInfo();
                        // GetVersionEx needs the structure size in its first field before the
                        // call; the marshaled size of OsVersionInfo is used, which counts every
                        // field, including those after ServicePackVersion.
                        versionInfo.OsVersionInfoSize =
                        SizeOfProxy.Invoke(
                        TypeHandleResolver.Invoke(typeof(OsVersionInfo).
                        TypeHandle));

                        // When the native call returns false nothing is cached, and the getter
                        // drops through to the fallback return at its end.
                        if (GetVersionEx(ref versionInfo))
                        {
                            var major = VersionMajorAccessor.Call(OsVersionAccessor.Call(osInfo));
                            var minor = VersionMinorAccessor.Call(OsVersionAccessor.Call(osInfo));
                            PlatformID platformId = OsPlatformAccessor.Call(osInfo);
                            // Subtracting a constant turns the platform id into a zero-based
                            // selector: only the id equal to the constant and the one just above
                            // it reach a case, and any other platform leaves the cache unset.
                            switch ((int)platformId - NumericConstants.Get(864))
                            {
                                case 0:
                                    // In this platform branch only one major number is classified;
                                    // any other major breaks out with nothing cached.
                                    if (major != NumericConstants.Get(868))
                                    {
                                        break;
                                    }

                                    // The service-pack string separates kinds that share the same
                                    // major and minor numbers.
                                    var servicePack = versionInfo.ServicePackVersion;
                                    if (minor == NumericConstants.Get(872))
                                    {
                                        // Either of two service-pack strings selects one kind, and
                                        // any other string selects the other kind for this minor
                                        // number.
                                        if (StringEqualsProxy.Invoke(servicePack,
                                            StringResources.Get(2579)) ||
                                            StringEqualsProxy.Invoke(servicePack,
                                            StringResources.Get(2582)))
                                        {
                                            cachedOsVersion =
                                            (PlatformKind)
                                            NumericConstants.Get(884);
                                        }
                                        else
                                        {
                                            cachedOsVersion =
                                            (PlatformKind)
                                            NumericConstants.Get(888);
                                        }
                                    }
                                    else if (minor == NumericConstants.Get(876))
                                    {
                                        // For this minor number a single service-pack string is
                                        // tested, and every other string maps to the second kind.
                                        if (StringEqualsProxy.Invoke(servicePack,
                                            StringResources.Get(2585)))
                                        {
                                            cachedOsVersion =
                                            (PlatformKind)
                                            NumericConstants.Get(892);
                                        }
                                        else
                                        {
                                            cachedOsVersion =
                                            (PlatformKind)
                                            NumericConstants.Get(896);
                                        }
                                    }
                                    else if (minor == NumericConstants.Get(880))
                                    {
                                        // The third minor number maps to one kind whatever the
                                        // service pack is; a minor matching none of the three
                                        // tested values leaves the cache unset.
                                        cachedOsVersion =
                                        (PlatformKind)
                                        NumericConstants.Get(900);
                                    }
                                    break;

                                case 1:
                                    // Product type separates kinds in the later groups; each inner
                                    // switch subtracts its own constant, so the value equal to it
                                    // hits case 0 and the next two values share cases 1 and 2.
                                    var productType = versionInfo.ProductType;
                                    // Major numbers are offset so that four consecutive values
                                    // starting at the constant reach cases 0 to 3; any other major
                                    // caches nothing.
                                    switch (major - NumericConstants.Get(904))
                                    {
                                        case 0:
                                            // For the lowest major number in this branch neither
                                            // the minor number nor the product type is consulted.
                                            cachedOsVersion =
                                            (PlatformKind)
                                            NumericConstants.Get(908);
                                            break;

                                        case 1:
                                            // For example, a product type one above the constant
                                            // gives case 1 and two above gives case 2, and both
                                            // store the same kind; any product type outside these
                                            // three values leaves the cache unset.
                                            switch (productType - NumericConstants.Get(912))
                                            {
                                                case 0:
                                                    cachedOsVersion =
                                                    (PlatformKind)
                                                    NumericConstants.Get(916);
                                                    break;

                                                case 1:
                                                case 2:
                                                    cachedOsVersion =
                                                    (PlatformKind)
                                                    NumericConstants.Get(920);
                                                    break;
                                            }
                                            break;

                                        case 2:
                                            // Here the minor number is matched directly against 0,
                                            // 1 and 2 with no offset; other minors leave the cache
                                            // unset.
                                            switch (minor)
                                            {
                                                case 0:
                                                    cachedOsVersion =
                                                    (PlatformKind)
                                                    NumericConstants.Get(924);
                                                    break;

                                                case 1:
                                                    cachedOsVersion =
                                                    (PlatformKind)
                                                    NumericConstants.Get(928);
                                                    break;

                                                case 2:
                                                    // In this major group only minor 2 is split by
                                                    // product type, while minors 0 and 1 each map to a
                                                    // single kind.
                                                    switch (productType - NumericConstants.Get(932))
                                                    {
                                                        case 0:
                                                            cachedOsVersion =
                                                            (PlatformKind)
                                                            NumericConstants.Get(936);
                                                            break;

                                                        case 1:
                                                        case 2:
                                                            cachedOsVersion =
                                                            (PlatformKind)
                                                            NumericConstants.Get(940);
                                                            break;
                                                    }
                                                    break;
                                            }
                                            break;

                                        case 3:
                                            // In the highest major group every minor from 0 to 2
                                            // is split by product type in the same way, and a
                                            // minor above 2 caches nothing.
                                            switch (minor)
                                            {
                                                case 0:
                                                    switch (productType - NumericConstants.Get(944))
                                                    {
                                                        case 0:
                                                            cachedOsVersion =
                                                            (PlatformKind)
                                                            NumericConstants.Get(948);
                                                            break;

                                                        case 1:
                                                        case 2:
                                                            cachedOsVersion =
                                                            (PlatformKind)
                                                            NumericConstants.Get(952);
                                                            break;
                                                    }
                                                    break;

                                                case 1:
                                                    switch (productType - NumericConstants.Get(956))
                                                    {
                                                        case 0:
                                                            cachedOsVersion =
                                                            (PlatformKind)
                                                            NumericConstants.Get(960);
                                                            break;

                                                        case 1:
                                                        case 2:
                                                            cachedOsVersion =
                                                            (PlatformKind)
                                                            NumericConstants.Get(964);
                                                            break;
                                                    }
                                                    break;

                                                case 2:
                                                    switch (productType - NumericConstants.Get(968))
                                                    {
                                                        case 0:
                                                            cachedOsVersion =
                                                            (PlatformKind)
                                                            NumericConstants.Get(972);
                                                            break;

                                                        case 1:
                                                        case 2:
                                                            cachedOsVersion =
                                                            (PlatformKind)
                                                            NumericConstants.Get(976);
                                                            break;
                                                    }
                                                    break;
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // Checked again after detection because an unmatched case or an exception leaves
                // the cache empty; the fallback is returned but not stored.
                if (!PlatformKindPresenceHolder.Invoke(ref cachedOsVersion))
                {
                    return
                    (PlatformKind)
                    NumericConstants.Get(980);
                }

                return
                PlatformKindValueHolder.Invoke(ref cachedOsVersion);
            }
        }

        /// <summary>
        /// 操作系统位数（32｜64）
        /// </summary>
        public static Architecture OsArchitecture
        {
            get
            {
                if (!ArchitecturePresenceHolder.Invoke(ref cachedOsArchitecture))
                {
                    try
                    {
                        NativeMethods.ProcessorInfo systemInfo;
                        systemInfo = new NativeMethods.ProcessorInfo();
                        // Reading OsVersion here runs its detection first if needed. Kinds whose
                        // numeric value reaches the threshold use GetNativeSystemInfo, which
                        // reports the native processor architecture even to a 32-bit process on a
                        // 64-bit system, and lower kinds, including the OsVersion fallback if it
                        // falls below, use GetSystemInfo.
                        if ((int)OsVersion >=
                            NumericConstants.Get(984))
                        {
                            NativeMethods.GetNativeSystemInfo(ref systemInfo);
                        }
                        else
                        {
                            NativeMethods.GetSystemInfo(ref systemInfo);
                        }

                        ushort architecture = systemInfo.ProcessorArchitecture;
                        // One architecture code maps to one value and two codes share another.
                        // Every other code, including unknown ones, maps to a third value, so a
                        // call that returns always sets the cache.
                        if (architecture ==
                            NumericConstants.Get(988))
                        {
                            cachedOsArchitecture =
                            (Architecture)
                            NumericConstants.Get(1004);
                        }
                        else if (architecture ==
                            NumericConstants.Get(992)
                            || architecture ==
                            NumericConstants.Get(996))
                        {
                            cachedOsArchitecture =
                            (Architecture)
                            NumericConstants.Get(1000);
                        }
                        else
                        {
                            cachedOsArchitecture =
                            (Architecture)
                            NumericConstants.Get(1008);
                        }
                    }
                    catch
                    {
                    }
                }

                // The cache is still empty here only when the body above threw; the fallback is
                // then returned without being stored, so the next read tries again.
                if (!ArchitecturePresenceHolder.Invoke(ref cachedOsArchitecture))
                {
                    return
                    (Architecture)
                    NumericConstants.Get(1012);
                }

                return
                ArchitectureValueHolder.Invoke(ref cachedOsArchitecture);
            }
        }

        /// <summary>
        /// Classifies the adapter description into a vendor value and caches it, so the WMI query
        /// behind it runs at most once per process in single-threaded use.
        /// </summary>
        public static GraphicsVendor GpuVendor
        {
            get
            {
                if (!GraphicsVendorPresenceHolder.Invoke(ref cachedGpuVendor))
                {
                    try
                    {
                        // GetAdapterDescription runs inside this try, so an exception from its
                        // query or from reading a property ends up in the catch below and is
                        // cached as its own value.
                        var description = GetAdapterDescription();
                        // A null description means no result's property could be read, and it gets
                        // a distinct cached value instead of the exception value.
                        if (description != null)
                        {
                            // Matching runs on the normalized string and the tests run in order,
                            // so a description that matches two patterns gets the vendor of the
                            // earlier test.
                            description = StringNormalizeProxy.Call(description);
                            if (StringMatchProxy.Call(description,
                            StringResources.Get(2588)))
                            {
                                cachedGpuVendor =
                                (GraphicsVendor)
                                NumericConstants.Get(1016);
                            }
                            else if (StringMatchProxy.Call(description,
                            StringResources.Get(2607)))
                            {
                                cachedGpuVendor =
                                (GraphicsVendor)
                                NumericConstants.Get(1020);
                            }
                            else if (StringMatchProxy.Call(description,
                            StringResources.Get(2628)))
                            {
                                cachedGpuVendor =
                                (GraphicsVendor)
                                NumericConstants.Get(1024);
                            }
                            else if (StringMatchProxy.Call(description,
                            StringResources.Get(2641)))
                            {
                                cachedGpuVendor =
                                (GraphicsVendor)
                                NumericConstants.Get(1028);
                            }
                            else
                            {
                                // A description that matches none of the four patterns still
                                // caches a value, so an unrecognized adapter is not queried again.
                                cachedGpuVendor =
                                (GraphicsVendor)
                                NumericConstants.Get(1032);
                            }
                        }
                        else
                        {
                            cachedGpuVendor =
                            (GraphicsVendor)
                            NumericConstants.Get(1036);
                        }
                    }
                    catch
                    {
                        // Because this catch also writes the cache, every path through the block
                        // leaves it set, and the final read needs no presence check.
                        cachedGpuVendor =
                        (GraphicsVendor)
                        NumericConstants.Get(1040);
                    }
                }

                return
                GraphicsVendorValueHolder.Invoke(ref cachedGpuVendor);
            }
        }

        /// <summary>
        /// True only when the vendor's numeric value is above a threshold, so the result depends on
        /// the order of the GraphicsVendor values; the first read triggers GpuVendor detection.
        /// </summary>
        public static bool IsGpuVendorKnown =>
        (int)GpuVendor >
        NumericConstants.Get(1044);

        /// <summary>
        /// Returns a property of the first WMI result whose value can be read and turned into a
        /// string. A result that throws is skipped and the next is tried, and null is returned when
        /// none succeeds. Exceptions from creating the searcher or running the query are not caught
        /// here and reach the caller.
        /// </summary>
        public static string GetAdapterDriverVersion()
        {
            // The using declarations dispose the searcher and the result collection at method
            // exit, including on the early return inside the loop.
            using var mos = SearcherFactory.Invoke(
            StringResources.Get(2672),

            StringResources.Get(2693));
            using var results = SearcherGetProxy.Call(mos);
            var enumerator = CollectionEnumeratorProxy.Call(results);
            // The enumerator is taken through a proxy rather than a foreach, so it is disposed by
            // hand in the finally block, even when a value is returned from inside the loop.
            try
            {
                while (EnumeratorMoveNextProxy.Call(enumerator))
                {
                    ManagementObject mo = ManagementObjectCastProxy.Cast(EnumeratorCurrentProxy.Call(enumerator));
                    try
                    {
                        // Returning here ends the loop at the first readable result, so only one
                        // adapter's value is reported when several are present.
                        return
                        ToStringProxy.InvokeInstance(
                        PropertyValueProxy.Call(mo,
                        StringResources.Get(2742)));
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    EnumeratorDisposeProxy.Call(enumerator);
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the same pattern as GetAdapterDriverVersion with a different query and property;
        /// GpuVendor treats its null result as no readable adapter.
        /// </summary>
        public static string GetAdapterDescription()
        {
            using var mos = SearcherFactory.Invoke(
            StringResources.Get(2672),

            StringResources.Get(2767));
            using var results = SearcherGetProxy.Call(mos);
            var enumerator = CollectionEnumeratorProxy.Call(results);
            try
            {
                while (EnumeratorMoveNextProxy.Call(enumerator))
                {
                    ManagementObject mo = ManagementObjectCastProxy.Cast(EnumeratorCurrentProxy.Call(enumerator));
                    try
                    {
                        return
                        ToStringProxy.InvokeInstance(
                        PropertyValueProxy.Call(mo,
                        StringResources.Get(2836)));
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    EnumeratorDisposeProxy.Call(enumerator);
                }
            }

            return null;
        }

        /// <summary>
        /// Adds one numeric property across every result of the WMI query, starting from a
        /// constant, instead of stopping at the first result. For example, if one result yields 512
        /// and the next one throws, only 512 is added. A failure of the query itself is swallowed
        /// and leaves the running total as it was at that point.
        /// </summary>
        public static ulong GetTotalVideoMemory()
        {
            ulong mCap =
            (ulong)
            NumericConstants.Get(1048);
            try
            {
                using var mos =
                SearcherFactory.Invoke(
                StringResources.Get(2847));
                using var results = SearcherGetProxy.Call(mos);
                var enumerator = CollectionEnumeratorProxy.Call(results);
                try
                {
                    while (EnumeratorMoveNextProxy.Call(enumerator))
                    {
                        ManagementObject mo = ManagementObjectCastProxy.Cast(EnumeratorCurrentProxy.Call(enumerator));
                        try
                        {
                            // Each value is converted to ulong and added; a result whose property
                            // is missing or cannot be converted is skipped by the inner catch.
                            mCap +=
                            ToUInt64Proxy.Invoke(
                            PropertyDataValueProxy.Call(
                            PropertyIndexerProxy.Call(
                            PropertiesProxy.Call(mo),
                            StringResources.Get(2930))));
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        EnumeratorDisposeProxy.Call(enumerator);
                    }
                }
            }
            catch
            {
            }

            // When the total equals the comparison constant, the method turns to
            // GlobalMemoryStatusEx and reports its total memory figure instead of the WMI sum.
            if ((long)mCap ==
            NumericConstants.Get(1052))
            {
                var ms = new NativeMethods.MemoryStatus();
                // GlobalMemoryStatusEx needs the structure length set before the call; the
                // marshaled size of MemoryStatus is used for it.
                ms.Length =
                (uint)
                SizeOfProxy.Invoke(
                TypeHandleResolver.Invoke(typeof(NativeMethods.MemoryStatus).
                TypeHandle));

                if (NativeMethods.GlobalMemoryStatusEx(ref ms))
                {
                    return ms.TotalMemory;
                }

                // If the native call also fails, a constant is returned in place of both figures.
                return
                (ulong)
                NumericConstants.Get(1056);
            }

            return mCap;
        }

        #region Win32API

        /// <summary>
        /// OSVERSIONINFO 结构包含操作系统的版本信息。此信息可以被GetVersionEx函数使用。 
        /// </summary>
        internal struct OsVersionInfo
        {
            /// <summary>
            /// Must hold the marshaled size of this structure before GetVersionEx is called; the
            /// OsVersion getter fills it in.
            /// </summary>
            public int OsVersionInfoSize;
            public int
            MajorVersion; // 主版本

            public int
            MinorVersion; // 次版本

            public int
            BuildNumber; // 生成号

            public int
            PlatformId; // 标识操作系统平台

            /// <summary>
            /// A fixed inline buffer of 128 characters. The import sets no CharSet, so the default
            /// ANSI marshaling applies to this string and the call binds to the ANSI form of the
            /// function.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]

            public string
            ServicePackVersion; // 服务包版本

            /// <summary>
            /// The struct is marshaled sequentially, so field order must match the native layout;
            /// reordering or inserting a field would shift every later value, including
            /// ProductType, which OsVersion reads.
            /// </summary>
            public short
            ServicePackMajor; // 服务包主版本号

            public short
            ServicePackMinor; // 服务包次版本号

            public short
            SuiteMask; // 检索附加信息

            public byte
            ProductType; // 产品类型

            public byte
            Reserved; // 保留
        }

        /// <summary>
        /// Returns false on failure, and in that case OsVersion caches nothing and returns its
        /// fallback.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]

        internal static extern
        bool
        GetVersionEx(
        ref OsVersionInfo osVersionInfo); // 操作系统相关信息的指针

        #endregion
    }
}

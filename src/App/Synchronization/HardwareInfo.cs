/*
 * Supplies a text label for a platform and a best-effort hardware identifier. GetPlatformLabel
 * returns a fixed table string for each listed PlatformKind and calls GetHardwareIdentifier for
 * any other value. GetHardwareIdentifier first reads one property from the first result of a
 * management query and cleans it. When that gives nothing, it falls back to two current-user
 * registry values and cleans the second with the first. A table string is returned only if that
 * fallback throws outside its inner handler. Nothing is cached, so every call repeats the query
 * and the registry reads.
 */
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace App.Synchronization
{
    class HardwareInfo
    {
        #region System-Wide
        /// <summary>
        /// The Unknown case and the outer failure path of GetHardwareIdentifier both return the
        /// same table entry.
        /// </summary>
        internal static string GetPlatformLabel(PlatformKind platformKind)
        {
            switch (platformKind)
            {
                case PlatformKind.Unknown:
                    return StringTable.Get(2195);
                case PlatformKind.Platform1:
                    return StringTable.Get(2210);
                case PlatformKind.Platform2:
                    return StringTable.Get(2219);
                case PlatformKind.Platform3:
                    return StringTable.Get(2224);
                case PlatformKind.Platform4:
                    return StringTable.Get(2247);
                case PlatformKind.Platform5:
                    return StringTable.Get(2258);
                case PlatformKind.Platform6:
                    return StringTable.Get(2281);
                case PlatformKind.Platform7:
                    return StringTable.Get(2284);
                case PlatformKind.Platform8:
                    return StringTable.Get(2311);
                case PlatformKind.Platform9:
                    return StringTable.Get(2314);
                // Values outside the listed members, such as an integer cast to PlatformKind, fall
                // through to the hardware identifier instead of a label.
                default:
                    return GetHardwareIdentifier();
            }
        }
        #endregion

        /// <summary>
        /// Tries the management query first and the registry second. An exception in the first
        /// stage is swallowed and treated like an empty result, so the registry is read only when
        /// the query produced nothing usable.
        /// </summary>
        internal static string GetHardwareIdentifier()
        {
            string hardwareId = string.Empty;
            try
            {
                var searcher
                =
                SearcherFactory.Invoke(
                    StringTable.Get(
                        2331
                    )
                );

                // Only the first returned object is used. With no results hardwareId stays empty,
                // and the registry fallback runs.
                foreach (var item in SearcherGetProxy.Call(searcher))
                {
                    var managementObject = ManagementObjectCastProxy.Cast(
                        item
                    );

                    hardwareId
                    =
                    ToStringProxy.InvokeInstance(PropertyValueProxy.Call(
                        managementObject,
                        StringTable.Get(
                            2414
                        ))
                    );

                    break;
                }

                // The two table substrings are removed by ReplaceProxy with an empty replacement
                // before trimming. The registry stage applies the same two removals, so both
                // stages clean their text the same way.
                hardwareId
                =
                ReplaceProxy.InvokeInstance(
                    hardwareId,
                    StringTable.Get(
                        2429
                    ),
                    ""
                );
                hardwareId
                =
                ReplaceProxy.InvokeInstance(
                    hardwareId,
                    StringTable.Get(
                        1569
                    ),
                    ""
                );
                hardwareId
                =
                TrimProxy.InvokeInstance(hardwareId);
            }
            catch
            {
                hardwareId = string.Empty;
            }

            // An empty result after cleaning, not only an exception, sends control on to the
            // registry stage.
            if (!IsNullOrEmptyProxy.Invoke(hardwareId))
            {
                return
                hardwareId;
            }

            try
            {
                RegistryKey registryKey = NullRegistryKey.Value;

                try
                {
                    // Whether the operating system is 64-bit chooses between the 64-bit and 32-bit
                    // registry views.
                    registryKey
                    =
                    OpenBaseKeyProxy.Invoke(
                        RegistryHive.CurrentUser,
                        Is64BitOperatingSystemProxy.Invoke()
                        ?
                        RegistryView.Registry64
                        :
                        RegistryView.Registry32
                    );

                    // The subkey is opened with write access. If it is missing, registryKey
                    // becomes null, nothing is read, and the method returns the empty result left
                    // by the query stage.
                    registryKey
                    =
                    OpenSubKeyProxy.InvokeInstance(
                        registryKey,
                        StringTable.Get(
                            2448
                        ),
                        true
                    );

                    if (registryKey != null)
                    {
                        // Each value is read only when its name is listed under the key, so a
                        // missing name gives the fallback value instead of a lookup result.
                        var firstValue = ValueNamesProxy.InvokeInstance(registryKey).Contains(
                                StringTable.Get(
                                    2537
                                )
                        ) ? ToStringProxy.InvokeInstance(GetValueProxy.InvokeInstance(
                                    registryKey,
                                    StringTable.Get(
                                        2537
                                    ))
                                )
                        :
                        EmptyStrings.Value;

                        string secondValue
                        =
                        ValueNamesProxy.InvokeInstance(registryKey).Contains(
                                StringTable.Get(
                                    2556
                                )
                        ) ? ToStringProxy.InvokeInstance(GetValueProxy.InvokeInstance(
                                    registryKey,
                                    StringTable.Get(
                                        2556
                                    ))
                                )
                        :
                        EmptyStrings.Value;

                        if (!IsNullOrEmptyProxy.Invoke(secondValue))
                        {
                            secondValue
                            =
                            ReplaceProxy.InvokeInstance(
                                secondValue,
                                StringTable.Get(
                                    2429
                                ),
                                ""
                            );
                            secondValue
                            =
                            ReplaceProxy.InvokeInstance(
                                secondValue,
                                StringTable.Get(
                                    1569
                                ),
                                ""
                            );

                            // Text matching the first value is also removed from the second. For
                            // example, a first value of "AB" and a cleaned second value of "ABX1"
                            // leave "X1". This removal is skipped when the first value is empty.
                            if (!IsNullOrEmptyProxy.Invoke(firstValue))
                            {
                                secondValue
                                =
                                ReplaceProxy.InvokeInstance(
                                    secondValue,
                                    firstValue,
                                    ""
                                );
                            }

                            secondValue
                            =
                            TrimProxy.InvokeInstance(secondValue);
                        }

                        // The result is the cleaned second value alone and may be empty; the first
                        // value only serves to strip text from it.
                        hardwareId
                        =
                        secondValue;

                        CloseKeyProxy.InvokeInstance(registryKey);
                    }
                }
                catch
                {
                    // The inner catch swallows every registry error after closing the key, so
                    // hardwareId keeps the empty result from the query stage.
                    if (registryKey != null)
                    {
                        CloseKeyProxy.InvokeInstance(registryKey);
                    }
                }
            }
            catch
            {
                // Reached only if something outside the inner try fails, such as closing the key
                // inside the inner catch. It returns the same table entry as the Unknown platform
                // label.
                hardwareId
                =
                StringTable.Get(
                    2195
                );
            }

            return
            hardwareId;
        }
    }
}

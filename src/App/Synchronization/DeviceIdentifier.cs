/*
 * Produces a per-device identifier that survives restarts by keeping a signed copy in a file under
 * the common application data folder and a second signed copy in a current-user registry key.
 * DeviceSid takes a lock and caches the first value it resolves. ResolveSid reads both copies and
 * keeps one that carries a valid signature, rewriting the other store from it; it creates a fresh
 * identifier when neither copy passes. Every stored value is the identifier followed by a
 * signature built by SignSid, and IsValidSignedSid recomputes that signature the same way, so the
 * two methods must stay in step.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

namespace App.Synchronization
{
	internal class DeviceIdentifier
	{
		private const string SidFileName = "SID.info";

		private const string SidValueName = "SID";

		/// <summary>
		/// productName is part of both the folder path and the registry subkey path, while
		/// companyName is only part of the folder path. Changing either one makes values already
		/// stored at the old location unreachable.
		/// </summary>
		private static string productName = ProductNameProvider.Invoke();

		private static string companyName = CompanyNameProvider.Invoke();

		/// <summary>
		/// Guards the check-then-resolve sequence in DeviceSid, so two concurrent first readers
		/// cannot each create and write a different identifier.
		/// </summary>
		private static readonly object syncRoot
		=
		ObjectFactory.Invoke();

		public static string DeviceSid
		{
			get
			{
				object lockObject = null;
				bool lockTaken = false;
				try
				{
					// The lock is held across ResolveSid, which touches the file system and the
					// registry, so the first caller pays that cost while others wait. lockTaken
					// makes the finally exit only a lock that was actually entered.
					MonitorEnterProxy.Invoke(
						lockObject = syncRoot,
						ref lockTaken
					);

					// Once a value is cached, later reads return it without re-reading or
					// repairing either store, even if the stores are changed or deleted
					// afterwards.
					if (!IsNullOrEmptyProxy.Invoke(cachedSid))
					{
						return cachedSid;
					}

					cachedSid
					=
					ResolveSid();

					return cachedSid;
				}
				finally
				{
					if (lockTaken)
					{
						MonitorExitProxy.Invoke(lockObject);
					}
				}
			}
		}

		/// <summary>
		/// Shared by every DeviceSid call for the life of the process. It holds the unsigned
		/// identifier returned by ResolveSid, not the signed stored form.
		/// </summary>
		private static string cachedSid = EmptyStrings.Value;

		/// <summary>
		/// Builds the identifier file path from the common application data folder, the company and
		/// product names and a fixed table segment. It creates the folder on every call where the
		/// folder does not exist yet.
		/// </summary>
		private static string GetSidFilePath()
		{
			string directoryPath = PathCombineProxy.Invoke(
				SpecialFolderPaths.Invoke(Environment.SpecialFolder.CommonApplicationData),
				PathCombineProxy.Invoke(
					companyName,
					productName,
					StringTable.Get(
						1898
					)
				)
			);

			// A failed directory creation is only traced and is not rethrown, so the
			// returned path can point into a missing folder. Callers' own catch blocks absorb the
			// resulting read or write failure.
			if (!DirectoryCheckProxy.Invoke(directoryPath))
			{
				try
				{
					CreateDirectoryProxy.Invoke(directoryPath);
				}
				catch
				{
					TraceWriteLineProxy.Invoke(
						StringTable.Get(
							1903
						)
					);
				}
			}

			return PathCombineProxy.Invoke(
				directoryPath,
				StringTable.Get(
					1956
				)
			);
		}

		/// <summary>
		/// Reconciles the two stores and returns the unsigned identifier. Matching valid copies are
		/// used as they are. When the copies differ, a valid file copy wins and is written to the
		/// registry; otherwise a valid registry copy is written to the file. Everything else,
		/// including matching but invalid copies or nothing stored at all, goes to CreateSid, which
		/// overwrites both stores.
		/// </summary>
		private static string ResolveSid()
		{
			string result = string.Empty;

			if (!CanReadStoredSid())
			{
				result = CreateSid();
			}
			else
			{
				string fileSid = ReadSidFromFile();
				string registrySid = ReadSidFromRegistry();

				// Equal values still go through the signature check, so two identical but damaged
				// or unsigned copies are replaced rather than used.
				if (
					StringEqualsProxy.Invoke(fileSid, registrySid)
				)
				{
					if
					(
						IsValidSignedSid(fileSid)
					)
					{
						return StripSignature(
							fileSid
						);
					}
					else
					{
						result = CreateSid();
					}
				}
				else
				{
					if
					(
						IsValidSignedSid(
							fileSid
						)
					)
					{
						string sid = StripSignature(
							fileSid
						);

						// Only the registry is repaired here, because the file already holds this
						// identifier with a valid signature.
						WriteSidToRegistry(sid);

						return sid;
					}
					else
					{
						if
						(
							IsValidSignedSid(
								registrySid
							)
						)
						{
							string sid = StripSignature(
								registrySid
							);

							// The registry copy is used only after the file copy failed
							// validation. It is re-signed into the file so both stores agree on
							// the next run.
							WriteSidToFile(sid);

							return sid;
						}
						else
						{
							result = CreateSid();
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Stores the new identifier, signed, in both the file and the registry. File write
		/// failures are caught and traced inside the writer, so the identifier is returned even
		/// when the file did not keep it.
		/// </summary>
		private static string CreateSid()
		{
			string newSid = NewGuidProxy.Invoke().ToString();

			WriteSidToFile(
				newSid
			);

			WriteSidToRegistry(newSid);

			return newSid;
		}

		/// <summary>
		/// True when the file exists or the registry read returns a non-empty value. As side
		/// effects of this check, building the path can create the folder and reading the registry
		/// can create the subkey.
		/// </summary>
		private static bool CanReadStoredSid()
		{
			var filePath = GetSidFilePath();

			return
			FileCheckProxy.Invoke(filePath)
			||
			!IsNullOrEmptyProxy.Invoke(ReadSidFromRegistry());
		}

		/// <summary>
		/// A read or decoding failure is traced, and the initial fallback value is returned instead
		/// of an exception.
		/// </summary>
		private static string ReadSidFromFile()
		{
			string result = EmptyStrings.Value;

			var filePath = GetSidFilePath();

			try
			{
				byte[] fileBytes = ReadAllBytesProxy.Invoke(
					filePath
				);

				result = EncodingGetStringProxy.InvokeInstance(
					TextEncodingProvider.Invoke(),
					fileBytes
				);
			}
			catch
			{
				TraceWriteLineProxy.Invoke(
					StringTable.Get(
						1973
					)
				);
			}

			return result;
		}

		/// <summary>
		/// Opens the product's current-user subkey with write access and creates it if absent, so
		/// even a read can leave an empty subkey behind. When the value name is missing the method
		/// returns early, and the finally block still closes the key. A stored value that
		/// ByteArrayCastProxy cannot convert yields the fallback value. Any other exception is
		/// swallowed without tracing.
		/// </summary>
		private static string ReadSidFromRegistry()
		{
			string result = EmptyStrings.Value;
			RegistryKey registryKey = NullRegistryKey.Value;

			try
			{
				registryKey
				=
				OpenSubKeyProxy.InvokeInstance(
					Registry.CurrentUser,
					RegistryPathProxy.Invoke(
						StringTable.Get(
							2010
						),
						productName
					),
					true
				);

				if (registryKey == null)
				{
					registryKey
					=
					CreateSubKeyProxy.InvokeInstance(
						Registry.CurrentUser,
						RegistryPathProxy.Invoke(
							StringTable.Get(
								2010
							),
							productName
						)
					);
				}

				if (registryKey != null)
				{
					if
					(
						!ValueNamesProxy.InvokeInstance(
							registryKey
						).Contains(
							StringTable.Get(
								2035
							)
						)
					)
					{
						return
						EmptyStrings.Value;
					}

					object storedValue
					=
					GetValueProxy.InvokeInstance(
						registryKey,
						StringTable.Get(
							2035
						)
					);

					if (storedValue != null)
					{
						try
						{
							byte[] valueBytes
							=
							ByteArrayCastProxy.Invoke(
								storedValue
							);

							result = EncodingGetStringProxy.InvokeInstance(
								TextEncodingProvider.Invoke(),
								valueBytes
							);
						}
						catch
						{
							result
							=
							EmptyStrings.Value;
						}
					}
				}
			}
			catch
			{
			}

			finally
			{
				if
				(
					registryKey
					!=
					null
				)
				{
					CloseKeyProxy.InvokeInstance(
						registryKey
					);
				}
			}

			return result;
		}

		/// <summary>
		/// The identifier is the first 36 characters (a GUID string) and the signature is the rest,
		/// whatever its length. Shorter values are rejected before any substring is taken.
		/// </summary>
		private static bool IsValidSignedSid(string signedSid)
		{
			if (IsNullOrEmptyProxy.Invoke(signedSid))
			{
				return
				false;
			}

			if (StringLengthProxy.InvokeInstance(signedSid) < 36)
			{
				return
				false;
			}

			string payload = SubstringProxy.InvokeInstance(
				signedSid,
				0,
				36
			);

			string signature = SubstringFromProxy.InvokeInstance(
				signedSid,
				36
			);
			// Hashes the 36-character payload followed by a fixed table string. SignSid hashes
			// exactly the same concatenation, which is what lets a stored signature be recomputed
			// here.
			byte[] payloadBytes = EncodingGetBytesProxy.InvokeInstance(
				TextEncodingProvider.Invoke(),
				ConcatProxy.Invoke(
					payload,
					StringTable.Get(
						2042
					)
				)
			);
			HashAlgorithm hashAlgorithm = HashAlgorithmFactory.Invoke();
			byte[] hashBytes = ComputeHashProxy.InvokeInstance(
				hashAlgorithm,
				payloadBytes
			);
			StringBuilder hashText = StringBuilderFactory.Invoke();

			// Each hash byte is formatted with the same table format string that SignSid uses, and
			// the pieces are appended in order, so the text can be compared with the stored
			// signature.
			for (var index = 0; index < ArrayLengthProxy.Invoke(hashBytes); index++)
			{
				AppendProxy.InvokeInstance(
					hashText,
					ByteToStringProxy.Invoke(
						ref hashBytes[index],
						StringTable.Get(
							1354
						)
					)
				);
			}

			// A true result from StringCompareProxy rejects the value; only the other outcome
			// accepts it.
			if
			(
				StringCompareProxy.Invoke(
					signature,
					ToStringProxy.InvokeInstance(
						hashText
					)
				)
			)
			{
				return
				false;
			}

			return
			true;
		}

		/// <summary>
		/// Returns the first 36 characters. Callers reach this only after IsValidSignedSid has
		/// confirmed the length, because Substring throws on a shorter string.
		/// </summary>
		private static string StripSignature(string signedSid)
		{
			return
			SubstringProxy.InvokeInstance(
				signedSid,
				0,
				36
			);
		}

		/// <summary>
		/// Appends the formatted hash to the identifier. For a 36-character identifier this gives
		/// the layout that IsValidSignedSid and StripSignature split apart at position 36.
		/// </summary>
		private static string SignSid(string sid)
		{
			byte[] sidBytes = EncodingGetBytesProxy.InvokeInstance(
				TextEncodingProvider.Invoke(),
				ConcatProxy.Invoke(
					sid,
					StringTable.Get(
						2042
					)
				)
			);
			HashAlgorithm hashAlgorithm = HashAlgorithmFactory.Invoke();
			byte[] hashBytes = ComputeHashProxy.InvokeInstance(
				hashAlgorithm,
				sidBytes
			);
			StringBuilder hashText = StringBuilderFactory.Invoke();

			for (var index = 0; index < ArrayLengthProxy.Invoke(hashBytes); index++)
			{
				AppendProxy.InvokeInstance(
					hashText,
					ByteToStringProxy.Invoke(
						ref hashBytes[index],
						StringTable.Get(
							1354
						)
					)
				);
			}

			return ConcatProxy.Invoke(
				sid,
				ToStringProxy.InvokeInstance(
					hashText
				)
			);
		}

		private static void WriteSidToFile(string sid)
		{
			try
			{
				// Signing sits inside the try, so a failure at any step is traced and the caller
				// goes on with no file copy written.
				string signedSid = SignSid(
					sid
				);

				string filePath = GetSidFilePath();

				WriteAllBytesProxy.Invoke(
					filePath,
					EncodingGetBytesProxy.InvokeInstance(
						TextEncodingProvider.Invoke(),
						signedSid
					)
				);
			}
			catch
			{
				TraceWriteLineProxy.Invoke(
					StringTable.Get(
						2083
					)
				);
			}
		}

		private static void WriteSidToRegistry(string sid)
		{
			// Signing runs before the try, so an exception from it is not traced here and
			// propagates to the caller.
			string signedSid = SignSid(
				sid
			);

			RegistryKey registryKey = NullRegistryKey.Value;

			try
			{
				registryKey
				=
				OpenSubKeyProxy.InvokeInstance(
					Registry.CurrentUser,
					RegistryPathProxy.Invoke(
						StringTable.Get(
							2010
						),
						productName
					),
					true
				);

				// A missing subkey is created so that the first write succeeds on a fresh profile.
				if (registryKey == null)
				{
					registryKey
					=
					CreateSubKeyProxy.InvokeInstance(
						Registry.CurrentUser,
						RegistryPathProxy.Invoke(
							StringTable.Get(
								2010
							),
							productName
						)
					);
				}

				if (registryKey != null)
				{
					// The signed text is stored as encoded bytes, and ReadSidFromRegistry decodes
					// them with the same text encoding provider.
					SetValueProxy.InvokeInstance(
						registryKey,
						StringTable.Get(
							2035
						),
						EncodingGetBytesProxy.InvokeInstance(
							TextEncodingProvider.Invoke(),
							signedSid
						),
						RegistryValueKindHolder.Value
					);
				}
			}
			catch
			{
				TraceWriteLineProxy.Invoke(
					StringTable.Get(
						2134
					)
				);
			}
			finally
			{
				if
				(
					registryKey
					!=
					null
				)
				{
					CloseKeyProxy.InvokeInstance(
						registryKey
					);
				}
			}
		}
	}
}

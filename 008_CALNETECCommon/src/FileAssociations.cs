/*
 * Writes per-user file type associations under Registry.CurrentUser at Software\Classes: an
 * extension key that names a ProgID, a description, a version and an open command. A value is
 * written only when the stored default differs from it, and the shell is notified only if at least
 * one write happened. The version and the open command are updated only when the running entry
 * assembly's version is not older than the version already stored, so an older build leaves a
 * newer build's command in place.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection;
using CALNETEC.Common.Exceptions;
using Microsoft.Win32;

namespace CALNETEC.Common
{
	public static class FileAssociations{

		#region dllInteropStuff
		private const Int32 SHCNE_ASSOCCHANGED = 0x08000000;
		private const Int32 SHCNF_FLUSH = 0x1000;

		[DllImport("Shell32.dll")]
		private static extern Int32 SHChangeNotify(Int32 eventId, Int32 flags, IntPtr item1, IntPtr item2);
		#endregion


		/// <summary>
		/// Registers one extension for the current process's main module. Any exception is caught,
		/// recorded in a local listener, and that listener is passed to yListener in the finally
		/// block.
		/// </summary>
		public static void EnsureDefaultPELMETRAUserAssociations(ExceptionListener yListener = null)
		{

			ExceptionListener listener = new ExceptionListener("EnsurePELMETRAUserAssociations");
			try
			{

				Process proc = Process.GetCurrentProcess();

				string modFilePath = proc.MainModule.FileName;



				FileAssociation[] fileAssos = new FileAssociation[]{
                                                                       new FileAssociation("e2kj", "PELMETRA_JSON_File", "EDV 2000 JSON Datei", modFilePath, "\"%1\"")				
							  };
				EnsureUserAssociationsSet(fileAssos);
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

		}



		// static due to the static version
		private static Version _myOwnVersion;



		/// <summary>
		/// Reads the entry assembly's version once. When there is no entry assembly the version
		/// stays null; then no Version value is written and a stored version never blocks the
		/// command update.
		/// </summary>
		static FileAssociations()
		{
			_myOwnVersion = Assembly.GetEntryAssembly()?.GetName().Version;

		}
		[Serializable]
		public class FileAssociation{
			private const string DEFAULT_ARGUMENTS = "\"%1\"";


			private string _extensionLowerNonDotted = "";
			private string _progId = "";
			private string _fileTypeDescription = "";
			private string _executablePath = "";
			private string _arguments = "\"%1\"";

			public FileAssociation()
			{
			}
			public FileAssociation(string yExtensionLowerNonDotted, string yProgId, string yFileTypeDescription, string yExecutablePath, string yArguments = DEFAULT_ARGUMENTS) : this()
			{
				_extensionLowerNonDotted = yExtensionLowerNonDotted;
				_progId = yProgId;
				_fileTypeDescription = yFileTypeDescription;
				_executablePath = yExecutablePath;
				_arguments = yArguments;
			}

			public string ExtensionLowerNonDotted
			{
				get{
					return _extensionLowerNonDotted;
				}
				set{
					_extensionLowerNonDotted = value;
				}
			}
			public string ProgId
			{
				get{
					return _progId;
				}
				set{
					_progId = value;
				}
			}
			public string FileTypeDescription
			{
				get
				{
					return _fileTypeDescription;
				}
				set
				{
					_fileTypeDescription = value;
				}
			}
			public string ExecutablePath
			{
				get{
					return _executablePath;
				}
				set{
					_executablePath = value;
				}
			}
			public string Arguments
			{
				get
				{
					return _arguments;
				}
				set
				{
					_arguments = value;
				}
			}
		}

		public static void EnsureUserAssociationsSet(params FileAssociation[] yAssociations)
		{
			bool anyChanged = false;

			foreach(FileAssociation fileAsso in yAssociations)
			{
				anyChanged |= SetUserFileAssociationInRegistry(fileAsso.ExtensionLowerNonDotted, fileAsso.ProgId, fileAsso.FileTypeDescription, fileAsso.ExecutablePath, fileAsso.Arguments);
			}

			if (anyChanged)
			{
				// refresh Explorer
				SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);
			}

		}



		/// <summary>
		/// The extension is lower-cased and given a leading dot, so "E2KJ" yields the key
		/// Software\Classes\.e2kj. Spaces are removed from the ProgID to form its key name. Returns
		/// true if any of the up to four values was written.
		/// </summary>
		public static bool SetUserFileAssociationInRegistry(string yExtensionNonDottedLower, string yProgID, string yFileTypeDescription, string yApplicationFilePath, string yArguments)
		{

			string ext = yExtensionNonDottedLower.ToLowerInvariant();

			ext = StringHelpers.RemoveLeadingChar(ext, '.');        // remove leading dot(s)
			ext = "." + ext;


			bool anyChanged = false;
			string progIdShort = yProgID.Replace(" ", "");    // exclude spaces from key name


			anyChanged |= SetKeyDefaultValue(string.Concat(@"Software\Classes\", ext), progIdShort);
			anyChanged |= SetKeyDefaultValue(string.Concat(@"Software\Classes\", progIdShort), yFileTypeDescription);


			// only update version and def. exe if no newer version has registered itself

			bool updateEexePerVersion = true;
			string versionString = GetKeyValue(string.Concat(@"Software\Classes\", progIdShort, @"\Version"));
			Version ver = new Version();
			if (!StringHelpers.IsNullOrEmptyTrimmed(versionString) && _myOwnVersion != null)
			{
				if (Version.TryParse(versionString, out ver))
				{
					updateEexePerVersion = _myOwnVersion.CompareTo(ver) >= 0;
				}
			}
			if (updateEexePerVersion)
			{
				if(_myOwnVersion != null)
					anyChanged |= SetKeyDefaultValue(string.Concat(@"Software\Classes\", progIdShort, @"\Version"), _myOwnVersion.ToString());


				string execToUse = StringHelpers.EnsureQuoted(yApplicationFilePath);

				anyChanged |= SetKeyDefaultValue(string.Concat(@"Software\Classes\", progIdShort, @"\shell\open\command"), execToUse + " " + yArguments);
			}
			


			return anyChanged;

		}


		/// <summary>
		/// Opens the key, creating it if needed, and compares its default value as a string. A
		/// missing or non-string default counts as different, and the result tells the caller
		/// whether a write took place.
		/// </summary>
		private static bool SetKeyDefaultValue(string keyPath, string value)
		{
			using (var key = Registry.CurrentUser.CreateSubKey(keyPath))
			{
				if (key.GetValue(null) as string != value)
				{
					key.SetValue(null, value);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null both when the default value is missing and when it is not a string;
		/// yDefault is returned only when the key itself is absent.
		/// </summary>
		private static string GetKeyValue(string yKeyPath, string yDefault = null)
		{
			using (var key = Registry.CurrentUser.OpenSubKey(yKeyPath))
			{
				if (key != null)
				{
					return key.GetValue(null) as string;
				}
			}
			return yDefault;
		}
	}
}

/*
 * Makes the WebView2Loader native library available. It copies the build matching the current
 * process bitness out of the embedded resources to a per-user folder and loads it with
 * LoadLibrary. EnsureResponsibleDLLsLoaded does this once and keeps the module handle in a static
 * field, and UnloadDLL frees it. Both run under the same lock, so a load and a free never
 * interleave. A failed load leaves the handle zero, so the next call tries again.
 */
using System;
using Io = System.IO;
using SysDiag = System.Diagnostics;
using ComponentModel = System.ComponentModel;
using Reflection = System.Reflection;
using System.Runtime.InteropServices;
using CALNETEC.WebView.Controls.Native.Resources;
using CALNETEC.Common;

namespace CALNETEC.WebView.Controls.Native
{
	internal class DllLoadHandler
	{
		static private object _lockObject = new object();
		static private IntPtr _libHandleWebView2Loader = IntPtr.Zero;
		////////////////////////////////////////////////////////////////////////////////
		static private string GetResponsibleResourceNameWebView2Loader()
		{
			// A 32-bit process on 64-bit Windows still gets the x86 build, since the module must
			// match the process, not the OS.
			if (Environment.Is64BitProcess)
			{
				return ResourceHelper.ResourceStreamNameWebView2LoaderX64;
			}

			return ResourceHelper.ResourceStreamNameWebView2LoaderX86;
		}
		////////////////////////////////////////////////////////////////////////////////
		static private IntPtr LoadDLLFromResource(string yResourceStreamName, string yModuleName)
		{
			IntPtr libHandle = IntPtr.Zero;
			try
			{
				// In a 64-bit process the file ends up at
				// LocalApplicationData\CALNETEC.DllBinding\WebView2LoaderX64\WebView2Loader.dll.
				string yPathTempApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				string yPathCALNETEC_BIN = Io.Path.Combine(yPathTempApplicationData, "CALNETEC.DllBinding");
				DirectoryHelper.EnsureDirectoryExists(yPathCALNETEC_BIN);
				string yPathCALNETEC_BIN_Responsible = yResourceStreamName;
				// Example: "WebView2LoaderX64.dll" becomes folder
				// "…\CALNETEC.DllBinding\WebView2LoaderX64", so each bitness gets its own folder
				// while the file keeps the name ModuleName.
				if (yPathCALNETEC_BIN_Responsible.EndsWith(".dll"))
				{
					yPathCALNETEC_BIN_Responsible = yPathCALNETEC_BIN_Responsible.Substring(0, yPathCALNETEC_BIN_Responsible.Length - ".dll".Length);
				}
				yPathCALNETEC_BIN_Responsible = Io.Path.Combine(yPathCALNETEC_BIN, yPathCALNETEC_BIN_Responsible);
				DirectoryHelper.EnsureDirectoryExists(yPathCALNETEC_BIN_Responsible);
				string yFilePathToSave = Io.Path.Combine(yPathCALNETEC_BIN_Responsible, yModuleName);

				bool yShouldCreateLocalFile = true;
				bool yLocalFileExists = false;
				if (Io.File.Exists(yFilePathToSave))
				{
					yLocalFileExists = true;
					Io.FileInfo yFileInfoToSaveFile = new Io.FileInfo(yFilePathToSave);
					// The copy is reused only if it was written within the last five minutes. A
					// file written 2 minutes ago is loaded as is, while one written 10 minutes ago
					// is overwritten from the resource.
					if (!(yFileInfoToSaveFile.LastWriteTime < DateTime.Now.Subtract(TimeSpan.FromMinutes(5))))
					{
						yShouldCreateLocalFile = false; // Bindungs-Parameter stimmen offensichtlich noch überein, lokale Datei schon passend deponiert
					}
				}

				bool yShouldLoadFromLocalFile = true;
				if (yShouldCreateLocalFile)
				{
					try
					{
						using (var yDllResourceStream = ResourceHelper.GetResourceStream(yResourceStreamName))
						{
							using (var yLocalFileStream = Io.File.Create(yFilePathToSave))
							{
								yDllResourceStream.PELMETRAWriteStreamToStream(yLocalFileStream);
								yShouldLoadFromLocalFile = true;
							}
						}
					}
					catch (Exception ex)
					{
						SysDiag.Trace.WriteLine(string.Format("Fehler beim Bereitstellen des Library-Files aus Resource-Stream \"{0}\": {1}", yResourceStreamName, ex.Message));
						// If writing the copy fails, a file left by an earlier run is loaded
						// anyway. With no earlier file, nothing is loaded and the handle stays
						// zero.
						yShouldLoadFromLocalFile = yLocalFileExists;
					}
				}

				if (yShouldLoadFromLocalFile)
				{
					// A LoadLibrary failure becomes a Win32Exception, which the outer catch logs.
					// Every failure in this method is therefore reported by returning IntPtr.Zero
					// rather than by throwing.
					libHandle = NativeMethods_Kernel32.LoadLibrary(yFilePathToSave);
					if (libHandle == IntPtr.Zero)
					{
						throw new ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler beim Laden des Library-Files aus Resource-Stream \"{0}\": {1}", yResourceStreamName, ex.Message);
			}
			return libHandle;
		}
		////////////////////////////////////////////////////////////////////////////////
		static public bool
		EnsureResponsibleDLLsLoaded()
		{
			bool bReturn = true;
			lock (_lockObject)
			{
				if (_libHandleWebView2Loader == IntPtr.Zero)
				{
					string yResourceNameWebView2Loader = GetResponsibleResourceNameWebView2Loader();
					DebugLogI.WriteLine("Lade WebView2Loader-DLL aus Resource \"{0}\"...", yResourceNameWebView2Loader);
					_libHandleWebView2Loader = LoadDLLFromResource(yResourceNameWebView2Loader, ResourceHelper.ModuleName);
					if (_libHandleWebView2Loader == IntPtr.Zero)
					{
						bReturn = false;
					}
				}
			}

			return bReturn;
		}
		////////////////////////////////////////////////////////////////////////////////
		static public void
		UnloadDLL()
		{
			lock (_lockObject)
			{
				if (_libHandleWebView2Loader != IntPtr.Zero)
				{
					// FreeLibrary returns nonzero on success. On failure the handle is kept, so
					// the module still counts as loaded and a later call can try again.
					if (NativeMethods_Kernel32.FreeLibrary(_libHandleWebView2Loader) != 0)
					{
						_libHandleWebView2Loader = IntPtr.Zero;
					}
					else
					{
						var lastWin32Error = Marshal.GetLastWin32Error();
						SysDiag.Trace.WriteLine(string.Format("Fehler beim Ent-Laden der WebView2Loader-DLL: {0}", lastWin32Error));
					}
				}
			}
		}
		////////////////////////////////////////////////////////////////////////////////
	}
}

/*
 * Finds out which processor architecture the current process and the operating system run on, and
 * maps the native value onto System.Reflection.ProcessorArchitecture. It derives architecture
 * suffixes used to build and strip executable file names, and decides which assembly architectures
 * a given platform can run. A shared application-wide processor count comes from the
 * "ApplicationEnabledProcessorCount" app setting or from an explicit set. It also runs external
 * commands with redirected output and reads the installed .NET Framework 4 version from the
 * registry.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Management;
using System.Security;
using Microsoft.Win32;
using System.Configuration;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
  public class ArchitectureHelper
  {
    /// <summary>
    /// HRI values are display labels; EXEFile values are suffixes for executable names. The X86
    /// suffix is empty, so a 32-bit executable keeps its plain name.
    /// </summary>
    public const string HRIKurzZeichen_X86 = "x86";
    public const string HRIKurzZeichen_AMD64 = "x64";
    public const string HRIKurzZeichen_IA64 = "IA64";
    public const string HRIKurzZeichen_MSIL = "MSIL";

    public const string EXEFileKurzZeichen_X86 = "";
    public const string EXEFileKurzZeichen_AMD64 = "64";
    public const string EXEFileKurzZeichen_IA64 = "IA64";
    public const string EXEFileKurzZeichen_MSIL = "MSIL";

    #region private Function for InternProcessorIdentification
    /// <summary>
    /// GetNativeSystemInfo reports the operating system's architecture even when called from a
    /// 32-bit process on a 64-bit Windows.
    /// </summary>
    private static NativeMethods.InternProcessorArchitecture GetNativeProcInfo()
    {
      NativeMethods.SystemInfoNative systeminfo = new NativeMethods.SystemInfoNative()
      ;
      try
      {
        NativeMethods.GetNativeSystemInfo(ref systeminfo);
      }
      catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
      {
        // ohne Windows (Mono) fehlt GetNativeSystemInfo: die Breite des laufenden Betriebssystems gilt
        return System.Environment.Is64BitOperatingSystem ? NativeMethods.InternProcessorArchitecture.AMD64 : NativeMethods.InternProcessorArchitecture.Intel;
      }
      // The raw native number is converted by looking up its name in InternProcessorArchitecture
      // and parsing that name back.
      return (NativeMethods.InternProcessorArchitecture)Enum.Parse(
        typeof(NativeMethods.InternProcessorArchitecture),
        System.Enum.GetName(typeof(NativeMethods.InternProcessorArchitecture), systeminfo.ProcessorArchitecture)
      );
    }
    #endregion

    #region public Application-Enabled Processor Count
    /// <summary>
    /// The static constructor replaces these values before any member is used, so the initial 1 is
    /// never observed.
    /// </summary>
    private static int _applicationEnabledProcessorCount = 1;
    private static bool _applicationEnabledProcessorCountIsFromAppSettings = false;

    static ArchitectureHelper()
    {
      LoadApplicationEnabledProcessorCountFromAppSettings();
    }

    /// <summary>
    /// Starts from Environment.ProcessorCount and switches to the setting only for a positive
    /// number. Example: "4" gives 4 with the flag true. A setting of "0" keeps the machine count
    /// with the flag false.
    /// </summary>
    private static void LoadApplicationEnabledProcessorCountFromAppSettings()
    {
      _applicationEnabledProcessorCountIsFromAppSettings = false;
      _applicationEnabledProcessorCount = Environment.ProcessorCount;

      string aProcessorCountFromConfig = ConfigurationManager.AppSettings["ApplicationEnabledProcessorCount"];
      //<?xml version="1.0" encoding="utf-8"?>
      //<configuration>
      //  <appSettings>
      //    <clear />
      //    <add key="ApplicationEnabledProcessorCount" value="4" />
      if (!StringHelpers.IsNullOrEmptyTrimmed(aProcessorCountFromConfig))
      {
        int aProcessorCount = DataHelpers.ConvertToInt(aProcessorCountFromConfig);
        if (aProcessorCount > 0)
        {
          _applicationEnabledProcessorCount = aProcessorCount;
          _applicationEnabledProcessorCountIsFromAppSettings = true;
        }
        // The log line is written whenever the setting is non-empty, including when it was
        // rejected.
        DebugLogI.WriteLine("ApplicationEnabledProcessorCount mit AppSetting \"ApplicationEnabledProcessorCount\" festgelegt auf {0}", _applicationEnabledProcessorCount);
      }
    }

    /// <summary>
    /// Returns -1 when the native call fails; the error is logged.
    /// </summary>
    public static int GetPhysicalProcessorCount()
    {
      int result = -1;

      try
      {
        NativeMethods.SystemInfoNative systeminfo = new NativeMethods.SystemInfoNative()
        ;
        NativeMethods.GetNativeSystemInfo(ref systeminfo);
        result = Convert.ToInt32(systeminfo.NumberOfProcessors);
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine("Fehler beim Ermitteln der physikalischen Prozessoranzahl:\r\n{0}", new ExceptionInfo(ex));
      }

      return result;
    }
    #endregion

    #region public Functions
    /// <summary>
    /// IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one.
    /// </summary>
    public static bool Is64BitRunning()
    {
      if (IntPtr.Size > 4)
      {
        return true;
      }
      return false;
    }

    public static bool Is32BitRunning()
    {
      if (IntPtr.Size <= 4)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// A 32-bit process reports X86 even on a 64-bit OS; only a 64-bit process asks the OS.
    /// </summary>
    public static ProcessorArchitecture GetRunningArchitecture()
    {
      if (Is32BitRunning())
      {
        return ProcessorArchitecture.X86;
      }
      else
      {
        return GetOSArchitecture();
      }
    }

    /// <summary>
    /// Ermittelt die Prozessorarchitektur des laufenden Betriebssystems.
    /// </summary>
    /// <remarks>
    /// Die ermittelte Architektur ist unabhängig davon, ob der aufrufende Prozess als 32-Bit- oder als 64-Bit-Prozess läuft.
    /// </remarks>
    public static ProcessorArchitecture GetOSArchitecture()
    { 
      NativeMethods.InternProcessorArchitecture x = GetNativeProcInfo();
      switch (x)
      {
        case NativeMethods.InternProcessorArchitecture.IA64:
          return ProcessorArchitecture.IA64;
        case NativeMethods.InternProcessorArchitecture.Intel:
          return ProcessorArchitecture.X86;
        case NativeMethods.InternProcessorArchitecture.AMD64:
          return ProcessorArchitecture.Amd64;
        default:
          break;
      }
      // Any native value other than IA64, Intel and AMD64 gives None.
      return ProcessorArchitecture.None;
    }

    /// <summary>
    /// Liefert ein zu yArchitecture passendes Kurzzeichen
    /// </summary>
    public static string GetArchitectureKurzZeichen(ProcessorArchitecture yArchitecture)
    {
      switch (yArchitecture)
      {
        case ProcessorArchitecture.Amd64:
          return HRIKurzZeichen_AMD64;
        case ProcessorArchitecture.IA64:
          return HRIKurzZeichen_IA64;
        case ProcessorArchitecture.X86:
          return HRIKurzZeichen_X86;
        case ProcessorArchitecture.MSIL:
          return HRIKurzZeichen_MSIL;
        default:
          return "?";
      }
    }

    /// <summary>
    /// Liefert ein zu yArchitecture passendes Kurzzeichen für den EXE-File-Namen
    /// </summary>
    public static string GetArchitectureEXEFileKurzZeichen(ProcessorArchitecture yArchitecture)
    {
      switch (yArchitecture)
      {
        case ProcessorArchitecture.Amd64:
          return EXEFileKurzZeichen_AMD64;
        case ProcessorArchitecture.IA64:
          return EXEFileKurzZeichen_IA64;
        case ProcessorArchitecture.X86:
          return EXEFileKurzZeichen_X86;
        case ProcessorArchitecture.MSIL:
          return EXEFileKurzZeichen_MSIL;
        default:
          return "?";
      }
    }
    
    /// <summary>
    /// Uses the architecture of the current process, as returned by GetRunningArchitecture.
    /// </summary>
    public static string GetSuitableExecutableAssemblyName(string yAssemblyName)
    {
      return GetSuitableExecutableAssemblyName(ArchitectureHelper.GetRunningArchitecture(), yAssemblyName);
    }

    /// <summary>
    /// Liefert den Namen der EXE, die bei der yArchitecture startbar ist.
    /// </summary>
    public static string GetSuitableExecutableAssemblyName(ProcessorArchitecture yArchitecture, string yAssemblyName)
    {
      // Only IA64 and Amd64 add a suffix. Example: "Tool" on Amd64 becomes "Tool64". X86, MSIL and
      // None return the name unchanged.
      string result = yAssemblyName;
      switch (yArchitecture)
      {
        case ProcessorArchitecture.IA64:
          result = result + EXEFileKurzZeichen_IA64;
          break;
        case ProcessorArchitecture.Amd64:
          result = result + EXEFileKurzZeichen_AMD64;
          break;
        default:
          break;
      }
      return result;
    }

    /// <summary>
    /// Unlike GetSuitableExecutableAssemblyName, this uses GetArchitectureEXEFileKurzZeichen, so
    /// MSIL adds "MSIL" and any unlisted architecture adds "?". Example: "bin\Tool.exe" with Amd64
    /// gives "bin\Tool64.exe".
    /// </summary>
    public static string GetSuitableExecutableFileName(ProcessorArchitecture yArchitecture, string yFilePath)
    {
      string fileDir = Path.GetDirectoryName(yFilePath);
      string fileName = Path.GetFileNameWithoutExtension(yFilePath) + GetArchitectureEXEFileKurzZeichen(yArchitecture);
      string fileExt = Path.GetExtension(yFilePath);
      string result = fileName + fileExt;
      if (!StringHelpers.IsNullOrEmpty(fileDir))
      {
        result = Path.Combine(fileDir, result);
      }
      return result;
    }

    /// <summary>
    /// An assembly marked None runs anywhere. Otherwise the platform's list decides: on Amd64 an
    /// X86 assembly is accepted, while on X86 an Amd64 one is not. MSIL passes only when the
    /// running value is itself MSIL, through the default branch of GetUnderstoodArchitectures.
    /// </summary>
    public static bool Understands(ProcessorArchitecture yRunningArchitecture, ProcessorArchitecture yAssemblyArchitecture)
    {
      if (yAssemblyArchitecture == ProcessorArchitecture.None)
      {
        return true;
      }
      else
      {
        return Array.IndexOf<ProcessorArchitecture>(GetUnderstoodArchitectures(yRunningArchitecture), yAssemblyArchitecture) >= 0;
      }
    }

    /// <summary>
    /// Liefert die Liste der von yRunningArchitecture unterstützen Architekturen.
    /// Also 64-Bit-Prozessoren verstehen nicht nur 64-Bit-Software, sondern auch 32-Bit-Software weil X86 auf AMD64 läuft.
    /// </summary>
    public static ProcessorArchitecture[] GetUnderstoodArchitectures(ProcessorArchitecture yRunningArchitecture)
    {
      switch (yRunningArchitecture)
      {
        case ProcessorArchitecture.X86:
          return new ProcessorArchitecture[] { ProcessorArchitecture.X86 };
        case ProcessorArchitecture.Amd64:
          return new ProcessorArchitecture[] { ProcessorArchitecture.X86, ProcessorArchitecture.Amd64 };
        case ProcessorArchitecture.IA64:
          return new ProcessorArchitecture[] { ProcessorArchitecture.X86, ProcessorArchitecture.IA64 };
        default:
          // Unlisted architectures, such as MSIL or None, understand only themselves.
          return new ProcessorArchitecture[] { yRunningArchitecture };
      }
    }

    public static string StripArchitectureEXEFileKurzZeichenFromFilePath(string yEXEFilePath)
    {
      string fileDir = Path.GetDirectoryName(yEXEFilePath);
      string fileName = Path.GetFileNameWithoutExtension(yEXEFilePath);
      string fileExt = Path.GetExtension(yEXEFilePath);

      foreach (string kz in new string[] { EXEFileKurzZeichen_AMD64, EXEFileKurzZeichen_IA64, EXEFileKurzZeichen_MSIL }) // EXEFileKurzZeichen_X86 darf keinesfalls in der Liste vorkommen, da fast jede Assembly ohne Kurzzeichen am Namensende endet!
      {
        // Suffixes are tried in array order and at most one is removed from the end of the name.
        // Example: "Tool64.exe" becomes "Tool.exe".
        if (fileName.EndsWith(kz))
        {
          int xPos = fileName.LastIndexOf(kz);
          fileName = fileName.Substring(0, xPos);
          break; //Nur ein Arch-Kurzzeichen darf Teil des Namens sein!
        }
      }

      string result = fileName + fileExt; //Nur Name ohne Kurzzeichen!
      if (StringHelpers.IsNullOrEmpty(fileDir))
      {
        return result;
      }
      else
      { 
        return Path.Combine(fileDir, result);
      }
    }

    public static bool ApplicationEnabledProcessorCountIsFromAppSettings
    {
      get
      {
        return _applicationEnabledProcessorCountIsFromAppSettings;
      }
      // Assigning true reloads from the app settings, which may still leave the flag false if the
      // setting is absent or invalid. Assigning false does nothing.
      set
      {
        if (value)
        {
          LoadApplicationEnabledProcessorCountFromAppSettings();
        }
      }
    }

    public static int ApplicationEnabledProcessorCount
    {
      get
      {
        return _applicationEnabledProcessorCount;
      }
    }

    public static void SetApplicationEnabledProcessorCount(int yProcessorCount)
    {
      // Values below 1 leave both the count and the flag unchanged, but the log line is still
      // written.
      if (yProcessorCount >= 1)
      {
        _applicationEnabledProcessorCount = yProcessorCount;
        _applicationEnabledProcessorCountIsFromAppSettings = false;
      }
      DebugLogI.WriteLine("ApplicationEnabledProcessorCount mit Set festgelegt auf {0}", _applicationEnabledProcessorCount);
    }

    /// <summary>
    /// Ruft yCommand mit yArgs auf und liefert Output, Error und ExitCode zurück.
    /// </summary>
    public static int CallCommandEmbedded(string yCommand, string[] yArgs,
      out string yOutput, out string yError,
      Action<StreamWriter> yFillStdIn = null, bool yThrowExceptions = false)
    {
      // -1 is returned when the process cannot be started or run and yThrowExceptions is false.
      int result = -1;
      yOutput = "";
      yError = "";
      try
      {
        var pr = new Process();
        ProcessStartInfo prs = pr.StartInfo;
        prs.UseShellExecute = false; //so kann das Programm sich redirigieren lassen: muss für RedirectStandardOutput auf false gesetzt sein
        prs.FileName = yCommand;

        string args = "";
        // The arguments are combined into one command-line string in the order given.
        foreach (string aFileName in yArgs)
        {
          args = args.PELMETRAAppend(aFileName, " ");
        }
        prs.Arguments = args;
        if (yFillStdIn != null)
        {
          // Standard input is redirected only when the caller supplies a writer action.
          prs.RedirectStandardInput = true;
        }
        prs.RedirectStandardOutput = true;
        prs.RedirectStandardError = true;
        pr.Start();
        if (yFillStdIn != null)
        {
          // The input stream is not closed here, so a command that reads its input to the end
          // depends on yFillStdIn closing the writer.
          yFillStdIn(pr.StandardInput);
        }
        // Stderr is read on a separate thread while stdout is read here, so neither pipe can fill up
        // and block both processes.
        string aError = "";
        var aErrorReader = new System.Threading.Thread(() => { aError = pr.StandardError.ReadToEnd(); });
        aErrorReader.Start();
        yOutput = pr.StandardOutput.ReadToEnd();
        aErrorReader.Join();
        yError = aError;
        pr.WaitForExit();
        result = pr.ExitCode;
      }
      catch (Exception ex)
      {
        if (yThrowExceptions)
        {
          // A bare throw rethrows with the original stack trace.
          throw;
        }
        else
        {
          DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
        }
      }
      return result;
    }

    /// <summary>
    /// Ermittelt die installierte Version des .NET Framework 4 aus der Registry.
    /// </summary>
    public static Version DetermineFrameworkVersionInstalledV4()
    {
      // Stays null when the key or its Version value is missing, the text is not a version, or
      // reading the registry throws.
      Version result = null;
      try
      {
        RegistryKey aKey = RegistryHelpers.OpenKeyPath(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full");
        if (aKey != null)
        {
          object value = aKey.GetValue("Version") ;
          Version aVersion = null;
          if (value != null)
          {
            if (Version.TryParse(value.ToString(), out aVersion))
            { 
              result = aVersion;
            }
          }
        }
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
      }
      return result;
    }
    #endregion
  }
}

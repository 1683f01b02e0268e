/*
 * Resolves a serialized assembly and type name to a Type while ignoring the assembly version
 * stored in the stream. BindToType first asks every binder in the static list filled by
 * RegisterAdditionalBinder, in the order they were added. If none of them answers, it tries a
 * chain of fallbacks in order: the named assembly file next to the executing assembly, then any
 * .dll or .exe there whose name is a prefix of the type name, then Type.GetType against an
 * assembly already loaded in the AppDomain. Errors are logged rather than thrown, so callers
 * receive null when no step succeeds.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections;


namespace CALNETEC.Common.Serialization
{

	/// <summary>
	/// Diese Klasse wird für die Serialisierung aufgerufen und dient dazu, einen Typ nur aufgrund seines Namens
	/// - ohne Berücksichtigung der verwendeten Version der Assembly
	/// zu ermitteln.
	/// </summary>
	public class VersionIndependentSerializationBinder : SerializationBinder 
	{

        /// <summary>
        /// Static, so registrations are shared by every binder instance; list order decides which
        /// registered binder is consulted first.
        /// </summary>
        private static ArrayList _alAdditionalBinders = new ArrayList();


        /// <summary>
        /// Null and binders already in the list (by Equals) are ignored, so each binder is asked at
        /// most once per lookup.
        /// </summary>
        public static void RegisterAdditionalBinder(ISerializationBinder yBinder)
        {
            if (yBinder!=null && !_alAdditionalBinders.Contains(yBinder))
            {
                _alAdditionalBinders.Add(yBinder);
            }
        }

        /// <summary>
        /// Does nothing for null or for a binder that was never registered.
        /// </summary>
        public static void RemoveAdditionalBinder(ISerializationBinder yBinder)
        {
            if (yBinder!=null && _alAdditionalBinders.Contains(yBinder))
            {
                _alAdditionalBinders.Remove(yBinder);
            }
        }




        /// <summary>
        /// Looks for "&lt;name&gt;.dll", then "&lt;name&gt;.exe", in the directory of the executing
        /// assembly and returns null when neither file exists; the type name is matched
        /// case-insensitively.
        /// </summary>
        private Type LoadTypeFromAssembly(string yAssemblyShortName, string yTypeName, bool yThrowOnError)
        {
            Type tRead = null;

            string sExeDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string sWithDll = Path.Combine(sExeDir, yAssemblyShortName + ".dll");

            if (!File.Exists(sWithDll))
            {
                string sWithExe = Path.Combine(sExeDir, yAssemblyShortName + ".exe");
                if (File.Exists(sWithExe))
                {
                    sWithDll = sWithExe;
                }
                else
                {
                    // Falls back to the .dll path, which was just shown not to exist, so the
                    // File.Exists check below fails and null is returned.
                    sWithDll = Path.Combine(sExeDir, yAssemblyShortName + ".dll");
                }
            }
            if (File.Exists(sWithDll))
            {
                Assembly tAss = Assembly.LoadFrom(sWithDll);
                tRead = tAss.GetType(yTypeName, yThrowOnError, true);
            }
            return tRead;
        }

        private string StripVersionFromAssemblyName(string yAssemblyName)
        {
            string sAssemblyWithoutVersion = yAssemblyName.Trim();
            int iIndex = yAssemblyName.IndexOf(",");
            if (iIndex >= 0)
            {
                sAssemblyWithoutVersion = yAssemblyName.Substring(0, iIndex);
            }
            return sAssemblyWithoutVersion;
        }

        /// <summary>
        /// Compares simple names case-insensitively and returns the first match; any exception is
        /// logged and yields null.
        /// </summary>
        private Assembly GetAlreadyLoadedAssembly(string yOnlyAssemblyName)
        {
            Assembly aRet = null;
            try
            {
                string sUpperAssemblyName = yOnlyAssemblyName.ToUpper();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.GetName().Name.ToUpper()==sUpperAssemblyName)
                    {
                        aRet = a;
                        break;
                    }
                }
            }
            catch(Exception e)
            {
                DebugLogE.WriteLine("GetAlreadyLoadedAssembly: Fehler:\r\n{0}",new CALNETEC.Common.Exceptions.ExceptionInfo(e));
            }
            return aRet;
        }

        /// <summary>
        /// Returns a Type abstract object from a assembly &amp; class names.
        /// </summary>
        /// <param name="yAssemblyName">The assembly name.</param>
        /// <param name="yTypeName">The class name.</param>
        /// <returns>A Type abstract object.</returns>
        public override Type BindToType(string yAssemblyName, string yTypeName) 
		{
            Type tRead = null;
            //
            // Wenn zusätzlich registrierte Binder aktiv sind, dann zuerst von diesen prüfen lassen
            //
            foreach (object oBinder in _alAdditionalBinders)
            {
                // The first registered binder returning non-null wins, and the built-in lookup is
                // skipped entirely.
                tRead = ((ISerializationBinder)oBinder).BindToType(yAssemblyName,yTypeName);
                if (tRead!=null) return tRead;
            }

            try 
			{
                string sDllDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string sAssemblyWithoutVersion = this.StripVersionFromAssemblyName(yAssemblyName);

                try
                {
                    // First attempt does not throw when the type is missing, so the directory scan
                    // below can still run.
                    tRead = LoadTypeFromAssembly(sAssemblyWithoutVersion, yTypeName, false);
                }
                catch (Exception e)
                {
                    DebugLogE.WriteLine("Fehler beim Laden des Typs {0} aus der Assembly {1}:\r\n{2}", yTypeName, sAssemblyWithoutVersion, new CALNETEC.Common.Exceptions.ExceptionInfo(e));
                }
                
                if (tRead==null)
                {
                    DebugLogP.WriteLine("Der Typ {0} wurde in der angegebenen Assembly {1} nicht gefunden. Versuche auf eigene Faust eine passende DLL zu finden.", yTypeName, yAssemblyName);
                    //
                    // vermutete Datei anhand des Typnamens ermitteln
                    //
                    String UpperTypeName = yTypeName.ToUpper();
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(sDllDirectory);
                    foreach (System.IO.FileInfo fil in di.GetFiles())
                    {
                        if (fil.Extension.ToUpper()==".DLL" || fil.Extension.ToUpper()==".EXE")
                        {
                            string sUpperFileNameWxoExt = Path.GetFileNameWithoutExtension(fil.FullName).ToUpper();
                            // Guesses the assembly from the type name, e.g. type
                            // "CALNETEC.Common.Settings.X" matches both "CALNETEC.Common.dll" and
                            // "CALNETEC.dll"; the first file in directory order that yields the
                            // type is used.
                            if (UpperTypeName.StartsWith(sUpperFileNameWxoExt))
                            {
                                try
                                {
                                    DebugLogI.WriteLine("Datei {0} könnte für Typ {1} passen, versuche Typ zu laden..",fil.FullName,yTypeName);
                                    tRead = LoadTypeFromAssembly(sUpperFileNameWxoExt, yTypeName, false);
                                    if (tRead!=null)
                                    {
                                        DebugLogI.WriteLine("Typ {0} aus Datei {1} geladen.",tRead.FullName,fil.FullName);
                                        break;
                                    }
                                }
                                catch(Exception e)
                                {
                                    DebugLogE.WriteLine("Fehler beim Laden des Typs {0} aus der Assembly-File {1}:\r\n{2}", yTypeName,fil.FullName,new CALNETEC.Common.Exceptions.ExceptionInfo(e));
                                }
                            }
                        }
                    }
                }

                if (tRead==null)
                {
                    // Retried with throwOnError true: if the file exists but lacks the type, the
                    // exception skips the last step and lands in the outer catch; a missing file
                    // still returns null.
                    tRead = LoadTypeFromAssembly(sAssemblyWithoutVersion, yTypeName, true);
                }

                if (tRead==null)
                {
                    string sOkAssembly = sAssemblyWithoutVersion;

                    // Using the full name of an already loaded assembly makes Type.GetType bind to
                    // whatever version is in memory; for "System." assemblies the original
                    // versioned name is kept instead.
                    Assembly aLoaded = this.GetAlreadyLoadedAssembly(sAssemblyWithoutVersion);
                    if (aLoaded!=null) 
                    {
                        sOkAssembly = aLoaded.FullName;
                    }
                    else if (sAssemblyWithoutVersion.ToUpper().StartsWith("SYSTEM."))
                    {
                        sOkAssembly = yAssemblyName;
                    }

                    tRead = Type.GetType(yTypeName+", "+sOkAssembly,true,true);
                    if (tRead==null)
                    {
                        DebugLogW.WriteLine("Der Typ {0} konnte aus Assembly {1} nicht geladen werden, diesmal ENDGÜLTIG -> Weist auf einen Fehler hin...", yTypeName, sAssemblyWithoutVersion);
                    }
                }
            }
			catch(Exception ex)
			{
				// Every exception from the fallback chain ends here; the method then returns
				// whatever tRead holds, normally null.
				DebugLogE.WriteLine(this.GetType().FullName+": Fehler: "+new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
            return tRead;
		}
		
	}
}

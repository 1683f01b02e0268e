/*
 * Prints the dependency assemblies and the defined updates that a PoolAssemblyInfoManager reports.
 * The manager is created in a separate application domain and unwrapped, and its constructor is
 * given a reference folder. It is asked for the assemblies needed by two named assemblies and for
 * the updates defined in one assembly. Each update is printed with its dependencies, and the
 * program then waits for Enter.
 */
using System;
using System.Reflection;
using CALNETEC.Update.Pool;
using CALNETEC.Update.Pool.Data;

namespace CALNETEC.Update.Test
{
    public class TestForAssemblyInfoManager
    {
        public static void Main()
        {
            AppDomain manAppDom = AppDomain.CreateDomain("EigeneManagerDomain");
            // The arguments map to CreateInstanceAndUnwrap as follows: true ignores case when the
            // type name is looked up, the one-element array holds the constructor arguments, and
            // the empty array means no activation attributes.
            PoolAssemblyInfoManager man = (PoolAssemblyInfoManager)manAppDom.CreateInstanceAndUnwrap
                  ("CALNETEC.Update", typeof(PoolAssemblyInfoManager).FullName, true,
                  BindingFlags.CreateInstance, null, new object[] { "Y:\\referenz" }, null, new object[] { });

            string[] neededAssemblies = new string[2] {"CALNETEC.CoreAdmin", "CALNETEC.Environment"};
            PoolAssemblyInfoCollection col = man.GetNeededAssembliesForAssembly(neededAssemblies);

            Console.WriteLine("Anzahl der Deps:" + col.Count);

            foreach (PoolAssemblyInfo info in col)
            {
                Console.WriteLine("{0}:{1}", info.AssemblyShortName, info.FullPath);
            }

            Data.UpdateInfoCollection colUpdateData = man.GetDefinedUpdatesInAssembly("testupdate");

            foreach (Data.UpdateInfo ui in colUpdateData)
            {
                Console.WriteLine("UpdateInfo {0}:",ui.Name);
                Console.WriteLine("\tAssemblyName: {0}",ui.AssemblyName);
                Console.WriteLine("\tClassName: {0}",ui.ClassName);
                Console.WriteLine("\tFolgeNr: {0}",ui.FolgeNr);
                Console.WriteLine("\tModulId: {0}",ui.ModulId);
                Console.WriteLine("\tAbhängigkeiten:");
                foreach (Data.UpdateDependencyInfo di in ui.Dependencies)
                {
                    Console.WriteLine("\t\t{0} {1}",di.NeededUpdateId,di.NeededUpdateName);
                }
            }

            Console.ReadLine();
        }
    }
}

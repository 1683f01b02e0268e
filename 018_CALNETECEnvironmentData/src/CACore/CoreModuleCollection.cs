/*
 * Keeps the core modules in a marshal-by-reference list that can be searched by module name and
 * stopped as a whole.
 */
namespace CALNETEC.Environment.Data.CACore
{
    #region CoreModuleCollection

    public class CoreModuleCollection: CALNETEC.Common.CollectionBaseMarshalByRef
    {
        public CoreModuleCollection()
        {
        }

        public void Add(CoreModuleBase yCoreModule)
        {
            this.List.Add(yCoreModule);
        }

        /// <summary>
        /// Compares upper-cased names, so the lookup ignores case; if two modules share a name the
        /// first one wins, and null is returned when none matches.
        /// </summary>
        public CoreModuleBase this[string yModuleName]
        {
            get
            {
                CoreModuleBase cmo = null;
                foreach (CoreModuleBase o in this.List)
                {
                    if (o.ModuleName.ToUpper() == yModuleName.ToUpper())
                    {
                        cmo = o;
                        break;
                    }
                }
                return cmo;
            }
        }

        /// <summary>
        /// Each DoStop failure is logged with the module name, so one failing module does not keep
        /// the others from stopping.
        /// </summary>
        public void OnStop()
        {
            foreach (CoreModuleBase cm in this.List)
            {
                try
                {
                    cm.DoStop();
                }
                catch (System.Exception ex)
                {
                    Common.DebugLog.WriteLine("CoreModuleBase: Fehler beim Stop in Modul {0}:\r\n{1}", cm.ModuleName, new Common.Exceptions.ExceptionInfo(ex));
                }
            }
        }
    }

    #endregion CoreModuleCollection
}

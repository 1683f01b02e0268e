using System;
using System.ComponentModel;

using CALNETEC.Environment.Data.Admin.Scheduling20;

namespace CALNETEC.Environment.Data.CACore
{
    /// <summary>
    /// Parameter der CoreModuleActionScheduleAction: Core, CoreModul und Methode, die dort ausgeführt wird,
    /// sowie Mandant und Benutzer der Session, in der das geschieht.
    /// Alle Werte liegen als Parameter der ActionArgs und werden mit ihnen gespeichert.
    /// </summary>
    [Serializable()]
    [Category("Core-Modul Aktion"), Description("Diese Aktion führt eine Methode in einem Core-Modul aus.")]
    public class CoreModuleActionArgs : ScheduleActionArgs
    {
        public CoreModuleActionArgs()
        {
            Type thisType = typeof(CoreModuleActionScheduleAction);
            this.ActionDefintion.AssemblyName = thisType.Assembly.GetName().Name;
            this.ActionDefintion.FullClassName = thisType.FullName;
            this.ActionDefintion.ThreadCulture = "de-AT";
            this.ActionDefintion.ThreadPriority = System.Threading.ThreadPriority.Normal;
        }

        /// <summary>
        /// Der Name des Cores, in dem das Modul läuft.
        /// </summary>
        public string CoreName
        {
            get { return this["CoreName", ""]; }
            set { this["CoreName"] = value; }
        }

        /// <summary>
        /// Der Name des CoreModuls.
        /// </summary>
        public string CoreModuleName
        {
            get { return this["CoreModuleName", ""]; }
            set { this["CoreModuleName"] = value; }
        }

        /// <summary>
        /// Die im CoreModul auszuführende Methode.
        /// </summary>
        public string MethodName
        {
            get { return this["MethodName", ""]; }
            set { this["MethodName"] = value; }
        }

        /// <summary>
        /// Der Mandant, für den der Core gestartet und die Session geöffnet wird.
        /// </summary>
        public Guid MandantID
        {
            get { return GetGuid("MandantID"); }
            set { this["MandantID"] = value.ToString("D"); }
        }

        /// <summary>
        /// Der Benutzer der Session; Guid.Empty steht für den Administrator.
        /// </summary>
        public Guid UserID
        {
            get { return GetGuid("UserID"); }
            set { this["UserID"] = value.ToString("D"); }
        }

        public string UserName
        {
            get { return this["UserName", ""]; }
            set { this["UserName"] = value; }
        }

        /// <summary>
        /// true, wenn vor dem Start des Cores Datenbankstruktur und Fixdaten geprüft werden sollen.
        /// </summary>
        public bool EnsureCheckedInstallation
        {
            get { return this.GetBoolean("EnsureCheckedInstallation", false); }
            set { this["EnsureCheckedInstallation"] = value.ToString(); }
        }

        /// <summary>
        /// true, wenn MethodName nur aus PossibleMethodNames gewählt werden darf.
        /// </summary>
        public virtual bool LimitToPossibleMethodNames
        {
            get { return false; }
        }

        /// <summary>
        /// Die wählbaren Methodennamen, falls LimitToPossibleMethodNames gilt.
        /// </summary>
        public virtual string[] PossibleMethodNames
        {
            get { return new string[0]; }
        }

        public override bool UseTypeSafeControl
        {
            get { return true; }
        }

        public override string TypeSafeControlAssemblyName
        {
            get { return "CALNETEC.AdminClient.Client"; }
        }

        public override string TypeSafeControlFullClassName
        {
            get { return "CALNETEC.AdminClient.Client.ScheduleActionArgsControls.CtlEditCoreModuleScheduleActionArgs"; }
        }

        private Guid GetGuid(string yName)
        {
            string sVal = this[yName, ""];
            if (sVal != "")
            {
                try
                {
                    return new Guid(sVal);
                }
                catch { }
            }
            return Guid.Empty;
        }
    }
}

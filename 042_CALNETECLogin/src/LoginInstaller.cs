/*
 * Hooks into setup as a RunInstaller installer. Install reads the INSTALLATIONTYPE setup
 * parameter, stores it as a number for InstallType, and shows a FormLoginInstaller that is given
 * this installer. Any dialog result other than OK throws, which aborts the installation; Commit,
 * Rollback and Uninstall only defer to the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Login
{
    [RunInstaller(true)]
    public class LoginInstaller : Installer
    {
        private int _installType = 1;

        public LoginInstaller()
        {
        }

        public override void Install(IDictionary stateSaver)
        {
            FormLoginInstaller ind = null;
            string installationType = "2";
            ind = new FormLoginInstaller();
            try
            {
                installationType = Context.Parameters["INSTALLATIONTYPE"];
                if ((installationType == null) || (installationType == string.Empty))
                {
                    installationType = "2";
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Fehler beim Ermitteln des Parameters INSTALLATIONTYPE:\r\n" +
                    new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
            // A missing, empty or unreadable parameter leaves "2" here; a non-numeric value makes
            // int.Parse throw out of Install.
            _installType = int.Parse(installationType);
            // Hands the form this instance, with InstallType already parsed, before it is shown.
            ind.LoginInstaller = this;
            if (ind.ShowDialog() != DialogResult.OK) throw new System.SystemException("Die Installation wurde durch den Benutzer abgebrochen.");
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
        }

        public int InstallType
        {
            get { return _installType; }
        }
    }
}

/*
 * Carries the workstation description and a culture name as a serializable pair for the stage
 * before login. The culture can be captured from the current thread or given by the caller, and it
 * can be replaced later through the setter.
 */
using System;
using System.Globalization;

using CALNETEC.Common.Infos;

namespace CALNETEC.CAClient.Remoting.Login
{
    [Serializable]
    public class ClientBeforeLoginContext
    {
        private WorkstationInfo _wsInfo;
        private string _cultureLanguage = string.Empty;

        /// <summary>
        /// Reads the culture when the object is built, so a later culture change on the thread is
        /// not reflected, for example "de-DE".
        /// </summary>
        public ClientBeforeLoginContext(WorkstationInfo yWSInfo)
        {
            _wsInfo = yWSInfo;
            _cultureLanguage = CultureInfo.CurrentCulture.Name;
        }
        /// <summary>
        /// Stores the given culture string as is, with no check, so null or an empty string is
        /// kept.
        /// </summary>
        public ClientBeforeLoginContext(WorkstationInfo yWSInfo, string yCultureLanguage)
        {
            _wsInfo = yWSInfo;
            _cultureLanguage = yCultureLanguage;
        }

        public WorkstationInfo WorkstationInfo
        {
            get
            {
                return _wsInfo;
            }
        }

        public string CultureLanguage
        {
            get
            {
                return _cultureLanguage;
            }
            set
            {
                _cultureLanguage = value;
            }
        }
    }
}

/*
 * Static hooks through which CoreAdmin code asks attached handlers for the service name, machine
 * name, version text and the list of services. Callers read the properties or call
 * RequestForServiceInfos, and the answers come from whatever handlers are subscribed to the
 * matching static events.
 */
using System.Diagnostics;

using CALNETEC.Common;

namespace CALNETEC.CoreAdmin.ServiceInfo
{

    public class ServiceInfoRemoteServiceReactions
    {
        #region Logging
        public static EventLog myEventLog = null;
        public static bool DebugMode = false;
        #endregion

        //-1.0---------------------------------------------------
        //-----------------------------------------PUBLIC EVENTS
        //--------------------------

        public static event RequestForString RequestForCoreAdminServiceName;
        public static event RequestForString RequestForCoreAdminMachineName;
        public static event RequestForString RequestForCoreAdminVersionInfo;

        /// <summary>
        /// These properties invoke their event directly, so a handler must be subscribed first.
        /// With none attached the read throws NullReferenceException.
        /// </summary>
        public static string CoreAdminServiceName
        {
            get
            {
                return RequestForCoreAdminServiceName();
            }
        }

        public static string CoreAdminMachineName
        {
            get
            {
                return RequestForCoreAdminMachineName();
            }
        }

        public static string CoreAdminVersionInfo
        {
            get
            {
                return RequestForCoreAdminVersionInfo();
            }
        }


        public static event RequestForErgebnisDelegate RequestForServiceInfosEvent;
        public static Ergebnis RequestForServiceInfos()
        {
            // Unlike the properties, this checks for a handler. Without one it returns an Error
            // result whose message list holds a source tag, a prefix and the failure text, in that
            // order.
            if (RequestForServiceInfosEvent != null) { return RequestForServiceInfosEvent(); }
            Ergebnis tempErg = new Ergebnis(ErfolgStatusTyp.Error);
            tempErg.ELMeldungen.Add("COREADMIN");
            tempErg.ELMeldungen.Add("Serverseitiger CoreAdmin: ");
            tempErg.ELMeldungen.Add("Es konnte die Liste der Services nicht ermittelt werden.");
            return tempErg;
        }
        //--------------------------
        //-----------------------------------------PUBLIC EVENTS
        //-1.0---------------------------------------------------
    }
}

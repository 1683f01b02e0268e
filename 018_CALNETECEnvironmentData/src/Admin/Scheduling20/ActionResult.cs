#region Using Directives
using System;
using System.Security.Principal;

using CALNETEC.Common;
using CALNETEC.Subscriptions;
using CALNETEC.Update;
#endregion // Using Directives

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	#region Structures and Base Classes
    /// <summary>
    /// Result of a scheduling action
    /// </summary>
    [Serializable()]
    public class ActionResult
    {
        /// <summary>
        /// Defaults to failure with an empty message, so a result that is never filled in reports
        /// not successful.
        /// </summary>
        private bool _success = false;
        /// <summary>
        /// True if scheduling action was successfull
        /// </summary>
        public bool Success
        {
            get { return _success; }
            set { _success = value; }
        }

        private string _message = "";
        /// <summary>
        /// Message of result
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
	#endregion // Structures and Base Classes
}

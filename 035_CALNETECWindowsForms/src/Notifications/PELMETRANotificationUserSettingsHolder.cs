/*
 * Plugs the notification settings into the PELMETRASettingsHolderObject base. The constructor
 * passes the display name, scope and key path through unchanged, and Settings is the typed
 * accessor callers use instead of the base object.
 */
#region Using Directives

using System;
using CALNETEC.Common;
using CALNETEC.Common.Security;
using CALNETEC.Windows.Forms.Settings;

#pragma warning disable 1591

#endregion

namespace CALNETEC.Windows.Forms.Notifications
{

    /// <summary>
    /// Settings holder created with a fresh default settings object; Settings returns that object
    /// typed as PELMETRANotificationUserSettings.
    /// </summary>
    [Serializable]
    public class PELMETRANotificationUserSettingsHolder : PELMETRASettingsHolderObject
    {
        #region Constructor

        /// <summary>
        /// A new holder starts from the field-initializer defaults, such as AutoHide on with a
        /// 5-second interval.
        /// </summary>
        public PELMETRANotificationUserSettingsHolder(string yDisplayNameHRI, PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath) : base(yDisplayNameHRI, yScopeTyp, yObjectKeyPath, new PELMETRANotificationUserSettings()) { }

        #endregion Constructor

        #region Properties

        public PELMETRANotificationUserSettings Settings { get { return GetSettingsAs<PELMETRANotificationUserSettings>(); } }

        #endregion Properties
    }

}

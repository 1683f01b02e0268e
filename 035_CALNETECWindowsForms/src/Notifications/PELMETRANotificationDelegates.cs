/*
 * Declares the enums and delegates that describe a notification: the actions it offers, where and
 * when it is shown, its priority, its sound and the viewer that shows it. It also declares the
 * handler delegates for message events.
 */
using CALNETEC.Common;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Notifications {
    [Serializable]
    [Flags]
    public enum PELMETRANotificationActionType {
        None = 0,
        Confirm = 0x01,
        Open = 0x02,
        StartOperation = 0x04
    }// PELMETRANotificationActionType

    public delegate void PELMETRANotificationMessageEventHandler( object sender, PELMETRANotificationMessageEventArgs e );

    public delegate void PELMETRANotificationMessageHandleEventHandler( object sender, PELMETRANotificationMessageHandleEventArgs e );

    [Serializable]
    public enum PELMETRANotificationPosition {
        ApplicationScreen,
        ApplicationMainForm
    }// PELMETRANotificationPosition

    [Serializable]
    public enum PELMETRANotificationPriority {
        Standard,
        High
    }// PELMETRANotificationPriority

    [Serializable]
    public enum PELMETRANotificationShowWhenType {
        InAnyCase,
        IfAnyQueued,
        IfAnyNotConfirmed,
        IfAnyQueuedOrNotConfirmed
    }// PELMETRANotificationShowWhenType

    [Serializable]
    public enum PELMETRANotificationSoundType {
        /// <summary>
        /// NoSound is -1 rather than 0, so an unset value of this type is Standard, not NoSound.
        /// </summary>
        NoSound = -1,
        Standard = 0,
        Alarm01 = 1,
        Alarm02 = 2,
        Alarm03 = 3,
        Alarm04 = 4,
        Alarm05 = 5,
        Alarm06 = 6
    }// PELMETRANotificationSoundType

    [Serializable]
    public enum PELMETRANotificationViewerType {
        None,
        Popup,
        SideBar,
        WindowExtended
    }// PELMETRANotificationViewerType
}

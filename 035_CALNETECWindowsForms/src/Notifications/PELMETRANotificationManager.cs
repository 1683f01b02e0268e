/*
 * Collects notification messages into a queue, moves them into a display pool when
 * FillFromNotificationQueue is called, and keeps a host form's notification icon in step with
 * both. Queued messages are accepted only when the nested registration agent reports their type as
 * subscribed, and the agent reads the user settings from a settings store on first access. Viewer
 * operations go through a single in-progress request that is marshaled onto the host form's thread
 * and creates either a window or a popup from the settings. Confirming removes messages from the
 * pool, and most changes start a one-shot 250 ms timer that recounts queue plus pool and then
 * shows or hides the host icon. Subscribers can step into handling through the two events stored
 * in an EventHandlerList.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Media;
using System.Timers;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Notifications;
using Timer = System.Timers.Timer;

#endregion

namespace CALNETEC.Windows.Forms.Notifications
{
    /// <summary>
    /// Owns the queue, the display pool and the agent through lazily created properties.
    /// CleanUpAndClose drops all three, and the next property access builds fresh, empty instances.
    /// </summary>
    public class PELMETRANotificationManager : IDisposable
    {
        /// <summary>
        /// Set only by ConnectToHostForm and cleared by CleanUpAndClose. When the host is a Form,
        /// it is also the thread target for viewer operations.
        /// </summary>
        private IE2KNotificationHostForm _hostForm;
        /// <summary>
        /// Current viewer. EnsureNotificationViewer closes and replaces it when its concrete class
        /// no longer matches the ViewerType setting.
        /// </summary>
        private IE2KNotificationViewer _notificationViewer;
        /// <summary>
        /// Records which kind of viewer EnsureNotificationViewer created last.
        /// </summary>
        private PELMETRANotificationViewerType _notificationViewerType;

        /// <summary>
        /// The key objects identify each event in the EventHandlerList by reference, so each event
        /// needs its own instance.
        /// </summary>
        private object _eventKeyPELMETRAHandleNotificationMessage = new();

        private object _eventKeyPELMETRANotificationMessageAdded = new();
        private EventHandlerList _events = new();
        /// <summary>
        /// Holds the single pending viewer operation. Its InProgress flag makes a second show
        /// request drop instead of stacking.
        /// </summary>
        private NotificationViewerStartArgs _viewerArgs = new();
        /// <summary>
        /// Created on first read of HostFormRefreshTimer; Dispose detaches its handler and releases
        /// it.
        /// </summary>
        private Timer _hostFormRefreshTimer;
        /// <summary>
        /// Set by CleanUpAndClose and not cleared again in this class, so after any cleanup
        /// ShowDialogNotificationConfig returns without opening the dialog.
        /// </summary>
        private bool _inCleanup;

        private PELMETRANotificationRegistrationAgent _agent;
        private PELMETRANotificationMessageDisplayPool _displayPool;
        private PELMETRANotificationMessageQueue _messageQueue;
        private Timer _viewerFormDisplayTimer;

        /// <summary>
        ///     Ereignis wird ausgelöst, nachdem eine Nachricht in die Warteschlange gestellt wurde.
        ///     Hiermit kann man steuern, ob das Notification Icon aktualisiert wird
        /// </summary>
        public event PELMETRANotificationMessageEventHandler PELMETRANotificationMessageAdded
        {
            // AddHandler combines delegates under the key, so every subscriber runs when the event
            // is raised.
            add => Events.AddHandler(_eventKeyPELMETRANotificationMessageAdded, value);
            remove => Events.RemoveHandler(_eventKeyPELMETRANotificationMessageAdded, value);
        }

        /// <summary>
        ///     Ereignis wird ausgelöst, bevor eine Nachricht quittiert wird.
        ///     Hiermit kann man steuern, ob die Nachricht quittiert oder die Verarbeitung übersprungen wird
        /// </summary>
        public event PELMETRANotificationMessageHandleEventHandler PELMETRAHandleNotificationMessage
        {
            add => Events.AddHandler(_eventKeyPELMETRAHandleNotificationMessage, value);
            remove => Events.RemoveHandler(_eventKeyPELMETRAHandleNotificationMessage, value);
        }

        /// <summary>
        ///     Prüft ob das Ereignis PELMETRANotificationMessageAdded gehookt ist
        /// </summary>
        protected bool IsHookedPELMETRANotificationMessageAdded()
        {
            return Events[_eventKeyPELMETRANotificationMessageAdded] != null;
        }

        /// <summary>
        ///     Raised das Ereignis PELMETRANotificationMessageAdded
        /// </summary>
        private void RaisePELMETRANotificationMessageAdded(object ySender, PELMETRANotificationMessageEventArgs yArgs)
        {
            // The stored entry is the combined delegate; the type test skips raising when nothing
            // is registered under the key.
            if (Events[_eventKeyPELMETRANotificationMessageAdded] is PELMETRANotificationMessageEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        /// <summary>
        ///     Prüft ob das Ereignis PELMETRAHandleNotificationMessage gehookt ist
        /// </summary>
        protected bool IsHookedPELMETRAHandleNotificationMessage()
        {
            return Events[_eventKeyPELMETRAHandleNotificationMessage] != null;
        }

        /// <summary>
        ///     Raised das Ereignis PELMETRAHandleNotificationMessage
        /// </summary>
        private void RaisePELMETRAHandleNotificationMessage(object ySender, PELMETRANotificationMessageHandleEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAHandleNotificationMessage] is PELMETRANotificationMessageHandleEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Public, so callers can also reach the handler list directly; Dispose sets the field to
        /// null.
        /// </summary>
        public EventHandlerList Events => _events;

        /// <summary>
        /// Goes through the agent, which loads the settings store on first access.
        /// </summary>
        public PELMETRANotificationUserSettings UserSettings => Agent.UserSettingsHolder?.Settings;

        /// <summary>
        /// The pool gets this manager so it can reach the queue and start the icon refresh timer.
        /// </summary>
        public PELMETRANotificationMessageDisplayPool DisplayPool => _displayPool ??= new PELMETRANotificationMessageDisplayPool(this);

        public PELMETRANotificationMessageQueue MessageQueue => _messageQueue ??= new PELMETRANotificationMessageQueue(this);

        /// <summary>
        /// After CleanUpAndClose a new agent starts with no registrations, and an empty registry
        /// treats every message type as subscribed.
        /// </summary>
        public PELMETRANotificationRegistrationAgent Agent => _agent ??= new PELMETRANotificationRegistrationAgent();

        /// <summary>
        /// Returns the queue's total count after adding, not the number accepted; unsubscribed
        /// messages are skipped without notice.
        /// </summary>
        public int PELMETRAQueueNotification(params PELMETRANotificationMessage[] yMessages)
        {
            return MessageQueue.AddMessages(yMessages);
        }

        public void PELMETRAQueueNotificationAndShowViewer(params PELMETRANotificationMessage[] yMessages)
        {
            // Queues first so the viewer shown next can find the new messages; the show itself
            // ignores the queue state and runs in any case.
            MessageQueue.AddMessages(yMessages);
            PELMETRAShowNotificationViewerNow(nameof(PELMETRAQueueNotificationAndShowViewer));
        }

        public void PELMETRAShowNotificationViewerIfAnyQueuedOrNotConfirmed(string yReason)
        {
            PELMETRAShowNotificationViewer(PELMETRANotificationShowWhenType.IfAnyQueuedOrNotConfirmed, yReason);
        }

        public void PELMETRAShowNotificationViewerIfAnyQueued(string yReason)
        {
            PELMETRAShowNotificationViewer(PELMETRANotificationShowWhenType.IfAnyQueued, yReason);
        }

        public void PELMETRAShowNotificationViewerNow(string yReason)
        {
            PELMETRAShowNotificationViewer(PELMETRANotificationShowWhenType.InAnyCase, yReason);
        }

        /// <summary>
        /// Checks the condition against the raw queue count and the display pool count. Example:
        /// with queue 0 and pool 3, IfAnyQueued returns here, while IfAnyQueuedOrNotConfirmed and
        /// IfAnyNotConfirmed go on to the show. Any value not tested below falls through to the
        /// show.
        /// </summary>
        internal void PELMETRAShowNotificationViewer(PELMETRANotificationShowWhenType yShowIf, string yReason = "")
        {
            if (yShowIf != PELMETRANotificationShowWhenType.InAnyCase)
            {
                bool tMessagesActiveAndToFill = MessageQueue.Count > 0;
                bool tMessagesActiveAndVisible = DisplayPool.Count > 0;
                if (yShowIf == PELMETRANotificationShowWhenType.IfAnyQueuedOrNotConfirmed
                    && !tMessagesActiveAndToFill
                    && !tMessagesActiveAndVisible)
                {
                    return;
                }

                if (yShowIf == PELMETRANotificationShowWhenType.IfAnyQueued
                    && !tMessagesActiveAndToFill)
                {
                    return;
                }

                if (yShowIf == PELMETRANotificationShowWhenType.IfAnyNotConfirmed
                    && !tMessagesActiveAndVisible)
                {
                    return;
                }
            }

            // A request that arrives while another is pending is logged and dropped, not queued,
            // so its reason never reaches the viewer.
            if (_viewerArgs.InProgress)
            {
                E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications", $"InProgress: Skip: {yReason}");
                return;
            }

            // Start marks the request in progress; EnsureAndShowNotificationViewer clears it with
            // Stop after the viewer call.
            _viewerArgs.Start("DoShow", yReason);
            // With no delay the viewer is handled right away, marshaled by
            // EnsureAndShowNotificationViewer when needed; a positive DelayMS defers it through
            // the one-shot timer.
            if (_viewerArgs.DelayMS <= 0)
            {
                EnsureAndShowNotificationViewer();
            }
            else
            {
                StartTimerEnsureAndShowNotificationViewer();
            }
        }

        public PELMETRANotificationViewerType NotificationViewerType => _notificationViewerType;

        /// <summary>
        /// Drops the reference without closing the viewer, so the next EnsureNotificationViewer
        /// creates a new one.
        /// </summary>
        internal void ClearNotificationViewer()
        {
            if (_notificationViewer != null)
            {
                _notificationViewer = null;
            }
        }

        /// <summary>
        ///     Liefert die NotificationViewer abhängig von der Konfiguration (Window/Popup) oder null wenn keine vorhanden ist
        /// </summary>
        internal IE2KNotificationViewer GetNotificationViewer => _notificationViewer;

        private void StartTimerEnsureAndShowNotificationViewer()
        {
            ViewerFormDisplayTimer.Start();
        }

        /// <summary>
        /// The timer is created once; each read copies the current DelayMS into Interval, so the
        /// delay in effect at Start applies. It is read only when DelayMS is positive, which
        /// Interval requires.
        /// </summary>
        private Timer ViewerFormDisplayTimer
        {
            get
            {
                if (_viewerFormDisplayTimer == null)
                {
                    _viewerFormDisplayTimer = new Timer();
                    _viewerFormDisplayTimer.AutoReset = false;
                    _viewerFormDisplayTimer.Elapsed += _viewerFormDisplayTimer_Elapsed;
                }

                _viewerFormDisplayTimer.Interval = _viewerArgs.DelayMS;
                return _viewerFormDisplayTimer;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread because the timer has no synchronizing object;
        /// EnsureAndShowNotificationViewer then marshals to the host form.
        /// </summary>
        private void _viewerFormDisplayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            EnsureAndShowNotificationViewer();
        }

        private void EnsureAndShowNotificationViewer()
        {
            // Only a host that is a Form can marshal; otherwise the viewer is created and called
            // on the current thread.
            if (_hostForm is Form tHostForm)
            {
                if (tHostForm.InvokeRequired)
                {
                    E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications",
                        $"Invoke.{nameof(EnsureAndShowNotificationViewer)}: {_viewerArgs.Reason}");
                    // Invoke blocks until the UI thread has run this same method, which takes the
                    // direct path and calls Stop itself; returning here keeps the operation from
                    // running twice.
                    tHostForm.Invoke(new MethodInvoker(EnsureAndShowNotificationViewer));
                    return;
                }
            }

            EnsureNotificationViewer();

            if (_notificationViewer != null)
            {
                // Operation is matched by string; an unknown value calls nothing on the viewer but
                // still reaches Stop.
                if (_viewerArgs.Operation == "DoShow")
                {
                    _notificationViewer.DoShow(_viewerArgs.Reason);
                }
                else if (_viewerArgs.Operation == "DoHide")
                {
                    _notificationViewer.DoHide();
                }
                else if (_viewerArgs.Operation == "Cleanup")
                {
                    _notificationViewer.CleanUpAndClose();
                }
            }

            // Clears InProgress so the next show request is accepted.
            _viewerArgs.Stop();
        }

        /// <summary>
        /// Drops a viewer whose class doesn't match UserSettings.ViewerType, then, if none is left,
        /// builds one chosen by UseExtendedForm.
        /// </summary>
        private void EnsureNotificationViewer()
        {
            // Wenn die Einstellung geändert wird kann vom Popup zum ViewerTray gewechselt werden
            if (_notificationViewer != null)
            {
                // UserSettings is read through the agent, so the settings store is loaded here on
                // first use.
                if (UserSettings.ViewerType == PELMETRANotificationViewerType.WindowExtended)
                {
                    if (_notificationViewer is PELMETRAFormNotificationWindow == false)
                    {
                        // The old viewer is closed before the reference is cleared so its form
                        // doesn't stay open.
                        _notificationViewer.CleanUpAndClose();
                        _notificationViewer = null;
                    }
                }
                else if (UserSettings.ViewerType == PELMETRANotificationViewerType.Popup)
                {
                    if (_notificationViewer is PELMETRAFormNotificationPopup == false)
                    {
                        _notificationViewer.CleanUpAndClose();
                        _notificationViewer = null;
                    }
                }
            }

            if (_notificationViewer == null) // No Notification was created
            {
                if (UserSettings.UseExtendedForm)
                {
                    _notificationViewerType = PELMETRANotificationViewerType.WindowExtended;
                    // The window is created through FormBase and shown at once; the same object
                    // serves as the viewer.
                    PELMETRAFormNotificationWindow tForm = FormBase.CreateFormForRunAsNewApplication<PELMETRAFormNotificationWindow>();
                    _notificationViewer = tForm;
                    tForm.Show();
                    // Waits 100 ms once when Show hasn't produced a handle yet; the handle isn't
                    // checked again afterwards.
                    if (tForm.IsHandleCreated == false)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
                else
                {
                    _notificationViewerType = PELMETRANotificationViewerType.Popup;
                    // The popup is created and hidden; showing it is left to the viewer operation
                    // that follows in EnsureAndShowNotificationViewer.
                    PELMETRAFormNotificationPopup tForm = new();
                    _notificationViewer = tForm;
                    tForm.Hide();
                }
            }
        }

        /// <summary>
        /// Manual confirmations always remove; automatic ones remove only when the message allows
        /// it. The result is true whenever that condition passes, whether or not the pool still
        /// held the ID. Example: auto-confirm with AllowAutoConfirm false leaves the message in
        /// place and returns false.
        /// </summary>
        internal bool PELMETRAConfirmNotificationMessage(PELMETRANotificationMessage yMessage, bool yIsAutoConfirm, bool yStartRefresh)
        {
            bool tConfirmed = false;
            if (!yIsAutoConfirm || yMessage.AllowAutoConfirm)
            {
                E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications",
                    $"{nameof(PELMETRAConfirmNotificationMessage)}(AutoConfirm:{yIsAutoConfirm},StartRefresh:{yStartRefresh})");
                DisplayPool.RemoveMessage(yMessage.ID);
                tConfirmed = true;
            }

            // The icon refresh starts only after an actual confirmation, and only when the caller
            // asks for it.
            if (tConfirmed && yStartRefresh)
            {
                PELMETRAStartTimerHostFormRefreshNotificationIcon();
            }

            return tConfirmed;
        }

        /// <summary>
        /// Confirms each message without its own refresh, then starts the timer at most once.
        /// Returns the IDs that passed the confirm condition, in input order.
        /// </summary>
        internal Guid[] PELMETRAConfirmNotificationMessages(IEnumerable<PELMETRANotificationMessage> yMessages, bool yIsAutoConfirm, bool yStartRefresh)
        {
            List<Guid> tResult = new();
            E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications",
                $"{nameof(PELMETRAConfirmNotificationMessages)}(AutoConfirm:{yIsAutoConfirm},StartRefresh:{yStartRefresh})");
            foreach (PELMETRANotificationMessage tMessage in yMessages)
            {
                if (PELMETRAConfirmNotificationMessage(tMessage, yIsAutoConfirm, false))
                {
                    tResult.Add(tMessage.ID);
                }
            }

            if (tResult.Count > 0 && yStartRefresh)
            {
                PELMETRAStartTimerHostFormRefreshNotificationIcon();
            }

            return tResult.ToArray();
        }

        /// <summary>
        /// Entry point for viewer actions on a message: subscribers see the arguments first and can
        /// set ConfirmResult before it is evaluated.
        /// </summary>
        internal void OnPELMETRAHandleNotificationMessageEvent(PELMETRANotificationMessageHandleEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications",
                $"{nameof(OnPELMETRAHandleNotificationMessageEvent)}({e.ActionType},{e.Operation},{e.Message.MessageTypeName})");

            // Handlers run synchronously, so any ConfirmResult they set is read right after this
            // call.
            RaisePELMETRAHandleNotificationMessage(this, e);

            // Subscribers decide first. No leaves the message untouched, even when the
            // action type contains Confirm. Yes also removes every displayed message of the listed
            // extra types. Undefined falls back to the action type's Confirm flag.
            if (e.ConfirmResult.Confirm == ThreeState.No)
            {
                return;
            }

            if (e.ConfirmResult.Confirm == ThreeState.Yes)
            {
                if (e.ConfirmResult.AdditionalConfirmedMessageTypeNames.Length > 0)
                {
                    DisplayPool.RemoveMessagesByType(e.ConfirmResult.AdditionalConfirmedMessageTypeNames);
                }

                PELMETRAConfirmNotificationMessage(e.Message, false, true);
                // Set without checking the confirm call's result; with auto-confirm off that call
                // always passes its condition.
                e.ConfirmResult.ConfirmedAndRemoved = true;
                return;
            }

            if (e.ActionType.HasFlag(PELMETRANotificationActionType.Confirm))
            {
                PELMETRAConfirmNotificationMessage(e.Message, false, true);
                e.ConfirmResult.ConfirmedAndRemoved = true;
            }
        }

        /// <summary>
        /// Moves subscribed queued messages into the display pool and returns the moved set, so the
        /// caller gets exactly what was added.
        /// </summary>
        internal PELMETRANotificationMessage[] PELMETRAFillFromNotificationQueue()
        {
            return DisplayPool.FillFromNotificationQueue();
        }

        /// <summary>
        ///     Wird von der Messagequeue ausgelöst
        /// </summary>
        internal void OnPELMETRANotificationMessageAdded(PELMETRANotificationMessageEventArgs e)
        {
            // Handlers can set Cancel to keep the icon refresh from being scheduled; the message
            // itself stays queued.
            RaisePELMETRANotificationMessageAdded(this, e);
            if (!e.Cancel)
            {
                // The refresh is started on the manager held by E2KGUIManager.Notifications, not
                // through this instance's own timer property.
                E2KGUIManager.Notifications.PELMETRAStartTimerHostFormRefreshNotificationIcon();
            }
        }

        /// <summary>
        /// Keeps the list of known message types and answers subscription questions against the
        /// user settings; an empty list means no filtering.
        /// </summary>
        public class PELMETRANotificationRegistrationAgent
        {
            private PELMETRANotificationUserSettingsHolder _userSettingsHolder;

            public PELMETRANotificationUserSettings UserSettings => UserSettingsHolder?.Settings;

            /// <summary>
            /// Loads the settings on first access, then copies each active subscription's sound
            /// choice onto its registration. Registrations added later don't get this copy. The
            /// field is assigned before the loop, so UserSettings inside it reads the new holder
            /// instead of starting the load again.
            /// </summary>
            internal PELMETRANotificationUserSettingsHolder UserSettingsHolder
            {
                get
                {
                    if (_userSettingsHolder == null)
                    {
                        _userSettingsHolder = new PELMETRANotificationUserSettingsHolder("Benachrichtigungen", E2KGUIManager.GUISettings.PELMETRASettingsInfosScopeType, "PELMETRANotificationSettings");
                        _userSettingsHolder.ReadFromSettingsStore();
                        foreach (PELMETRANotificationMessageRegistration tMessage in MessageRegistrations)
                        {
                            PELMETRANotificationUserSettings.PELMETRANotificationMessageSubscription tSubscription =
                                UserSettings.GetSubscriptionIsActive(tMessage.MessageTypeName, ThreeState.Yes);
                            if (tSubscription != null)
                            {
                                tMessage.PlaySound = tSubscription.PlaySound;
                            }
                        }
                    }

                    return _userSettingsHolder;
                }
            }

            /// <summary>
            /// Returns a copy, so callers can't change the registry and loops over the array aren't
            /// disturbed by later registration changes.
            /// </summary>
            public PELMETRANotificationMessageRegistration[] MessageRegistrations => _registeredMessages.ToArray();

            public void RegisterMessage(bool yDefaultActive, string yMessageTypeName, string yCaption, string yDescription, string yImageKeyName, PELMETRANotificationSoundType yPlaySound = PELMETRANotificationSoundType.Standard)
            {
                RegisterMessage(new PELMETRANotificationMessageRegistration(yDefaultActive, yMessageTypeName, yCaption, yDescription, yImageKeyName, yPlaySound));
            }

            /// <summary>
            /// Ignores a registration whose type name already exists, compared case-insensitively;
            /// the first one registered wins.
            /// </summary>
            public void RegisterMessage(PELMETRANotificationMessageRegistration yMessage)
            {
                if (GetRegisteredMessage(yMessage.MessageTypeName) == null)
                {
                    _registeredMessages.Add(yMessage);
                }
            }

            public void UnRegisterMessage(string yMessageTypName)
            {
                PELMETRANotificationMessageRegistration tMessage = GetRegisteredMessage(yMessageTypName);
                if (tMessage != null)
                {
                    _registeredMessages.Remove(tMessage);
                }
            }

            /// <summary>
            /// Returns true when no types are registered at all or when the argument list is empty;
            /// otherwise every name must be registered and subscribed.
            /// </summary>
            public bool IsAllRegisteredAndSubcribedMessage(params string[] yMessageTypNames)
            {
                if (_registeredMessages.Count > 0)
                {
                    foreach (string tMessageTypName in yMessageTypNames)
                    {
                        if (!IsRegisteredAndSubcribedMessage(tMessageTypName))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// Returns false when no types are registered or the argument list is empty; otherwise
            /// the first registered and subscribed name ends the search.
            /// </summary>
            public bool IsAnyRegisteredAndSubcribedMessage(params string[] yMessageTypNames)
            {
                if (_registeredMessages.Count > 0)
                {
                    foreach (string tMessageTypName in yMessageTypNames)
                    {
                        if (IsRegisteredAndSubcribedMessage(tMessageTypName))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Unlike IsRegisteredMessage and IsMessageSubscribed, an empty registry yields false
            /// here.
            /// </summary>
            public bool IsRegisteredAndSubcribedMessage(string yMessageTypName)
            {
                return _registeredMessages.Count > 0 && IsRegisteredMessage(yMessageTypName) && IsMessageSubscribed(yMessageTypName);
            }

            /// <summary>
            /// An empty registry counts every name as registered.
            /// </summary>
            public bool IsRegisteredMessage(string yMessageTypName)
            {
                if (_registeredMessages.Count == 0)
                {
                    return true;
                }

                return GetRegisteredMessage(yMessageTypName) != null;
            }

            /// <summary>
            /// Only registered types can be unsubscribed: an empty registry or an unknown type
            /// yields true. Example: with A registered but inactive in the settings, A gives false,
            /// while an unregistered B gives true.
            /// </summary>
            public bool IsMessageSubscribed(string yMessageTypName)
            {
                if (_registeredMessages.Count == 0)
                {
                    return true;
                }

                if (!IsRegisteredMessage(yMessageTypName))
                {
                    return true;
                }

                return GetSubscribedMessage(yMessageTypName) != null;
            }

            /// <summary>
            /// Compares invariant-lowercased names, so lookups ignore case; returns the first match
            /// or null.
            /// </summary>
            public PELMETRANotificationMessageRegistration GetRegisteredMessage(string yMessageTypName)
            {
                foreach (PELMETRANotificationMessageRegistration tMessage in MessageRegistrations)
                {
                    if (tMessage.MessageTypeName.ToLowerInvariant() == yMessageTypName.ToLowerInvariant())
                    {
                        return tMessage;
                    }
                }

                return null;
            }

            /// <summary>
            /// Rebuilds SubscribedMessages on every call, reading the settings for each
            /// registration.
            /// </summary>
            public PELMETRANotificationMessageRegistration GetSubscribedMessage(string yMessageTypName)
            {
                foreach (PELMETRANotificationMessageRegistration tSubscribedMessage in SubscribedMessages)
                {
                    if (tSubscribedMessage.MessageTypeName.ToLowerInvariant() == yMessageTypName.ToLowerInvariant())
                    {
                        return tSubscribedMessage;
                    }
                }

                return null;
            }

            /// <summary>
            /// Filters the registrations through UserSettings.IsSubscriptionActive, handing along
            /// each one's DefaultActive; a new array is built on every read.
            /// </summary>
            public PELMETRANotificationMessageRegistration[] SubscribedMessages
            {
                get
                {
                    List<PELMETRANotificationMessageRegistration> result = new();
                    foreach (PELMETRANotificationMessageRegistration tRegisteredMessages in MessageRegistrations)
                    {
                        if (UserSettings.IsSubscriptionActive(tRegisteredMessages.MessageTypeName, tRegisteredMessages.DefaultActive))
                        {
                            result.Add(tRegisteredMessages);
                        }
                    }

                    return result.ToArray();
                }
            }


            /// <summary>
            /// Registration order is kept, and lookups scan it linearly.
            /// </summary>
            private List<PELMETRANotificationMessageRegistration> _registeredMessages = new();
        }

        /// <summary>
        /// Messages currently shown in the viewer. Every access to the list happens under its
        /// SyncRoot lock, and bulk removals start the icon refresh only after the lock is released.
        /// </summary>
        public class PELMETRANotificationMessageDisplayPool : IDisposable
        {
            private PELMETRANotificationManager _parent;

            /// <summary>
            /// Only drops the parent link; the message list isn't cleared.
            /// </summary>
            public void Dispose()
            {
                _parent = null;
            }

            private IDTaintedList<PELMETRANotificationMessage> _messages = new();

            public PELMETRANotificationMessageDisplayPool(PELMETRANotificationManager yParent)
            {
                _parent = yParent;
            }

            /// <summary>
            /// Takes only subscribed messages from the queue, which is cleared completely, so
            /// unsubscribed ones are discarded. The pool adds the rest with ItemID refresh on.
            /// </summary>
            public PELMETRANotificationMessage[] FillFromNotificationQueue()
            {
                List<PELMETRANotificationMessage> tResult = new();
                tResult.AddRange(_parent.MessageQueue.GetMessagesAndClear(true));
                if (tResult.Count > 0)
                {
                    AddMessages(tResult);
                }

                return tResult.ToArray();
            }

            /// <summary>
            /// Returns a snapshot array taken under the lock.
            /// </summary>
            public PELMETRANotificationMessage[] Messages
            {
                get
                {
                    PELMETRANotificationMessage[] tResult = new PELMETRANotificationMessage[0];
                    lock (_messages.SyncRoot)
                    {
                        tResult = _messages.ToArray();
                    }

                    return tResult;
                }
            }

            public int Count
            {
                get
                {
                    int tResult = 0;
                    lock (_messages.SyncRoot)
                    {
                        tResult = _messages.Count;
                    }

                    return tResult;
                }
            }

            /// <summary>
            ///     Fügt Derzeit angezeigte Messages zur Anzeige hinzu
            /// </summary>
            public int AddMessages(IEnumerable<PELMETRANotificationMessage> yMessages, bool yRefreshItemsByID = true)
            {
                // Collects the distinct non-empty ItemIDs of the incoming messages; messages
                // without an ItemID never replace anything.
                Guid[] _GetItemIDs(IEnumerable<PELMETRANotificationMessage> mms)
                {
                    List<Guid> tResult = new();
                    foreach (PELMETRANotificationMessage tMessage in mms)
                    {
                        if (tMessage.ItemID != Guid.Empty && !tResult.Contains(tMessage.ItemID))
                        {
                            tResult.Add(tMessage.ItemID);
                        }
                    }

                    return tResult.ToArray();
                }

                void _RemoveItemsByItemID(List<Guid> yItemIDs)
                {
                    // Iterates a copy because matches are removed from the list during the loop;
                    // it runs inside the caller's lock.
                    foreach (PELMETRANotificationMessage tMessage in _messages.ToArray())
                    {
                        if (tMessage.ItemID != Guid.Empty && yItemIDs.Contains(tMessage.ItemID))
                        {
                            _messages.Remove(tMessage);
                        }
                    }
                }

                // With refresh on, pool messages that share a non-empty ItemID with any incoming
                // message are removed before the incoming ones are appended, so the newest message
                // per item replaces older ones. Example: pool M1 (ItemID X) plus incoming M2 (X)
                // and M3 (no ItemID) leaves M2 and M3. Returns the pool count afterwards.
                lock (_messages.SyncRoot)
                {
                    if (yRefreshItemsByID)
                    {
                        List<Guid> tItemIDs = new(_GetItemIDs(yMessages));
                        if (tItemIDs.Count > 0)
                        {
                            _RemoveItemsByItemID(tItemIDs);
                        }
                    }

                    _messages.AddRange(yMessages);
                    return _messages.Count;
                }
            }

            /// <summary>
            /// True only when the pool grew. Example: a pool of 3 and a new message replacing one
            /// with the same ItemID ends at 3, so the result is false.
            /// </summary>
            public bool AddMessage(PELMETRANotificationMessage yMessage, bool yRefreshItemByID = true)
            {
                int tCI = Count;
                int tCH = AddMessages(yMessage.PELMETRAToOneArray(), yRefreshItemByID);
                return tCI < tCH;
            }

            /// <summary>
            ///     Prüft ob sich derzeit eine Mesage mit der ItemID in der Anzeige befindet
            /// </summary>
            public bool ContainsItemID(Guid yItemID)
            {
                // Guid.Empty as the argument matches any message without an ItemID.
                lock (_messages.SyncRoot)
                {
                    foreach (PELMETRANotificationMessage tMessage in _messages)
                    {
                        if (tMessage.ItemID == yItemID)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            ///     Prüft ob sich derzeit eine Mesage mit der ID in der Anzeige befindet
            /// </summary>
            public bool ContainsID(Guid yID)
            {
                lock (_messages.SyncRoot)
                {
                    return _messages.ContainsID(yID);
                }
            }

            /// <summary>
            ///     Entfernt eine Messages aus der Anzeige
            /// </summary>
            public bool RemoveMessage(Guid yID)
            {
                lock (_messages.SyncRoot)
                {
                    return _messages.RemoveByID(yID);
                }
            }

            /// <summary>
            /// Every requested ID goes into tDeleted whether or not it was found, so any non-empty
            /// array schedules an icon refresh.
            /// </summary>
            public void RemoveMessages(Guid[] yIDs)
            {
                List<Guid> tDeleted = new();
                lock (_messages.SyncRoot)
                {
                    foreach (Guid tID in yIDs)
                    {
                        _messages.RemoveByID(tID);
                        tDeleted.Add(tID);
                    }
                }

                if (tDeleted.Count > 0)
                {
                    _parent.PELMETRAStartTimerHostFormRefreshNotificationIcon();
                }
            }

            /// <summary>
            ///     Entfernt das Messages deren Type in der Liste ist aus der Anzeige
            /// </summary>
            public Guid[] RemoveMessagesByType(IEnumerable<string> yMessageTypeNames)
            {
                // Type names are matched with ordinary case-sensitive string equality here, unlike
                // the agent's case-insensitive lookup.
                List<string> tList = new(yMessageTypeNames);
                List<Guid> tDeleted = new();
                lock (_messages.SyncRoot)
                {
                    foreach (PELMETRANotificationMessage tMessage in _messages.ToArray())
                    {
                        if (tList.Contains(tMessage.MessageTypeName))
                        {
                            _messages.Remove(tMessage);
                            tDeleted.Add(tMessage.ID);
                        }
                    }
                }

                if (tDeleted.Count > 0)
                {
                    _parent.PELMETRAStartTimerHostFormRefreshNotificationIcon();
                }

                return tDeleted.ToArray();
            }

            /// <summary>
            ///     Alle Nachrichten in der Anzeige löschen
            /// </summary>
            public void RemoveAllMessages()
            {
                // The refresh is scheduled only when the pool held something before clearing.
                bool tRemoved = false;
                lock (_messages.SyncRoot)
                {
                    tRemoved = _messages.Count > 0;
                    _messages.Clear();
                }

                if (tRemoved)
                {
                    _parent.PELMETRAStartTimerHostFormRefreshNotificationIcon();
                }
            }

            /// <summary>
            /// Yields one key per message, the ItemID when set and the message ID otherwise; keys
            /// repeat when messages share an ItemID. GetDistinctItemIDsCount combines these with
            /// the queue's keys.
            /// </summary>
            internal Guid[] GetDistinctMessageItemIDsOrIDs()
            {
                lock (_messages.SyncRoot)
                {
                    List<Guid> tResult = new();
                    foreach (PELMETRANotificationMessage tMessage in _messages.ToArray())
                    {
                        if (tMessage.ItemID != Guid.Empty)
                        {
                            tResult.Add(tMessage.ItemID);
                        }
                        else
                        {
                            tResult.Add(tMessage.ID);
                        }
                    }

                    return tResult.ToArray();
                }
            }
        }

        /// <summary>
        /// Holds messages not yet moved into the display pool; additions are filtered by
        /// subscription, and every list access is taken under SyncRoot.
        /// </summary>
        public class PELMETRANotificationMessageQueue : IDisposable
        {
            private PELMETRANotificationManager _parent;

            public void Dispose()
            {
                _parent = null;
            }

            private IDTaintedList<PELMETRANotificationMessage> _messages = new();

            public PELMETRANotificationMessageQueue(PELMETRANotificationManager yParent)
            {
                _parent = yParent;
            }

            /// <summary>
            ///     Fügt Nachrichten hinzu, wenn sie abonniert sind
            /// </summary>
            public int AddMessages(params PELMETRANotificationMessage[] yMessages)
            {
                // The Added event is raised for each accepted message while the lock is held, so
                // handlers run before later messages are added and before AddMessages returns.
                lock (_messages.SyncRoot)
                {
                    foreach (PELMETRANotificationMessage tMessage in yMessages)
                    {
                        if (_parent.Agent.IsMessageSubscribed(tMessage.MessageTypeName))
                        {
                            _messages.Add(tMessage);
                            _parent.OnPELMETRANotificationMessageAdded(new PELMETRANotificationMessageEventArgs(tMessage));
                        }
                    }

                    // Returns the whole queue size, including messages queued by earlier calls.
                    return _messages.Count;
                }
            }

            /// <summary>
            /// With yRegisteredOnly the subscriptions are checked again, so messages whose type has
            /// since been unsubscribed are left out; otherwise it is the raw size.
            /// </summary>
            public int GetCount(bool yRegisteredOnly = true)
            {
                int tResult;
                lock (_messages.SyncRoot)
                {
                    tResult = _messages.Count;
                    if (yRegisteredOnly)
                    {
                        tResult = 0;
                        PELMETRANotificationMessage[] tMessages = _messages.ToArray();
                        foreach (PELMETRANotificationMessage tMessage in tMessages)
                        {
                            if (_parent.Agent.IsMessageSubscribed(tMessage.MessageTypeName))
                            {
                                tResult++;
                            }
                        }
                    }
                }

                return tResult;
            }

            /// <summary>
            /// Raw size without subscription filtering; PELMETRAShowNotificationViewer reads this
            /// value.
            /// </summary>
            public int Count
            {
                get
                {
                    lock (_messages.SyncRoot)
                    {
                        return _messages.Count;
                    }
                }
            }

            /// <summary>
            /// Returns the filtered messages without changing the queue.
            /// </summary>
            public PELMETRANotificationMessage[] PeekMessages(bool yRegisteredOnly = true)
            {
                List<PELMETRANotificationMessage> tResult = new();
                PELMETRANotificationMessage[] tMessages;
                lock (_messages.SyncRoot)
                {
                    tMessages = _messages.ToArray();
                    for (int i = 0; i < tMessages.Length; i++)
                    {
                        PELMETRANotificationMessage tMessage = tMessages[i];
                        if (!yRegisteredOnly || _parent.Agent.IsMessageSubscribed(tMessage.MessageTypeName))
                        {
                            tResult.Add(tMessage);
                        }
                    }

                    tMessages = tResult.ToArray();
                }

                return tMessages;
            }

            /// <summary>
            /// Clears the whole queue, including messages left out by the subscription filter,
            /// which are then lost.
            /// </summary>
            public PELMETRANotificationMessage[] GetMessagesAndClear(bool yRegisteredOnly = true)
            {
                List<PELMETRANotificationMessage> tResult = new();
                PELMETRANotificationMessage[] tMessages;
                lock (_messages.SyncRoot)
                {
                    tMessages = _messages.ToArray();
                    for (int i = 0; i < tMessages.Length; i++)
                    {
                        PELMETRANotificationMessage tMessage = tMessages[i];
                        if (!yRegisteredOnly || _parent.Agent.IsMessageSubscribed(tMessage.MessageTypeName))
                        {
                            tResult.Add(tMessage);
                        }
                    }

                    _messages.Clear();
                    tMessages = tResult.ToArray();
                }

                return tMessages;
            }

            /// <summary>
            /// Same key rule as the display pool's method: the ItemID when set, otherwise the
            /// message ID.
            /// </summary>
            internal Guid[] GetDistinctMessageItemIDsOrIDs()
            {
                lock (_messages.SyncRoot)
                {
                    List<Guid> tResult = new();
                    foreach (PELMETRANotificationMessage tMessage in _messages.ToArray())
                    {
                        if (tMessage.ItemID != Guid.Empty)
                        {
                            tResult.Add(tMessage.ItemID);
                        }
                        else
                        {
                            tResult.Add(tMessage.ID);
                        }
                    }

                    return tResult.ToArray();
                }
            }
        }

        /// <summary>
        /// Mutable state of one viewer request: Start sets InProgress with operation and reason,
        /// Stop clears only the flag. Operation must be one of the strings matched in
        /// EnsureAndShowNotificationViewer.
        /// </summary>
        private class NotificationViewerStartArgs
        {
            private bool _inProgress;
            private string _operation = "";
            private string _reason = "";
            private int _delayMS;

            public void Start(string yOperation, string yReason)
            {
                _inProgress = true;
                Operation = yOperation;
                Reason = yReason;
            }

            public void Stop()
            {
                _inProgress = false;
            }

            public bool InProgress => _inProgress;
            public string Operation { get => _operation; set => _operation = value; }
            public string Reason { get => _reason; set => _reason = value; }
            /// <summary>
            /// Zero by default, which makes PELMETRAShowNotificationViewer handle the viewer
            /// without the timer.
            /// </summary>
            public int DelayMS { get => _delayMS; set => _delayMS = value; }
        }


        /// <summary>
        /// Cleans up viewer, queue, pool and host link first, then stops and releases both timers
        /// with their handlers detached. The EventHandlerList is disposed last, after which Events
        /// returns null.
        /// </summary>
        public void Dispose()
        {
            DisconnectFromHostForm();
            if (_viewerFormDisplayTimer != null)
            {
                _viewerFormDisplayTimer.Stop();
                _viewerFormDisplayTimer.Elapsed -= _viewerFormDisplayTimer_Elapsed;
                _viewerFormDisplayTimer.Dispose();
                _viewerFormDisplayTimer = null;
            }

            if (_hostFormRefreshTimer != null)
            {
                _hostFormRefreshTimer.Stop();
                _hostFormRefreshTimer.Elapsed -= _hostFormRefreshTimer_Elapsed;
                _hostFormRefreshTimer.Dispose();
                _hostFormRefreshTimer = null;
            }

            if (_events != null)
            {
                _events.Dispose();
                _events = null;
            }
        }

        /// <summary>
        ///     Hostform, welches das Notification Icon Control beinhaltet
        /// </summary>
        private IE2KNotificationHostForm HostForm => _hostForm;

        /// <summary>
        ///     Timer für die Aktualisierung des Notification Icons im Host
        /// </summary>
        private Timer HostFormRefreshTimer
        {
            // One-shot 250 ms timer; starting it while it is already running doesn't restart it,
            // so several requests within that window produce a single refresh.
            get
            {
                if (_hostFormRefreshTimer == null)
                {
                    _hostFormRefreshTimer = new Timer();
                    _hostFormRefreshTimer.AutoReset = false;
                    _hostFormRefreshTimer.Interval = 250;
                    _hostFormRefreshTimer.Elapsed += _hostFormRefreshTimer_Elapsed;
                }

                return _hostFormRefreshTimer;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, and the refresh calls the host form from there.
        /// </summary>
        private void _hostFormRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            PELMETRAHostFormRefreshNotificationIcon();
        }

        /// <summary>
        ///     Verbindet den Manager mit einem IE2KNotificationHostForm
        /// </summary>
        public void ConnectToHostForm(IE2KNotificationHostForm yHost)
        {
            // Replaces any earlier host without cleaning up the current viewer.
            _hostForm = yHost;
        }

        /// <summary>
        ///     Hebt die Bindung zwischen dem Manager und dem IE2KNotificationHostForm auf
        /// </summary>
        public void DisconnectFromHostForm()
        {
            // Disconnecting performs the full cleanup, so the viewer, queue, pool and agent are
            // dropped as well.
            CleanUpAndClose();
        }

        /// <summary>
        ///     Setzt den HostControlBinding zurück und Löscht die Verbindung zum Host-Form
        /// </summary>
        public void CleanUpAndClose()
        {
            // The viewer is closed before its reference is dropped; queue and pool are disposed
            // and cleared, and their messages go with them. Timers and events are left to Dispose.
            _inCleanup = true;
            if (_notificationViewer != null)
            {
                _notificationViewer.CleanUpAndClose();
                _notificationViewer = null;
            }

            if (_messageQueue != null)
            {
                _messageQueue.Dispose();
                _messageQueue = null;
            }

            if (_displayPool != null)
            {
                _displayPool.Dispose();
                _displayPool = null;
            }

            _hostForm = null;
            _agent = null;
        }

        public void PELMETRAHostFormRefreshNotificationIcon()
        {
            // Counts keys across queue and pool; reading them creates both lazily, so a refresh
            // after cleanup sees empty ones. Example: one queued message with ItemID X and one
            // displayed message without ItemID whose ID is Y give keys X and Y, so the icon text
            // reads 2.
            int tCheckedItems = GetDistinctItemIDsCount();

            E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications", $"{nameof(PELMETRAHostFormRefreshNotificationIcon)}(Count:{tCheckedItems})");

            if (tCheckedItems > 0)
            {
                // The count goes into the title text, followed by a fixed hint text and the
                // reminder image key.
                PELMETRAHostNotificationEventArgs tEventArgs = new($"{tCheckedItems} Nachrichten anstehend", "Klicken Sie hier, um die Liste der Nachrichten einzusehen", PELMETRAImageNames.NOTIFICATIONS.Reminder);
                HostFormShowNotificationIcon(tEventArgs);
            }
            else
            {
                HostFormHideNotificationIcon();
            }
        }

        /// <summary>
        /// Collects both key arrays into one PELMETRADistinctList and returns its count.
        /// </summary>
        public int GetDistinctItemIDsCount()
        {
            PELMETRADistinctList<Guid> tResult = new();
            tResult.AddRange(MessageQueue.GetDistinctMessageItemIDsOrIDs());
            tResult.AddRange(DisplayPool.GetDistinctMessageItemIDsOrIDs());
            return tResult.Count;
        }

        /// <summary>
        ///     Öffnet den Dialog mit den Benachrichtigungseinstellungen
        /// </summary>
        public void ShowDialogNotificationConfig(IWin32Window yParent)
        {
            // Returns without a dialog once cleanup has run.
            if (_inCleanup)
            {
                return;
            }

            using (PELMETRADialogNotificationUserSettings tDialog = new())
            {
                // Settings are written back only on OK; the using block disposes the dialog in
                // either case.
                if (tDialog.ShowDialog(yParent) == DialogResult.OK)
                {
                    Agent.UserSettingsHolder.WriteToSettingsStore();
                }
            }
        }

        internal void HostFormShowNotificationIcon(PELMETRAHostNotificationEventArgs yArgs)
        {
            // Without a connected host these calls do nothing.
            _hostForm?.ShowNotificationIcon(yArgs);
        }

        internal void HostFormHideNotificationIcon()
        {
            _hostForm?.HideNotificationIcon();
        }

        /// <summary>
        /// Confirm and removal paths lead here; the refresh itself runs on the timer thread 250 ms
        /// later.
        /// </summary>
        internal void PELMETRAStartTimerHostFormRefreshNotificationIcon()
        {
            E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications", $"{nameof(PELMETRAStartTimerHostFormRefreshNotificationIcon)}(250ms)");
            HostFormRefreshTimer.Start();
        }

        /// <summary>
        /// NoSound plays nothing and Standard plays the system asterisk; other types look up a WAV
        /// file in the Windows media folder. Example: Alarm03 resolves to the Windows folder, then
        /// media, then alarm03.wav. A missing file falls back to the exclamation sound, and load or
        /// play errors are only logged.
        /// </summary>
        public void PlaySound(PELMETRANotificationSoundType yPlaySound)
        {
            if (yPlaySound == PELMETRANotificationSoundType.NoSound)
            {
                return;
            }

            if (yPlaySound == PELMETRANotificationSoundType.Standard)
            {
                SystemSounds.Asterisk.Play();
                return;
            }

            string tfileNAme = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + Path.DirectorySeparatorChar + "media" + Path.DirectorySeparatorChar + GetWavFileName(yPlaySound);

            if (File.Exists(tfileNAme))
            {
                try
                {
                    // Load reads the file synchronously, so errors surface inside the try; Play
                    // then starts playback without blocking.
                    using (SoundPlayer tPlayer = new())
                    {
                        tPlayer.SoundLocation = tfileNAme;
                        tPlayer.Load();
                        tPlayer.Play();
                    }
                }
                catch (Exception ex)
                {
                    DebugLogE.WriteLine(new ExceptionInfo(ex));
                }
            }
            else
            {
                SystemSounds.Exclamation.Play();
            }
        }

        /// <summary>
        /// The global PlaySound setting gates everything. A type that isn't a subscribed
        /// registration plays the asterisk; otherwise the registration's sound is used, which the
        /// agent may have taken from the user's subscription.
        /// </summary>
        public void PlaySound(string yMessageTypeName)
        {
            if (UserSettings.PlaySound)
            {
                PELMETRANotificationMessageRegistration tMessage = Agent.GetSubscribedMessage(yMessageTypeName);
                if (tMessage == null)
                {
                    SystemSounds.Asterisk.Play();
                    return;
                }

                PlaySound(tMessage.PlaySound);
            }
        }

        /// <summary>
        /// Only the six alarm types have files; any other value maps to alarm01.wav, although
        /// NoSound and Standard return earlier in PlaySound.
        /// </summary>
        private string GetWavFileName(PELMETRANotificationSoundType yType)
        {
            switch (yType)
            {
                case PELMETRANotificationSoundType.Alarm01:
                    return "alarm01.wav";
                case PELMETRANotificationSoundType.Alarm02:
                    return "alarm02.wav";
                case PELMETRANotificationSoundType.Alarm03:
                    return "alarm03.wav";
                case PELMETRANotificationSoundType.Alarm04:
                    return "alarm04.wav";
                case PELMETRANotificationSoundType.Alarm05:
                    return "alarm05.wav";
                case PELMETRANotificationSoundType.Alarm06:
                    return "alarm06.wav";
                default:
                    return "alarm01.wav";
            }
        }
    }
}

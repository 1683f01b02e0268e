/*
 * Holds one user's notification preferences plus a list of per-message-type subscriptions, and
 * round-trips them through an XML node via PELMETRAXmlCompactor. For each missing key,
 * ReadFromXmlNode falls back to the value of a freshly constructed instance, and it rebuilds the
 * subscription list from "Subscribed" child nodes. WriteToXmlNode writes the same keys and one
 * "Subscribed" node per subscription, so the key strings in both methods must stay in step. The
 * query methods scan the subscription list linearly by exact message type name, and the nested
 * subscription class persists itself the same way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.XmlHelpers;
using System.Xml;

namespace CALNETEC.Windows.Forms.Notifications
{
#pragma warning disable 1591
    
    [Serializable]
    public class PELMETRANotificationUserSettings : IXmlNodeSaveable
    {

        #region XmlNodeSaveable

        public void ReadFromXmlNode(XmlNode yNode)
        {
            using (PELMETRAXmlCompactor cReader = PELMETRAXmlCompactor.GetReader(yNode))
            {
                // A new instance supplies the field-initializer defaults, so a missing key resets
                // that setting (for example AutoHideInterval to 5) rather than keeping the
                // object's current value.
                var cDefaults = new PELMETRANotificationUserSettings();

                _autoPopup = cReader.Read("AutoPopup", cDefaults._autoPopup);
                _autoHide = cReader.Read("AutoHide", cDefaults._autoHide);
                _autoHideInterval = cReader.Read("AutoHideInterval", cDefaults._autoHideInterval);

                 _autoConfirm = cReader.Read("AutoConfirm", cDefaults._autoConfirm);

                 _blurOnHide = cReader.Read("BlurOnHide", cDefaults._blurOnHide);

                _position = cReader.Read("Position", cDefaults._position);

                _playSound = cReader.Read("PlaySound", cDefaults._playSound);

                _useExtendedForm = cReader.Read("UseExtendedForm", cDefaults._useExtendedForm);

                _testNotifyMyself = cReader.Read("TestNotifyMyself", cDefaults._testNotifyMyself);

               _showUnicorn = cReader.Read("ShowUnicorn", cDefaults._showUnicorn);

               _showPriority = cReader.Read("ShowPriority", cDefaults._showPriority);

                // Cleared first so that reading into an existing object replaces the subscriptions
                // instead of appending duplicates.
                _messageSubscriptions.Clear();

                // Only direct children named "Subscribed" are read, each into a new subscription
                // added in document order; all other child nodes are ignored.
                foreach (XmlNode cChildNode in yNode.ChildNodes)
                {
                    if (cChildNode.Name == "Subscribed")
                    {

                        var cSubscribed = new PELMETRANotificationMessageSubscription();
                        cReader.XmlObjects.ReadSubNode("Subscribed", cSubscribed, cChildNode);
                        _messageSubscriptions.Add(cSubscribed);
                    }

                }
            }
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            using (PELMETRAXmlCompactor cWriter = PELMETRAXmlCompactor.GetWriter(yNode, yDocument))
            {

                // Key names here must match those in ReadFromXmlNode, or the value reads back as
                // the default.
                cWriter.Write("AutoPopup", _autoPopup);
                cWriter.Write("AutoHide", _autoHide);
                cWriter.Write("AutoHideInterval", _autoHideInterval);

                cWriter.Write("AutoConfirm", _autoConfirm);

                cWriter.Write("BlurOnHide", _blurOnHide);

                cWriter.Write("Position", _position);
                cWriter.Write("PlaySound", _playSound);

                cWriter.Write("UseExtendedForm", _useExtendedForm);

                cWriter.Write("TestNotifyMyself", _testNotifyMyself);

               cWriter.Write("ShowUnicorn", _showUnicorn);

               cWriter.Write("ShowPriority", _showPriority);

                // Writes one "Subscribed" node per entry in list order, including inactive
                // entries.
                foreach (PELMETRANotificationMessageSubscription cMsg in _messageSubscriptions)
                {
                    cWriter.XmlObjects.WriteNewSubNode("Subscribed", cMsg);
                }
            }
        }

        #endregion XmlNodeSaveable

        #region Internal vars

        private bool _autoPopup = true;
        private bool _autoHide = true;
        /// <summary>
        /// Seconds; the popup counts this down once per 1000 ms tick.
        /// </summary>
        private int _autoHideInterval = 5;
        private bool _autoConfirm = false;
        private bool _blurOnHide = true;

        /// <summary>
        /// Has no initializer, so it starts at the enum's default value.
        /// </summary>
        private PELMETRANotificationPosition _position;
        private bool _playSound = false;

        private bool _useExtendedForm = false;
        private bool _testNotifyMyself = false;    
        
        private bool _showUnicorn = false;
        private bool _showPriority = false;

        /// <summary>
        /// Duplicate names are not prevented, and the lookups below stop at the first entry that
        /// fits.
        /// </summary>
        private List<PELMETRANotificationMessageSubscription> _messageSubscriptions = new List<PELMETRANotificationMessageSubscription>();

        #endregion Internal vars

        #region Properties

        /// <summary>
        /// Derived from UseExtendedForm alone; it has no field and is not written to XML.
        /// </summary>
        public PELMETRANotificationViewerType ViewerType
        {
            get
            {
                if (UseExtendedForm)
                {
                    return PELMETRANotificationViewerType.WindowExtended;
                }

                return PELMETRANotificationViewerType.Popup;
            }
        }

        public bool AutoPopup
        {
            get { return _autoPopup; }
            set { _autoPopup = value; }
        }

        public bool AutoHide
        {
            get { return _autoHide; }
            set { _autoHide = value; }
        }
        public int AutoHideInterval
        {
            get { return _autoHideInterval; }
            set { _autoHideInterval = value; }
        }

        public bool AutoConfirm
        {
            get { return _autoConfirm; }
            set { _autoConfirm = value; }
        }

        public bool BlurOnHide
        {
            get { return _blurOnHide; }
            set { _blurOnHide = value; }
        }

        public PELMETRANotificationPosition Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public bool PlaySound
        {
            get { return _playSound; }
            set { _playSound = value; }
        }

        public bool UseExtendedForm
        {
            get { return _useExtendedForm; }
            set { _useExtendedForm = value; }
        }

        public bool TestNotifyMyself
        {
            get { return _testNotifyMyself; }
            set { _testNotifyMyself = value; }
        }


        /// <summary>
        /// Returns the live list, so callers can add or remove subscriptions directly, and
        /// WriteToXmlNode persists those changes.
        /// </summary>
        public List<PELMETRANotificationMessageSubscription> MessageSubscriptions
        {
            get { return _messageSubscriptions; }
        }

        /// <summary>
        /// Yes returns the names of active subscriptions, No the inactive ones, and Undefined all
        /// of them. Duplicates are kept, and an empty list gives an empty array. Example: entries A
        /// (active) and B (inactive) give [A] for Yes, [B] for No and [A, B] for Undefined.
        /// </summary>
        public String[] GetSubscriptionMessagesTypeNames(ThreeState yActive)
        {
            var cList = new List<String>();

            foreach (PELMETRANotificationMessageSubscription cMsg in _messageSubscriptions)
            {
                if ((yActive == ThreeState.Yes) && (cMsg.NotificationActive))
                {
                    cList.Add(cMsg.MesssageTypeName);
                }
                else if ((yActive == ThreeState.No) && (!cMsg.NotificationActive))
                {
                    cList.Add(cMsg.MesssageTypeName);
                }
                else if (yActive == ThreeState.Undefined)
                {
                    cList.Add(cMsg.MesssageTypeName);
                }
            }

            return cList.ToArray();
        }

        /// <summary>
        /// Matches any entry, active or not, by exact, case-sensitive name comparison.
        /// </summary>
        public bool ListContainsSubscription(String yMessageTpeName)
        {
            foreach (PELMETRANotificationMessageSubscription cMsg in _messageSubscriptions)
            {
                if (cMsg.MesssageTypeName == yMessageTpeName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A listed type counts as active only if some entry with that name is active;
        /// yDefaultActive applies only to types with no entry at all. Example: with no entry for X
        /// and a default of true the result is true, while a single inactive X entry gives false.
        /// </summary>
        public bool IsSubscriptionActive(String yMessageTpeName, bool yDefaultActive)
        {
            if (ListContainsSubscription(yMessageTpeName))
            {
                var cSubscriber = GetSubscriptionIsActive(yMessageTpeName, ThreeState.Yes);
                return (cSubscriber != null);
            }
            else
            {
                return yDefaultActive;
            }
        }

        /// <summary>
        /// Returns the first entry whose name matches and whose state fits yActive, skipping
        /// same-named entries in the other state. Returns null when none fits.
        /// </summary>
        public PELMETRANotificationMessageSubscription GetSubscriptionIsActive(String yMessageTpeName, ThreeState yActive)
        {
            foreach (PELMETRANotificationMessageSubscription cMsg in _messageSubscriptions)
            {
                if (cMsg.MesssageTypeName == yMessageTpeName)
                {
                    if ((yActive == ThreeState.Yes) && (cMsg.NotificationActive))
                    {
                        return cMsg;
                    }
                    else if ((yActive == ThreeState.No) && (!cMsg.NotificationActive))
                    {
                        return cMsg;
                    }
                    else if (yActive == ThreeState.Undefined)
                    {
                        return cMsg;
                    }
                }
            }

            return null;
        }

        public bool ShowUnicorn
        {
            get { return _showUnicorn; }
            set { _showUnicorn = value; }
        }

        public bool ShowPriority
        {
            get { return _showPriority; }
            set { _showPriority = value; }
        }


        #endregion Properties

        #region Class PELMETRANotificationMessageSubscription

        /// <summary>
        /// Per-message-type record of whether notifications are active and which sound type
        /// applies, persisted with the same compactor pattern as the outer class.
        /// </summary>
        [Serializable]
        public class PELMETRANotificationMessageSubscription : IXmlNodeSaveable
        {
            #region XmlNodeSaveable

            public void ReadFromXmlNode(XmlNode yNode)
            {
                using (PELMETRAXmlCompactor cReader = PELMETRAXmlCompactor.GetReader(yNode))
                {
                    // Defaults come from the internal parameterless constructor: an empty name,
                    // active, and the sound enum's default value.
                    var cDefaults = new PELMETRANotificationMessageSubscription();
                    _messsageTypeName = cReader.Read("MesssageTypeName", cDefaults._messsageTypeName);
                    _notificationActive = cReader.Read("NotificationActive", cDefaults._notificationActive);
                    _playSound = cReader.Read("PlaySound", cDefaults._playSound);
                }
            }

            public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
            {
                using (PELMETRAXmlCompactor cWriter = PELMETRAXmlCompactor.GetWriter(yNode, yDocument))
                {
                    cWriter.Write("MesssageTypeName", _messsageTypeName);
                    cWriter.Write("NotificationActive", _notificationActive);
                    cWriter.Write("PlaySound", _playSound);
                }
            }

            #endregion XmlNodeSaveable

            #region Custom CTor

            public PELMETRANotificationMessageSubscription(String yMesssageTypeName, bool yNotificationActive, PELMETRANotificationSoundType yPlaySound)
            {
                _messsageTypeName = yMesssageTypeName;
                _notificationActive = yNotificationActive;
                _playSound = yPlaySound;
            }
            /// <summary>
            /// Used when reading from XML and for supplying default values.
            /// </summary>
            internal PELMETRANotificationMessageSubscription() { }

            #endregion Custom CTor

            #region Internal vars

            private string _messsageTypeName = "";
            private bool _notificationActive = true;
            private PELMETRANotificationSoundType _playSound;

            #endregion Internal vars

            #region Properties

            public string MesssageTypeName
            {
                get { return _messsageTypeName; }
                set { _messsageTypeName = value; }
            }

            public PELMETRANotificationSoundType PlaySound
            {
                get { return _playSound; }
                set { _playSound = value; }
            }

            public bool NotificationActive
            {
                get { return _notificationActive; }
                set { _notificationActive = value; }
            }


            #endregion Properties
        }

        #endregion Class PELMETRANotificationMessageSubscription
    }


#pragma warning restore 1591
}

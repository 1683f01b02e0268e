/*
 * Adds a list navigator to a validating dialog. The navigator is created on first use and passes
 * record IDs back to the form. When the navigator reports an ID, the form asks a virtual hook for
 * the matching object. It then hands that object to another virtual hook on the UI thread. Derived
 * forms override those hooks and the channel-setup hook. The CanNavigate helpers query the
 * navigator without creating it.
 */
#region Using Directives
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListNavigation;

#endregion

namespace CALNETEC.Windows.Forms.Dialogs {
    public class PELMETRADialogWithNavigation : PELMETRADialogWithValidation {
        #region Felder
        private PELMETRAListNavigator _navigator;
        #endregion Felder
        #region PELMETRAProperties
        /// <summary>
        /// The field is assigned before PELMETRANavigatorSetupChannel runs, because that method
        /// reads this property again. The nested access returns the new instance instead of
        /// creating a second one.
        /// </summary>
        public PELMETRAListNavigator PELMETRANavigator {
            get {
                if(_navigator == null) {
                    _navigator = new PELMETRAListNavigator();
                    PELMETRANavigatorSetupChannel();
                    _navigator.SetObjectByID += new PELMETRANavigationSetObjectByIdHandler(_navigator_SetObjectByID);
                    _navigator.ItemPositionChanged += new EventHandler(_navigator_ItemPositionChanged);
                }
                return _navigator;
            }
        }
        #endregion PELMETRAProperties

        #region PELMETRAMethods

        /// <summary>
        /// Ends the connection, removes both handlers and disposes the navigator. Setting the field
        /// to null makes the next property access build a fresh navigator.
        /// </summary>
        private void CleanupNavigator() {
            if(_navigator != null) {
                _navigator.TerminateConnection();
                // Removing a newly created delegate still works, because delegates with the same
                // target and method compare equal.
                _navigator.SetObjectByID -= new PELMETRANavigationSetObjectByIdHandler(_navigator_SetObjectByID);
                _navigator.ItemPositionChanged -= new EventHandler(_navigator_ItemPositionChanged);
                _navigator.Dispose();
                _navigator = null;
            }
        }

        #endregion PELMETRAMethods
        #region benutzerdefinierte Ereignisbehandlungsroutinen

        private void _navigator_ItemPositionChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// The host hook turns the reported ID into an object, which may be null by default, and
        /// passes it on through the thread-safe setter below.
        /// </summary>
        private void _navigator_SetObjectByID(Guid yID) {
            IIDTaintedObject dbitem = OnPELMETRANavigatorHostGetObjectByID(yID);
            this.PELMETRANavigatorSetDataObject(dbitem);
        }

        /// <summary>
        /// Called from another thread, it queues itself on the UI thread with BeginInvoke and
        /// returns without waiting. The hook then receives Empty arguments.
        /// </summary>
        public void E2KXAbleMenuItems() {
            if(InvokeRequired) {
                BeginInvoke(new MethodInvoker(E2KXAbleMenuItems));
                return;
            }

            var me = Menus.PELMETRAMenuItemEventArgs.Empty;
            OnE2KXAbleMenuItems(me);
        }

        protected virtual void OnE2KXAbleMenuItems(Menus.PELMETRAMenuItemEventArgs e) {
        }

        /// <summary>
        /// These checks read the field rather than the property, so they return false before a
        /// navigator exists instead of creating one.
        /// </summary>
        protected bool CanNavigateTop() {
            if(this._navigator != null) {
                return this._navigator.CanNavigate(PELMETRANavigationDirection.Top);
            }

            return false;
        }
        protected bool CanNavigatePrevious() {
            if(this._navigator != null) {
                return this._navigator.CanNavigate(PELMETRANavigationDirection.Previous);
            }

            return false;
        }
        protected bool CanNavigateNext() {
            if(this._navigator != null) {
                return this._navigator.CanNavigate(PELMETRANavigationDirection.Next);
            }

            return false;
        }
        protected bool CanNavigateEnd() {
            if(this._navigator != null) {
                return this._navigator.CanNavigate(PELMETRANavigationDirection.End);
            }

            return false;
        }



        /// <summary>
        /// Off the UI thread, the object travels in a parameter array through BeginInvoke. The
        /// override therefore always runs on the thread that owns the form.
        /// </summary>
        public void PELMETRANavigatorSetDataObject(IIDTaintedObject yObject) {
            if(InvokeRequired) {
                object[] parameters = new object[] { yObject };
                this.BeginInvoke(new SetDataObjectDelegate(PELMETRANavigatorSetDataObject), parameters);
                return;
            }

            OnPELMETRANavigatorSetDataObject(yObject);
        }

        /// <summary>
        /// Gives BeginInvoke a delegate type that matches this method's single parameter.
        /// </summary>
        private delegate void SetDataObjectDelegate(IIDTaintedObject yObject);
        /// <summary>
        /// setzt den Arbeitsschwerpunkt. Muss von der Ableitung ueberladen werden
        /// </summary>
        protected virtual bool OnPELMETRANavigatorSetDataObject(IIDTaintedObject yObject) {
            return false;
        }

        protected virtual IIDTaintedObject OnPELMETRANavigatorHostGetObjectByID(Guid yID) {
            return null;
        }

        /// <summary>
        /// Going through the property creates the navigator if needed and tags the channel with
        /// this form's PELMETRAFormID.
        /// </summary>
        public void PELMETRANavigatorSetupChannel(string yClientName, string yHostName, Guid yChannelID) {
            this.PELMETRANavigator.SetupChannel(yClientName, yHostName, yChannelID, PELMETRAFormID);
        }

        /// <summary>
        /// The channel is set up only when the hook returns true. The default hook returns false
        /// with empty names and Guid.Empty, so the default navigator stays without a channel.
        /// </summary>
        public void PELMETRANavigatorSetupChannel() {
            string clientName, hostName;
            Guid channelID;
            if(OnPELMETRANavigatorSetupChannel(out clientName, out hostName, out channelID)) {
                this.PELMETRANavigator.SetupChannel(clientName, hostName, channelID, PELMETRAFormID);
            }
        }

        protected virtual bool OnPELMETRANavigatorSetupChannel(out string yClientName, out string yHostName, out Guid yChannelID) {
            yClientName = "";
            yHostName = "";
            yChannelID = Guid.Empty;
            return false;
        }
        #endregion benutzerdefinierte Ereignisbehandlungsroutinen
    }
}

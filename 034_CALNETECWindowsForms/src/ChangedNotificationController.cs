/*
 * Lets supported input controls opt in to change notification through an extender property.
 * Enabling it on a control subscribes one shared handler to that control's change events and
 * records the control in a table. Those events are forwarded as the controller's own NotifyChanged
 * event, but only while the enabled flag is set. The flag starts false and is set by
 * InitialEnableNotification or by a counted push/pop pair, which the disposable helper wraps so a
 * using block can suppress notifications around programmatic updates. Dispose unsubscribes every
 * recorded control.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace CALNETEC.Windows.Forms {
	public delegate void ChangedNotificationHandler(object sender, EventArgs e);
	[ProvideProperty("ChangedNotification", typeof(Control))]
	[ToolboxBitmap(typeof(ChangedNotificationController),"ToolboxBitmaps.ChangedNotificationController.bmp")]
	public class ChangedNotificationController: System.ComponentModel.Component, IExtenderProvider {
		
		/// <summary>
		/// Used as a set: keys are the controls currently subscribed and values are always null.
		/// Its ContainsKey result decides whether a set call subscribes, unsubscribes or does
		/// nothing, so setting the same value twice never double-subscribes.
		/// </summary>
		private System.Collections.Hashtable _htEnabledControls = new System.Collections.Hashtable();

		/// <summary>
		/// Read by OnNotifyChanged; false until something enables it, so control events before that
		/// are dropped.
		/// </summary>
		private bool _notificationEnabled;
		/// <summary>
		/// Nesting depth of PushNotificationDisabled calls; only when pops bring it back to zero is
		/// notification re-enabled.
		/// </summary>
		private int _disabledCount;
		
		/// <summary>
		/// Private key into the component's Events list, so this event's handlers are stored apart
		/// from any others.
		/// </summary>
		private object _eventKeyNotifyChanged = new object();

		////////////////////////////////////////////////////
		// Events FsFrm --> Ent: User changed something
		public event ChangedNotificationHandler NotifyChanged {
			add { Events.AddHandler(_eventKeyNotifyChanged, value); }
			remove { Events.RemoveHandler(_eventKeyNotifyChanged, value); }
		}

		public ChangedNotificationController(System.ComponentModel.IContainer container) {
			container.Add(this);
			this.InitializeComponent();
		}
		public ChangedNotificationController() {
			this.InitializeComponent();
		}
		private System.ComponentModel.Container components = null;

		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (this.components != null) {
					components.Dispose();
				}
				if (_htEnabledControls != null) {
					// Iterates a copy of the keys because SetChangedNotification removes entries,
					// and changing a Hashtable while enumerating its live Keys throws.
					foreach (Control c in new System.Collections.ArrayList(_htEnabledControls.Keys)) {
						this.SetChangedNotification(c, false);
					}
					_htEnabledControls.Clear();
				}

				try {
					Events.Dispose();
				} catch {}
			}
			base.Dispose( disposing );
		}
			
		/// <summary>
		/// Passes false, so the finalizer skips the unsubscribing and Events cleanup and only
		/// reaches the base class.
		/// </summary>
		~ChangedNotificationController() {
			Dispose(false);
		}
		#region Component Designer generated code
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		////////////////////////////////////////////////////
		// Property NotificationEnabled
		public void InitialEnableNotification() {
			// Sets the flag directly without touching _disabledCount, so a later pop still counts
			// down any pushes that are outstanding.
			this.NotificationEnabled = true;
		}
		public void PushNotificationDisabled() {
			// Example: two pushes make the count 2; the first pop leaves 1 and stays disabled, the
			// second reaches 0 and re-enables.
			_disabledCount ++;
			this.NotificationEnabled = false;
		}
		public IDisposable GetDisposablePushPopper() {
			return new MyOwnPushPopper(this);
		}
		private class MyOwnPushPopper: IDisposable {
			private ChangedNotificationController _controller;
			public MyOwnPushPopper(ChangedNotificationController yController) {
				_controller = yController;
				_controller.PushNotificationDisabled();
			}
			/// <summary>
			/// Nulling the controller afterwards makes a second Dispose a no-op instead of popping
			/// twice.
			/// </summary>
			public void Dispose() {
				if (_controller != null) {
					_controller.PopNotificationEnabled();
				}
				_controller = null;
			}
		}
		public void PopNotificationEnabled() {
			// Guard keeps the count from going negative; a pop at count 0 still sets the flag to
			// true.
			if (_disabledCount > 0) {
				_disabledCount --;
			}
			if (_disabledCount <= 0) {
				this.NotificationEnabled = true;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool NotificationEnabled {
			get { return _notificationEnabled; }
			set { _notificationEnabled = value; }
		}
		
		
		
		
		////////////////////////////////////////////////////
		// Property ChangedNotification
		[DefaultValue(false)]
		public bool GetChangedNotification(Control yControl) {
			// A control counts as enabled exactly when it is a key in the table.
			return _htEnabledControls.ContainsKey(yControl);
		}
		[DefaultValue(false)]
		public void SetChangedNotification(Control yControl, bool yEnableChangedNotification) {
			bool isEnabled = _htEnabledControls.ContainsKey(yControl);

			// The first matching branch wins, so a control matching several types gets only that
			// branch's events; unsubscribing uses the same order, so the same events are detached.
			if (yEnableChangedNotification == true && isEnabled == false) {
				if (yControl is TextBox) {
					(yControl as TextBox).TextChanged += new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is RichTextBox) {
					(yControl as RichTextBox).TextChanged += new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is TimeDropDown){ 
					(yControl as TimeDropDown).TextChanged += new System.EventHandler(OnNotifyChanged);
					(yControl as TimeDropDown).SelectedIndexChanged += new System.EventHandler(OnNotifyChanged);
					(yControl as TimeDropDown).SelectedValueChanged += new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is ComboBox){ 
					(yControl as ComboBox).TextChanged += new System.EventHandler(OnNotifyChanged);
					(yControl as ComboBox).SelectedIndexChanged += new System.EventHandler(OnNotifyChanged);
					(yControl as ComboBox).SelectedValueChanged += new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is CheckBox) {
					(yControl as CheckBox).CheckedChanged += new System.EventHandler(OnNotifyChanged);       
				}
				else if (yControl is RadioButton) {
					(yControl as RadioButton).CheckedChanged += new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is Tools.NumericUpDownExt) {
					(yControl as Tools.NumericUpDownExt).ValueChanged += new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is NumericUpDown) {
					(yControl as NumericUpDown).ValueChanged += new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is DateTimePicker) {
					(yControl as DateTimePicker).ValueChanged += new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is IChangedNotifier) {
					(yControl as IChangedNotifier).ChangedNotification += new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is IDropDownEventNotifier) {
					(yControl as IDropDownEventNotifier).SelectionChangeCommitted += new System.EventHandler(OnNotifyChanged);
					(yControl as IDropDownEventNotifier).TextChanged += new System.EventHandler(OnNotifyChanged);
				}
				// Recorded even when no branch matched, in which case Get reports true although
				// nothing is subscribed.
				_htEnabledControls[yControl] = null;
			}

			else if (yEnableChangedNotification == false && isEnabled == true) {
				// Each -= builds a new delegate for the same target and method; delegate equality
				// lets it remove the earlier subscription.
				if (yControl is TextBox) {
					(yControl as TextBox).TextChanged -= new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is RichTextBox) {
					(yControl as RichTextBox).TextChanged -= new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is TimeDropDown){ 
					(yControl as TimeDropDown).TextChanged -= new System.EventHandler(OnNotifyChanged);
					(yControl as TimeDropDown).SelectedIndexChanged -= new System.EventHandler(OnNotifyChanged);
					(yControl as TimeDropDown).SelectedValueChanged -= new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is ComboBox){ 
					(yControl as ComboBox).TextChanged -= new System.EventHandler(OnNotifyChanged);
					(yControl as ComboBox).SelectedIndexChanged -= new System.EventHandler(OnNotifyChanged);
					(yControl as ComboBox).SelectedValueChanged -= new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is CheckBox) {
					(yControl as CheckBox).CheckedChanged -= new System.EventHandler(OnNotifyChanged);       
				}
				else if (yControl is RadioButton) {
					(yControl as RadioButton).CheckedChanged -= new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is Tools.NumericUpDownExt) {
					(yControl as Tools.NumericUpDownExt).ValueChanged -= new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is NumericUpDown) {
					(yControl as NumericUpDown).ValueChanged -= new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is DateTimePicker) {
					(yControl as DateTimePicker).ValueChanged -= new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is IChangedNotifier) {
					(yControl as IChangedNotifier).ChangedNotification -= new System.EventHandler(OnNotifyChanged);
				}
				else if (yControl is IDropDownEventNotifier) {
					(yControl as IDropDownEventNotifier).SelectionChangeCommitted -= new System.EventHandler(OnNotifyChanged);
					(yControl as IDropDownEventNotifier).TextChanged -= new System.EventHandler(OnNotifyChanged);
				}
				if (_htEnabledControls.ContainsKey(yControl)) {
					_htEnabledControls.Remove(yControl);
				}
				
			}
		}
		
		
		/// <summary>
		/// The designer offers the extender property only on types accepted here; the list mirrors
		/// the branches in SetChangedNotification.
		/// </summary>
		public bool CanExtend(object extendee) {
			bool erg = false;
			try {
				if (extendee is TextBox
					|| extendee is RichTextBox
					|| extendee is TimeDropDown
					|| extendee is ComboBox
					|| extendee is CheckBox
					|| extendee is RadioButton
					|| extendee is DateTimePicker
					|| extendee is NumericUpDown
					|| extendee is Tools.NumericUpDownExt
					|| extendee is IChangedNotifier
					|| extendee is IDropDownEventNotifier
					) {
					erg = true;
				}
			} catch {
				erg = false;
			}
			return erg;
		}
		////////////////////////////////////////////////////
		// Methoden - zum Überschreiben
		protected virtual void OnNotifyChanged(object sender, System.EventArgs e) {
			// Events arriving while disabled are dropped, not queued, so nothing fires when
			// notification is re-enabled.
			if (_notificationEnabled) {
				this.RaiseNotifyChanged(sender);
			}
		}
		protected virtual void RaiseNotifyChanged(object sender) {
			// Looks up the combined delegate stored under the key; it is null when no handler is
			// attached. The original sender is passed on, but the arguments are replaced with
			// EventArgs.Empty.
			ChangedNotificationHandler h = this.Events[_eventKeyNotifyChanged] as ChangedNotificationHandler;
			if (h != null) {
				h.Invoke(sender, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Verschicke eine changed Notification - z.B. wenn man vergessen hat
		/// </summary>
		public void SendNotificationChanged(object ySender) {
			// Raises the event regardless of the enabled flag and the push count.
			this.RaiseNotifyChanged(ySender);
		}
	}
	

}

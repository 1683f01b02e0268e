/*
 * An extender provider that adds two properties to controls: a StatifyFont flag for container-like
 * controls and a per-control FontStyle. Setting a style for a control stores it in a state object
 * and hooks that control's events; with the current switches only ParentChanged is hooked. Each
 * parent change updates a child-to-parent map and a parent-to-children map, hooking every ancestor
 * along the way. It then reapplies the stored style to the control and recurses into that
 * control's tracked children. When a parent loses its last tracked child, it is unhooked and the
 * unlinking continues up the chain.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms
{
	[ProvideProperty("StatifyFont", typeof(Control))]
	[ProvideProperty("FontStyleStatified", typeof(Control))]
	public class FontStatifier : System.ComponentModel.Component, IExtenderProvider
	{
		/// <summary>
		/// Holds the assigned style for a single control; its Dispose does nothing.
		/// </summary>
		private class FontStatifierControlState : IDisposable
		{
			private FontStyle _assignedStyle;

			public FontStyle AssignedStyle
			{
				get
				{
					return _assignedStyle;
				}
				set
				{
					_assignedStyle = value;
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion
		}

		/// <summary>
		/// With these switch values, only ParentChanged is hooked, fonts are never set from
		/// HandleCreated or FontChanged, the form check is skipped, and the font is reassigned even
		/// when its style already matches.
		/// </summary>
		private static bool TRACK_PARENT = true;
		private static bool TRACK_HANDLE_CREATED = false;
		private static bool CHECK_FORM = false;

		private static bool SET_FONT_ONLY_IF_CHANGED = false;
		private static bool TRACK_CHANGED_FONT = false;

		/// <summary>
		/// Used as a set of container controls; a key's presence means StatifyFont is enabled for
		/// that control.
		/// </summary>
		private System.Collections.Hashtable _htEnabledByControl = new Hashtable();
		/// <summary>
		/// An entry exists for a control once SetFontStyleStatified has been called for it, even
		/// when the style is Regular.
		/// </summary>
		private System.Collections.Hashtable _htStateByControl = new Hashtable();

		/// <summary>
		/// Stores the last parent seen for each tracked control, which HandleParentChanged compares
		/// against the current Parent to detect a move.
		/// </summary>
		private System.Collections.Hashtable _htParentsByControl = new Hashtable();

		/// <summary>
		/// Maps each parent to a List&lt;Control&gt; of its tracked children; the entry is removed
		/// once the list becomes empty.
		/// </summary>
		private System.Collections.Hashtable _htControlListByParent = new Hashtable();

		private System.Collections.Hashtable _htLinkedControls = new Hashtable();
		/// <summary>
		/// These three sets record exactly which events each linked control was hooked to, so
		/// unlinking removes only those handlers.
		/// </summary>
		private System.Collections.Hashtable _htLinkedControlsForHandleCreatedEvents = new Hashtable();
		private System.Collections.Hashtable _htLinkedControlsForFontChangedEvents = new Hashtable();
		private System.Collections.Hashtable _htLinkedControlsForParentChangedEvents = new Hashtable();

		/// <summary>
		/// Marks controls whose Font this component is currently assigning, so the FontChanged
		/// handler ignores the events caused by those assignments.
		/// </summary>
		private Hashtable _htControlsForIgnoreFontChanged = new Hashtable();

		private System.ComponentModel.Container components = null;

		public FontStatifier(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public FontStatifier()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				foreach (DictionaryEntry dictionaryEntry in _htStateByControl)
				{
					FontStatifierControlState state = dictionaryEntry.Value as FontStatifierControlState;

					if (state != null)
					{
						state.Dispose();
					}
				}
				_htStateByControl.Clear();

				// The loop iterates over a copy of the keys because EntlinkeControlForEvents
				// removes entries from _htLinkedControls while it runs.
				foreach (Control controlLinked in new ArrayList(_htLinkedControls.Keys))
				{
					EntlinkeControlForEvents(controlLinked);
				}
				_htLinkedControls.Clear();

				_htParentsByControl.Clear();

				foreach (DictionaryEntry dictionaryEntry in _htControlListByParent)
				{
					System.Collections.IList controlList = dictionaryEntry.Value as System.Collections.Generic.List<Control>;

					if (controlList != null)
					{
						controlList.Clear();
					}
				}
				_htControlListByParent.Clear();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		[DefaultValue(false)]
		public void SetStatifyFont(Control yControl, bool yEnabled)
		{
			// Controls that are not container-like are silently ignored, and the getter reports
			// false for them.
			if (IsDefactoContainerControl(yControl))
			{
				if (yEnabled)
				{
					_htEnabledByControl[yControl] = null;
				}
				else
				{
					if (_htEnabledByControl.Contains(yControl))
					{
						_htEnabledByControl.Remove(yControl);
					}
				}
			}
		}

		[DefaultValue(false)]
		public bool GetStatifyFont(Control yControl)
		{
			if (IsDefactoContainerControl(yControl))
			{
				return _htEnabledByControl.ContainsKey(yControl);
			}
			else
			{
				return false;
			}
		}

		[Category("Appearance")]
		[DefaultValue(typeof(FontStyle), "Regular")]
		public FontStyle GetFontStyleStatified(Control yControl)
		{
			FontStyle result = FontStyle.Regular;

			// A control without stored state reports Regular.
			FontStatifierControlState state = _htStateByControl[yControl] as FontStatifierControlState;

			if (state != null)
			{
				result = state.AssignedStyle;
			}

			return result;
		}

		[Category("Appearance")]
		[DefaultValue(typeof(FontStyle), "Regular")]
		public void SetFontStyleStatified(Control yControl, FontStyle yFontStyle)
		{
			FontStatifierControlState state = _htStateByControl[yControl] as FontStatifierControlState;

			if (state == null)
			{
				state = new FontStatifierControlState();

				_htStateByControl[yControl] = state;
			}

			if (state.AssignedStyle != yFontStyle)
			{
				state.AssignedStyle = yFontStyle;
			}

			// Linking runs HandleParentChanged immediately, so a control that already has a parent
			// gets its style applied during this setter.
			VerlinkeControlForEvents(yControl);
		}

		private void SetStatifiedFontByControl(Control yControl, bool yCheckForm, bool yReapplyParentFont)
		{
			FontStatifierControlState state = _htStateByControl[yControl] as FontStatifierControlState;

			if (state != null)
			{
				SetStatifiedFontByFontStyle(yControl, state.AssignedStyle, yCheckForm, yReapplyParentFont);
			}
		}

		private void SetStatifiedFontByFontStyle(Control yControl, FontStyle yFontStyle, bool yCheckForm, bool yReapplyParentFont)
		{
			if (!CALNETECRunMode.Active)
			{
				return;
			}

			// Every shown caller passes CHECK_FORM, so this check is currently skipped.
			if (yCheckForm)
			{
				if (yControl.FindForm() == null)
				{
					return;
				}
			}

			// Because SET_FONT_ONLY_IF_CHANGED is false, this condition is always true and the
			// font is assigned on every call.
			if (!SET_FONT_ONLY_IF_CHANGED || yControl.Font.Style != yFontStyle)
			{
				// The finally block unmarks the control even when the font assignment throws.
				_htControlsForIgnoreFontChanged[yControl] = null;

				try
				{
					if (yReapplyParentFont && yControl.Parent != null)
					{
						// Resetting Font to null makes the control take its parent's font again,
						// so the style is applied starting from the inherited font rather than
						// from a font this component set earlier.
						yControl.Font = null;
					}

					Font yFont = FontDisposer.StaticDisposerForCurrentThread.SubstituteByPrototypeAndFontStyle(yControl.Font, yFontStyle);
					yControl.Font = yFont;

				}
				catch (Exception yE)
				{
					// Errors are logged and swallowed; the control may be left with the inherited
					// font from the reset above.
					DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(yE));
				}
				finally
				{
					_htControlsForIgnoreFontChanged.Remove(yControl);
				}
			}
		}

		/// <summary>
		/// ContainerControl covers forms and user controls; Panel and GroupBox are accepted as
		/// well.
		/// </summary>
		private bool IsDefactoContainerControl(Control yControl)
		{
			if (yControl == null)
			{
				return false;
			}

			if (yControl is ContainerControl)
			{
				return true;
			}
			else if (yControl is Panel)
			{
				return true;
			}
			else if (yControl is UserControl)
			{
				return true;
			}
			else if (yControl is GroupBox)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private void VerlinkeControlForEvents(Control yControl)
		{
			// Linking is idempotent: a control that is already linked is skipped completely.
			if (!_htLinkedControls.ContainsKey(yControl))
			{
				_htLinkedControls[yControl] = null;

				if (TRACK_HANDLE_CREATED)
				{
					if (!_htLinkedControlsForHandleCreatedEvents.ContainsKey(yControl))
					{
						_htLinkedControlsForHandleCreatedEvents[yControl] = null;
						yControl.HandleCreated += new EventHandler(yControl_HandleCreated);
					}
				}

				if (TRACK_CHANGED_FONT)
				{
					if (!_htLinkedControlsForFontChangedEvents.ContainsKey(yControl))
					{
						_htLinkedControlsForFontChangedEvents[yControl] = null;
						yControl.FontChanged += new EventHandler(yControl_FontChanged);
					}
				}

				if (TRACK_PARENT)
				{
					if (!_htLinkedControlsForParentChangedEvents.ContainsKey(yControl))
					{
						_htLinkedControlsForParentChangedEvents[yControl] = null;
						yControl.ParentChanged += new EventHandler(yControl_ParentChanged);
						// Runs immediately so the current parent chain is recorded without waiting
						// for the parent to change.
						HandleParentChanged(yControl);
					}
				}
			}
		}

		/// <summary>
		/// A control that is not linked is left untouched.
		/// </summary>
		private void EntlinkeControlForEvents(Control yControl)
		{
			if (_htLinkedControls.ContainsKey(yControl))
			{
				_htLinkedControls.Remove(yControl);

				if (_htLinkedControlsForHandleCreatedEvents.ContainsKey(yControl))
				{
					_htLinkedControlsForHandleCreatedEvents.Remove(yControl);
					yControl.HandleCreated -= new EventHandler(yControl_HandleCreated);
				}

				if (_htLinkedControlsForFontChangedEvents.ContainsKey(yControl))
				{
					_htLinkedControlsForFontChangedEvents.Remove(yControl);
					yControl.FontChanged -= new EventHandler(yControl_FontChanged);
				}

				if (_htLinkedControlsForParentChangedEvents.ContainsKey(yControl))
				{
					_htLinkedControlsForParentChangedEvents.Remove(yControl);
					yControl.ParentChanged -= new EventHandler(yControl_ParentChanged);
				}
			}
		}

		private System.Collections.Generic.List<Control> GetControlsByParent(Control yParent)
		{
			System.Collections.Generic.List<Control> result = _htControlListByParent[yParent] as System.Collections.Generic.List<Control>;

			if (result == null)
			{
				// The list is created lazily and stored, so later calls for the same parent return
				// the same list.
				result = new System.Collections.Generic.List<Control>();

				_htControlListByParent[yParent] = result;
			}

			return result;
		}

		private Control GetParentByControl(Control yControl)
		{
			return _htParentsByControl[yControl] as Control;
		}

		private void VerlinkeNewParent(Control yControl)
		{
		}

		private void HandleFontChanged(Control yControl)
		{
			// Only direct children that have stored state are updated; they are reached only when
			// FontChanged is hooked.
			foreach (Control control in yControl.Controls)
			{
				if (_htStateByControl[control] is FontStatifierControlState)
				{
					SetStatifiedFontByControl(control, CHECK_FORM, true);
				}
			}
		}

		private void yControl_ParentChanged(object sender, EventArgs e)
		{
			HandleParentChanged(sender as Control);
		}

		private void yControl_FontChanged(object sender, EventArgs e)
		{
			Control control = sender as Control;

			if (control != null)
			{
				if (!_htControlsForIgnoreFontChanged.ContainsKey(control))
				{
					HandleFontChanged(control);
				}
			}
		}

		private void yControl_HandleCreated(object sender, EventArgs e)
		{
			// While parent tracking is on, this handler does nothing, because the parent-change
			// path already applies the style.
			if (!TRACK_PARENT)
			{
				Control control = sender as Control;

				if (control != null)
				{
					SetStatifiedFontByControl(control, CHECK_FORM, false);
				}
			}
		}

		private void HandleParentChanged(Control yControl)
		{
			if (yControl == null)
			{
				return;
			}

			try
			{
				// Example: a Bold label L in panel P on form F. Linking L records L to P, hooks P,
				// adds L to P's list and records P to F; later, moving P triggers this method for
				// P, which recurses into L and reapplies Bold on top of the font L now inherits.
				Control controlOldParent = GetParentByControl(yControl);
				Control controlNewParent = yControl.Parent;

				if (controlOldParent != controlNewParent)
				{
					if (controlOldParent != null)
					{
						EntlinkeParent(yControl, controlOldParent);
					}

					if (controlNewParent != null)
					{
						VerlinkeParent(yControl, controlNewParent);
					}
				}

				FontStatifierControlState state = _htStateByControl[yControl] as FontStatifierControlState;

				if (state != null)
				{
					SetStatifiedFontByFontStyle(yControl, state.AssignedStyle, CHECK_FORM, true);
				}

				// Tracked children usually keep the same parent, so for them the recursion only
				// reapplies their fonts.
				System.Collections.IList controlList = _htControlListByParent[yControl] as System.Collections.IList;
				if (controlList != null)
				{
					foreach (Control control in controlList)
					{
						HandleParentChanged(control);
					}
				}
			}
			catch (Exception yE)
			{
				// Exceptions are logged rather than thrown out of the ParentChanged handler.
				DebugLogE.WriteLine(yE.ToString());
			}
		}

		private void EntlinkeParent(Control yControl, Control yParent)
		{
			if (yControl == null)
			{
				return;
			}

			if (yParent == null)
			{
				return;
			}

			_htParentsByControl.Remove(yControl);

			System.Collections.Generic.List<Control> controlList = _htControlListByParent[yParent] as System.Collections.Generic.List<Control>;

			if (controlList != null)
			{
				if (controlList.Contains(yControl))
				{
					controlList.Remove(yControl);
				}

				// An emptied parent is unhooked and then removed from its own parent's list, so
				// ancestors stay hooked only while they lead to a tracked child.
				if (controlList.Count <= 0)
				{
					_htControlListByParent.Remove(yParent);

					EntlinkeControlForEvents(yParent);

					Control ctrlParent = GetParentByControl(yParent);

					if (ctrlParent != null)
					{
						EntlinkeParent(yParent, ctrlParent);
					}
				}
			}
		}

		private void VerlinkeParent(Control yControl, Control yParent)
		{
			if (yControl == null)
			{
				return;
			}

			if (yParent == null)
			{
				return;
			}

			// The map is updated before the parent is hooked, so a HandleParentChanged triggered
			// during hooking sees the new parent.
			_htParentsByControl[yControl] = yParent;

			VerlinkeControlForEvents(yParent);

			System.Collections.IList controlList = GetControlsByParent(yParent);

			if (!controlList.Contains(yControl))
			{
				controlList.Add(yControl);
			}

			// The recursion climbs until it reaches a control with no parent, linking each level
			// on the way.
			if (yParent.Parent != null)
			{
				VerlinkeParent(yParent, yParent.Parent);
			}
		}

		#region IExtenderProvider Members

		public bool CanExtend(object extendee)
		{
			// Every control is offered both properties, though StatifyFont takes effect only on
			// container-like controls.
			if (extendee is Control)
			{
				return true;
			}

			return false;
		}
		#endregion
	}
}

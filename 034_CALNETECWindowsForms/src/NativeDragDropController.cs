/*
 * Lets any control except a RichTextBox opt into drag-and-drop handling through an extender
 * property. It republishes that control's drag events as this component's own DragEnter, DragOver,
 * DragDrop and DragLeave events, each carrying NativeDragDropEventArgs. Turning the property on
 * sets AllowDrop and creates a private ManagedDropTarget that subscribes to the control's four
 * drag events. Turning it off disposes that target, which unsubscribes them. Two hashtables map
 * controls to targets and back, and the property getter answers from them. While Enabled is false,
 * the controller's events are not raised.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using APIsStructs = CALNETEC.Windows.Forms.APIsStructs;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.IO;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Ein Component das NativeDragDrop unterstützt und dieses Drag&Drop fähigen
	/// Controls zur Verfügung stellt
	/// </summary>
	[ProvideProperty("HandleDragDrop", typeof(Control)), ToolboxBitmap(typeof(NativeDragDropController))]
	public class NativeDragDropController: System.ComponentModel.Component, IExtenderProvider
	{
		
		/// <summary>
		/// Erforderliche Designervariable
		/// </summary>
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// Builds drop arguments from whatever the clipboard currently holds, with key state, X and
		/// Y all 0 and Copy as the allowed effect. The result can go to the same handlers as a real
		/// drop.
		/// </summary>
		public static NativeDragDropEventArgs SimulateDropFromClipboardPaste()
		{
			return new NativeDragDropEventArgs(new NativeDragDropDataObjectWrapper(Clipboard.GetDataObject()),0,0,0,DragDropEffects.Copy);
		}

		/// <summary>
		/// Adding itself to the designer container means disposing the container also disposes this
		/// controller.
		/// </summary>
		public NativeDragDropController(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public NativeDragDropController()
		{
			//
			// Erforderlich für die Windows.Forms-Klassenstruktur
			//
			InitializeComponent();
		}
		/// <summary>
		/// Bereinigt alle verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}

				// Disposing a target unsubscribes it from its control. Both maps are then cleared,
				// so no control is still reported as handled.
				foreach(ManagedDropTarget yTarget in _htControlsByDropTarget.Keys)
				{
					yTarget.Dispose();
				}
				_htControlsByDropTarget.Clear();
				_htDropTargetsByControl.Clear();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Event-Handling

		/// <summary>
		/// Handlers are stored in the component's EventHandlerList under private key objects, one
		/// per event.
		/// </summary>
		public event NativeDragDropEventHandler DragOver
		{
			add{Events.AddHandler(_eventkeyDragOver,value);}
			remove{Events.RemoveHandler(_eventkeyDragOver,value);}
		}
		public event NativeDragDropEventHandler DragEnter
		{
			add{Events.AddHandler(_eventkeyDragEnter,value);}
			remove{Events.RemoveHandler(_eventkeyDragEnter,value);}
		}
		public event NativeDragDropEventHandler DragDrop
		{
			add{Events.AddHandler(_eventkeyDragDrop,value);}
			remove{Events.RemoveHandler(_eventkeyDragDrop,value);}
		}
		public event NativeDragDropEventHandler DragLeave
		{
			add{Events.AddHandler(_eventkeyDragLeave,value);}
			remove{Events.RemoveHandler(_eventkeyDragLeave,value);}
		}
		/// <summary>
		/// Subscribers are called only while Enabled is true. A handler may set the args' Effect,
		/// which the target copies back to the Windows Forms event on enter and over.
		/// </summary>
		protected void OnDragOver(object ySender, NativeDragDropEventArgs yArgs)
		{
			if(_enabled)
			{
				NativeDragDropEventHandler yHandler = Events[_eventkeyDragOver] as NativeDragDropEventHandler;
				if(yHandler != null) yHandler(ySender,yArgs);
			}
		}
		protected void OnDragEnter(object ySender, NativeDragDropEventArgs yArgs)
		{
			if(_enabled)
			{
				NativeDragDropEventHandler yHandler = Events[_eventkeyDragEnter] as NativeDragDropEventHandler;
				if(yHandler != null) yHandler(ySender,yArgs);
			}
		}
		protected void OnDragDrop(object ySender, NativeDragDropEventArgs yArgs)
		{
			if(_enabled)
			{
				NativeDragDropEventHandler yHandler = Events[_eventkeyDragDrop] as NativeDragDropEventHandler;
				if(yHandler != null) yHandler(ySender,yArgs);
			}
		}
		protected void OnDragLeave(object ySender, NativeDragDropEventArgs yArgs)
		{
			if(_enabled)
			{
				NativeDragDropEventHandler yHandler = Events[_eventkeyDragLeave] as NativeDragDropEventHandler;
				if(yHandler != null) yHandler(ySender,yArgs);
			}
		}

		private static Hashtable _htGeneralDropTargetsByControlHandle = new Hashtable();
		/// <summary>
		/// Kept in step with the reverse map below, so each handled control has exactly one
		/// ManagedDropTarget. GetHandleDragDrop answers from this table alone.
		/// </summary>
		private Hashtable _htDropTargetsByControl = new Hashtable();
		private Hashtable _htControlsByDropTarget = new Hashtable();


		/// <summary>
		/// Turns one control's drag events into controller events. Wrapper, allowed effect,
		/// position and key state are cached so that later events in the same drag can pass a full
		/// argument set.
		/// </summary>
		private class ManagedDropTarget:IDisposable
		{
			/// <summary>
			/// Used as a set of subscribed controls; its values are always null.
			/// </summary>
			private Hashtable _htLinkedControls = new Hashtable();
			private DragDropEffects _cachedAllowedEffect;
			private NativeDragDropController _parent;
			private Control _control;
			private int _cachedPTx;
			private int _cachedPTy;
			private uint _cachedKeyState;
			private NativeDragDropDataObjectWrapper _cachedWrapper;

			public ManagedDropTarget(NativeDragDropController yParent, Control yControl)
			{
				_parent = yParent;
				_control = yControl;
				VerlinkeEvents(yControl);
			}
			~ManagedDropTarget()
			{
			   Dispose(false);
			}
			/// <summary>
			/// The keys are copied first because EntlinkeEvents removes entries from the table
			/// being iterated.
			/// </summary>
			protected virtual void Dispose(bool yInDispose)
			{
				foreach(Control yCon in new ArrayList(_htLinkedControls.Keys))
				{
					EntlinkeEvents(yCon);
				}
				_control = null;
				_parent = null;
			}
			public void Dispose()
			{
				Dispose(true);
			}
			private void VerlinkeEvents(Control yControl)
			{
				lock(_htLinkedControls.SyncRoot)
				{
					// The check prevents a second subscription, which would raise each controller
					// event twice per drag event.
					if(!_htLinkedControls.ContainsKey(yControl))
					{
						_htLinkedControls[yControl] = null;
						yControl.DragOver += new DragEventHandler(yControl_DragOver);
						yControl.DragDrop += new DragEventHandler(yControl_DragDrop);
						yControl.DragEnter += new DragEventHandler(yControl_DragEnter);
						yControl.DragLeave += new EventHandler(yControl_DragLeave);
					}
				}
			}
			private void EntlinkeEvents(Control yControl)
			{
				lock(_htLinkedControls.SyncRoot)
				{
					if(_htLinkedControls.ContainsKey(yControl))
					{
						_htLinkedControls.Remove(yControl);
						// Removing a newly built delegate works because delegates for the same
						// method and target compare equal.
						yControl.DragOver -= new DragEventHandler(yControl_DragOver);
						yControl.DragDrop -= new DragEventHandler(yControl_DragDrop);
						yControl.DragEnter -= new DragEventHandler(yControl_DragEnter);
						yControl.DragLeave -= new EventHandler(yControl_DragLeave);
					}
				}
			}
			/// <summary>
			/// Windows Forms gives no drag data on leave, so the values cached by the last enter or
			/// over are reported. The cache is reset afterwards even if a handler threw.
			/// </summary>
			private void yControl_DragLeave(object sender, EventArgs e)
			{
				try
				{
					NativeDragDropEventArgs yArgs =
						new NativeDragDropEventArgs(_cachedWrapper,_cachedKeyState,_cachedPTx,_cachedPTy,_cachedAllowedEffect);
					_parent.OnDragLeave(_control,yArgs);
				}
				catch(Exception x)
				{
					// Exceptions are logged, not rethrown, so a failing handler does not escape
					// into the control's drag event.
					DebugLog.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(x));
				}
				_cachedAllowedEffect = DragDropEffects.None;
				_cachedWrapper = null;
			}

			/// <summary>
			/// Starts a drag session: the data is wrapped once and stored with the allowed effect
			/// so that DragOver can reuse them.
			/// </summary>
			private void yControl_DragEnter(object sender, DragEventArgs e)
			{
				try
				{
					_cachedWrapper = new NativeDragDropDataObjectWrapper(e.Data);
					_cachedAllowedEffect = e.AllowedEffect;
					_cachedPTx = e.X;
					_cachedPTy = e.Y;
					_cachedKeyState = (uint)e.KeyState;
					NativeDragDropEventArgs yArgs =
						new NativeDragDropEventArgs(_cachedWrapper,_cachedKeyState,_cachedPTx,_cachedPTy,_cachedAllowedEffect);
					_parent.OnDragEnter(_control,yArgs);
					// Hands the effect a handler chose back to Windows Forms for this drag.
					e.Effect = yArgs.Effect;
				}
				catch(Exception x)
				{
					DebugLog.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(x));
				}
			}

			/// <summary>
			/// Wraps the dropped data anew and passes e.AllowedEffect directly rather than the
			/// cached value. The cache is cleared afterwards, as on leave.
			/// </summary>
			private void yControl_DragDrop(object sender, DragEventArgs e)
			{
				try
				{
					//Siehe OLE-DropSouce Drokumentation fürs Cached-Verzeichnis
					_cachedWrapper = new NativeDragDropDataObjectWrapper(e.Data);
					_cachedPTx = e.X;
					_cachedPTy = e.Y;
					_cachedKeyState = (uint)e.KeyState;

					NativeDragDropEventArgs yArgs =
						new NativeDragDropEventArgs(_cachedWrapper,_cachedKeyState,_cachedPTx,_cachedPTy,e.AllowedEffect);
					_parent.OnDragDrop(_control,yArgs);
				}
				catch(Exception x)
				{
					DebugLog.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(x));
				}
				_cachedAllowedEffect = DragDropEffects.None;
				_cachedWrapper = null;
			}

			/// <summary>
			/// Refreshes only position and key state, while wrapper and allowed effect stay as
			/// cached at enter. An over with no preceding enter therefore passes a null wrapper and
			/// None.
			/// </summary>
			private void yControl_DragOver(object sender, DragEventArgs e)
			{
				try
				{
					_cachedPTx = e.X;
					_cachedPTy = e.Y;
					_cachedKeyState = (uint)e.KeyState;

					NativeDragDropEventArgs yArgs =
						new NativeDragDropEventArgs(_cachedWrapper,_cachedKeyState,_cachedPTx,_cachedPTy,_cachedAllowedEffect);
					_parent.OnDragOver(_control,yArgs);
					e.Effect = yArgs.Effect;
				}
				catch(Exception x)
				{
					DebugLog.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(x));
				}
			}

		}

		#endregion

		#region Implementierung der IExtenderProvider

		/// <summary>
		/// Every Control except a RichTextBox can receive the HandleDragDrop property.
		/// </summary>
		public bool CanExtend(object extendee)
		{
			if(extendee is System.Windows.Forms.RichTextBox) return false;
			if(extendee is Control) return true;
			return false;
		}

		/// <summary>
		/// True only while a drop target exists for the control; AllowDrop is not consulted.
		/// </summary>
		[Description("Wenn TRUE, werden DragDrop-Ereignisse behandelt."),DefaultValue(false)]
		public bool GetHandleDragDrop(Control yControl)
		{
			return _htDropTargetsByControl.ContainsKey(yControl);
		}
	
		[Description("Wenn TRUE, werden DragDrop-Ereignisse behandelt."),DefaultValue(false)]
		public void SetHandleDragDrop(Control yControl, bool yEnableDrapDrop)
		{
			// Setting true twice is harmless because VerlinkeControl does nothing for an already
			// mapped control.
			if(yEnableDrapDrop)
			{
				VerlinkeControl(yControl);
			}
			else
			{
				EntlinkeControl(yControl);
			}
		}

		#endregion

		#region ManagedDropTargetLinking
		private void VerlinkeControl(Control yControl)
		{
			if(!_htDropTargetsByControl.ContainsKey(yControl))
			{
				// AllowDrop must be true for Windows Forms to raise drag events. Unlinking does
				// not set it back.
				if(!yControl.AllowDrop)
				{
					yControl.AllowDrop = true;
				}
				ManagedDropTarget yManDT = new ManagedDropTarget(this,yControl);

				_htControlsByDropTarget[yManDT] = yControl;
				_htDropTargetsByControl[yControl] = yManDT;
			}
		}
		/// <summary>
		/// A control that was never linked yields null from the table and is ignored.
		/// </summary>
		private void EntlinkeControl(Control yControl)
		{
			ManagedDropTarget yManagedDropTarget = _htDropTargetsByControl[yControl] as ManagedDropTarget;
			if(yManagedDropTarget != null)
			{
				yManagedDropTarget.Dispose();
				_htDropTargetsByControl.Remove(yControl);
				_htControlsByDropTarget.Remove(yManagedDropTarget);
			}
		}
		#endregion

		#region Properties
		[Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("Behavior"),DefaultValue(true)]
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
			}
		}
		#endregion

		#region Data
		/// <summary>
		/// Checked on every raise, so a change takes effect from the next drag event.
		/// </summary>
		private bool _enabled = true;
		private object _eventkeyDragEnter = new object();
		private object _eventkeyDragOver = new object();
		private object _eventkeyDragDrop = new object();
		private object _eventkeyDragLeave = new object();

		#endregion
	}
}

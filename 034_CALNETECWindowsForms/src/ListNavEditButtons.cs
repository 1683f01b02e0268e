using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Eine Gruppe von Buttons zur Navigation in bzw. Manipulation von Listen
	/// </summary>
	public class ListNavEditButtons : PELMETRAUserControl, ISupportInitialize
	{
		object _eventKeyButtonDeleteClicked = new Object();
		object _eventKeyButtonAddClicked = new Object();
		object _eventKeyButtonInsertClicked = new Object();
		object _eventKeyButtonDownClicked = new Object();
		object _eventKeyButtonUpClicked = new Object();

		private System.Windows.Forms.Button btUp;
		private System.Windows.Forms.Button btDown;
		private System.Windows.Forms.Button btInsert;
		private System.Windows.Forms.Button btAdd;
		private System.Windows.Forms.Button btDelete;
		private System.Windows.Forms.ContextMenu ctxShortCuts;
		private System.Windows.Forms.MenuItem miAdd;
		private System.Windows.Forms.MenuItem miInsert;
		private System.Windows.Forms.MenuItem miMoveUp;
		private System.Windows.Forms.MenuItem miMoveDown;
		private System.Windows.Forms.MenuItem miDelete;
		private System.Windows.Forms.MenuItem miSep1;
		private System.Windows.Forms.MenuItem miSep2;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.ImageList imgList;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Gap in pixels from one button's top to the next. Docked left or right, the layout may
		/// shrink it to fit the height, but this field keeps the requested value.
		/// </summary>
		private int _verticalDelta = 24;
		private int _wishedVerticalDelta = 24;
		private bool _enabledUp = true;
		private bool _enabledDown = true;
		private bool _enabledInsert = true;
		private bool _enabledAdd = true;
		private bool _enabledDelete = true;
		private bool _visibleUpDown = true;
		private bool _visibleInsert = true;
		private bool _visibleAdd = true;
		private bool _visibleDelete = true;
		private bool _readOnly = false;
		/// <summary>
		/// Nesting depth of BeginUpdate/BeginInit. While it is above zero, enabling, visibility and
		/// layout changes are only recorded in the fields, not applied.
		/// </summary>
		private int _updatingCount = 0;
 
		/// <summary>
		/// Initialisiert eine neue Instanz von ListNavEditButtons
		/// </summary>
		public ListNavEditButtons()
		{
			InitializeComponent();

			// A transparent BackColor is only accepted once this style is set; setting the colour
			// first would throw.
			SetStyle( ControlStyles.SupportsTransparentBackColor, true );
			this.BackColor = Color.Transparent;

			// Moves the buttons to the positions the visibility flags call for. When not docked
			// left or right, it also shrinks the control to the height of the stack.
			PerformButtonLayout();
		}

		/// <summary>
		/// Räumt alle belegten Ressourcen auf
		/// </summary>
		/// <param name="disposing">Bei true werden alle verwaltete Ressourcen aufgeräumt; ansonsten nur nicht verwaltete</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListNavEditButtons));
			this.btUp = new System.Windows.Forms.Button();
			this.btDown = new System.Windows.Forms.Button();
			this.btInsert = new System.Windows.Forms.Button();
			this.btAdd = new System.Windows.Forms.Button();
			this.btDelete = new System.Windows.Forms.Button();
			this.ctxShortCuts = new System.Windows.Forms.ContextMenu();
			this.miAdd = new System.Windows.Forms.MenuItem();
			this.miInsert = new System.Windows.Forms.MenuItem();
			this.miSep1 = new System.Windows.Forms.MenuItem();
			this.miMoveUp = new System.Windows.Forms.MenuItem();
			this.miMoveDown = new System.Windows.Forms.MenuItem();
			this.miSep2 = new System.Windows.Forms.MenuItem();
			this.miDelete = new System.Windows.Forms.MenuItem();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.imgList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// btUp
			// 
			this.btUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btUp.ImageKey = "Up";
			this.btUp.ImageList = this.imgList;
			this.btUp.Location = new System.Drawing.Point(4, 48);
			this.btUp.Name = "btUp";
			this.btUp.Size = new System.Drawing.Size(18, 18);
			this.btUp.TabIndex = 0;
			this.btUp.TabStop = false;
			this.toolTip.SetToolTip(this.btUp, "Aktuellen Eintrag eins hinauf");
			this.btUp.Click += new System.EventHandler(this.btUp_Click);
			// 
			// btDown
			// 
			this.btDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btDown.ImageKey = "Down";
			this.btDown.ImageList = this.imgList;
			this.btDown.Location = new System.Drawing.Point(4, 72);
			this.btDown.Name = "btDown";
			this.btDown.Size = new System.Drawing.Size(18, 18);
			this.btDown.TabIndex = 0;
			this.btDown.TabStop = false;
			this.toolTip.SetToolTip(this.btDown, "Aktuellen Eintrag eins hinunter");
			this.btDown.Click += new System.EventHandler(this.btDown_Click);
			// 
			// btInsert
			// 
			this.btInsert.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btInsert.ImageKey = "Insert";
			this.btInsert.ImageList = this.imgList;
			this.btInsert.Location = new System.Drawing.Point(4, 24);
			this.btInsert.Name = "btInsert";
			this.btInsert.Size = new System.Drawing.Size(18, 18);
			this.btInsert.TabIndex = 0;
			this.btInsert.TabStop = false;
			this.toolTip.SetToolTip(this.btInsert, "Eintrag vor dem aktuellen Eintrag einfügen");
			this.btInsert.Click += new System.EventHandler(this.btInsert_Click);
			// 
			// btAdd
			// 
			this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btAdd.ImageKey = "Add";
			this.btAdd.ImageList = this.imgList;
			this.btAdd.Location = new System.Drawing.Point(4, 0);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(18, 18);
			this.btAdd.TabIndex = 0;
			this.btAdd.TabStop = false;
			this.toolTip.SetToolTip(this.btAdd, "Eintrag am Ende der Liste hinzufügen");
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// btDelete
			// 
			this.btDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btDelete.ImageKey = "Delete";
			this.btDelete.ImageList = this.imgList;
			this.btDelete.Location = new System.Drawing.Point(4, 96);
			this.btDelete.Name = "btDelete";
			this.btDelete.Size = new System.Drawing.Size(18, 18);
			this.btDelete.TabIndex = 0;
			this.btDelete.TabStop = false;
			this.toolTip.SetToolTip(this.btDelete, "Aktuellen Eintrag löschen");
			this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
			// 
			// ctxShortCuts
			// 
			this.ctxShortCuts.MenuItems.AddRange(new MenuItem[] {this.miAdd,
				this.miInsert,
				this.miSep1,
				this.miMoveUp,
				this.miMoveDown,
				this.miSep2,
				this.miDelete});
			// 
			// miAdd
			// 
			this.miAdd.Index = 0;
			this.miAdd.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.miAdd.Text = "neu Anfügen";
			this.miAdd.Click += new System.EventHandler(this.miAdd_Click);
			// 
			// miInsert
			// 
			this.miInsert.Index = 1;
			this.miInsert.Shortcut = System.Windows.Forms.Shortcut.CtrlIns;
			this.miInsert.Text = "neu Einfügen";
			this.miInsert.Click += new System.EventHandler(this.miInsert_Click);
			// 
			// miSep1
			// 
			this.miSep1.Index = 2;
			this.miSep1.Text = "-";
			// 
			// miMoveUp
			// 
			this.miMoveUp.Index = 3;
			this.miMoveUp.Text = "Hinauf";
			this.miMoveUp.Click += new System.EventHandler(this.miMoveUp_Click);
			// 
			// miMoveDown
			// 
			this.miMoveDown.Index = 4;
			this.miMoveDown.Text = "Hinunter";
			this.miMoveDown.Click += new System.EventHandler(this.miMoveDown_Click);
			// 
			// miSep2
			// 
			this.miSep2.Index = 5;
			this.miSep2.Text = "-";
			// 
			// miDelete
			// 
			this.miDelete.Index = 6;
			this.miDelete.Shortcut = System.Windows.Forms.Shortcut.CtrlDel;
			this.miDelete.Text = "Löschen";
			this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
			// 
			// imgList
			// 
			this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
			this.imgList.TransparentColor = System.Drawing.Color.Transparent;
			this.imgList.Images.SetKeyName(0, "Insert");
			this.imgList.Images.SetKeyName(1, "Add");
			this.imgList.Images.SetKeyName(2, "Down");
			this.imgList.Images.SetKeyName(3, "Up");
			this.imgList.Images.SetKeyName(4, "Delete");
			// 
			// ListNavEditButtons
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ContextMenu = this.ctxShortCuts;
			this.Controls.Add(this.btAdd);
			this.Controls.Add(this.btInsert);
			this.Controls.Add(this.btUp);
			this.Controls.Add(this.btDown);
			this.Controls.Add(this.btDelete);
			this.Name = "ListNavEditButtons";
			this.Size = new System.Drawing.Size(24, 128);
			this.ResumeLayout(false);

		}
 
#region EventHandler

		/// <summary>
		/// Bubbled die Ereignisse des Hinauf-Button
		/// </summary>
		public event EventHandler ButtonUpClicked
		{
			add { Events.AddHandler( _eventKeyButtonUpClicked, value ); }
			remove { Events.RemoveHandler( _eventKeyButtonUpClicked, value ); }
		}

		/// <summary>
		/// Ermittelt ob bereits Ereignisse an den Hinauf-Button gebunden sind
		/// </summary>
		protected bool IsHookedButtonUpClicked()
		{
			return Events[ _eventKeyButtonUpClicked ] != null;
		}

		/// <summary>
		/// Löst das ButtonUp-Ereignis aus
		/// </summary>
		protected virtual void OnButtonUpClicked( object ySender, EventArgs yArgs )
		{
			EventHandler handler = Events[ _eventKeyButtonUpClicked ] as EventHandler;
			if( handler != null )
			{
				handler( ySender, yArgs );
			}
		}

		/// <summary>
		/// Bubbled die Ereignisse des Hinunter-Button
		/// </summary>
		public event EventHandler ButtonDownClicked
		{
			add { Events.AddHandler( _eventKeyButtonDownClicked, value ); }
			remove { Events.RemoveHandler( _eventKeyButtonDownClicked, value ); }
		}

		/// <summary>
		/// Ermittelt ob bereits Ereignisse an den Hinunter-Button gebunden sind
		/// </summary>
		protected bool IsHookedButtonDownClicked()
		{
			return Events[ _eventKeyButtonDownClicked ] != null;
		}

		/// <summary>
		/// Löst das ButtonDown-Ereignis aus
		/// </summary>
		protected virtual void OnButtonDownClicked( object ySender, EventArgs yArgs )
		{
			EventHandler handler = Events[ _eventKeyButtonDownClicked ] as EventHandler;
			if( handler != null )
			{
				handler( ySender, yArgs );
			}
		}

		/// <summary>
		/// Bubbled die Ereignisse des Einfügen-Button
		/// </summary>
		public event EventHandler ButtonInsertClicked
		{
			add { Events.AddHandler( _eventKeyButtonInsertClicked, value ); }
			remove { Events.RemoveHandler( _eventKeyButtonInsertClicked, value ); }
		}

		/// <summary>
		/// Ermittelt ob bereits Ereignisse an den Einfügen-Button gebunden sind
		/// </summary>
		protected bool IsHookedButtonInsertClicked()
		{
			return Events[ _eventKeyButtonInsertClicked ] != null;
		}

		/// <summary>
		/// Löst das ButtonInsert-Ereignis aus
		/// </summary>
		protected virtual void OnButtonInsertClicked( object ySender, EventArgs yArgs )
		{
			EventHandler handler = Events[ _eventKeyButtonInsertClicked ] as EventHandler;
			if( handler != null )
			{
				handler( ySender, yArgs );
			}
		}

		/// <summary>
		/// Bubbled die Ereignisse des Hinzufügen-Button
		/// </summary>
		public event EventHandler ButtonAddClicked
		{
			add { Events.AddHandler( _eventKeyButtonAddClicked, value ); }
			remove { Events.RemoveHandler( _eventKeyButtonAddClicked, value ); }
		}

		/// <summary>
		/// Ermittelt ob bereits Ereignisse an den Hinzufügen-Button gebunden sind
		/// </summary>
		protected bool IsHookedButtonAddClicked()
		{
			return Events[ _eventKeyButtonAddClicked ] != null;
		}

		/// <summary>
		/// Löst das ButtonAdd-Ereignis aus
		/// </summary>
		protected virtual void OnButtonAddClicked( object ySender, EventArgs yArgs )
		{
			EventHandler handler = Events[ _eventKeyButtonAddClicked ] as EventHandler;
			if( handler != null )
			{
				handler( ySender, yArgs );
			}
		}

		/// <summary>
		/// Bubbled die Ereignisse des Löschen-Button
		/// </summary>
		public event EventHandler ButtonDeleteClicked
		{
			add { Events.AddHandler( _eventKeyButtonDeleteClicked, value ); }
			remove { Events.RemoveHandler( _eventKeyButtonDeleteClicked, value ); }
		}

		/// <summary>
		/// Ermittelt ob bereits Ereignisse an den Löschen-Button gebunden sind
		/// </summary>
		protected bool IsHookedButtonDeleteClicked()
		{
			return Events[ _eventKeyButtonDeleteClicked ] != null;
		}

		/// <summary>
		/// Löst das ButtonDelete-Ereignis aus
		/// </summary>
		protected virtual void OnButtonDeleteClicked( object ySender, EventArgs yArgs )
		{
			EventHandler handler = Events[ _eventKeyButtonDeleteClicked ] as EventHandler;
			if( handler != null )
			{
				handler( ySender, yArgs );
			}
		}
#endregion EventHandler
 
#region Eigenschaften
		/// <summary>
		/// Liest oder setzt die Verfügbarkeit des Hinauf-Button
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( true ) ]
		[ Category( "Behavior" ) ]
		public bool EnabledUp
		{
			get { return _enabledUp; }
			set 
			{ 
				if( _enabledUp != value )
				{
					_enabledUp = value;
					// Only a real change re-applies the state, so repeated equal assignments from
					// EnableForAccessibleItems cause no work.
					XAbleControls();
				}
			}
		}
	
		/// <summary>
		/// Liest oder setzt die Verfügbarkeit des Hinunter-Button
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( true ) ]
		[ Category( "Behavior" ) ]
		public bool EnabledDown
		{
			get { return _enabledDown; }
			set 
			{ 
				if( _enabledDown != value )
				{
					_enabledDown = value;
					XAbleControls();
				}
			}
		}

		/// <summary>
		/// Liest oder setzt die Verfügbarkeit des Einfügen-Button
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( true ) ]
		[ Category( "Behavior" ) ]
		public bool EnabledInsert
		{
			get { return _enabledInsert; }
			set 
			{ 
				if( _enabledInsert != value )
				{
					_enabledInsert = value;
					XAbleControls();
				}
			}
		}

		/// <summary>
		/// Liest oder setzt die Verfügbarkeit des Hinzufügen-Button
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( true ) ]
		[ Category( "Behavior" ) ]
		public bool EnabledAdd
		{
			get { return _enabledAdd; }
			set 
			{ 
				if( _enabledAdd != value )
				{
					_enabledAdd = value;
					XAbleControls();
				}
			}
		}

		/// <summary>
		/// Liest oder setzt die Verfügbarkeit des Löschen-Button
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( true ) ]
		[ Category( "Behavior" ) ]
		public bool EnabledDelete
		{
			get { return _enabledDelete; }
			set 
			{ 
				if( _enabledDelete != value )
				{
					_enabledDelete = value;
					XAbleControls();
				}
			}
		}

		/// <summary>
		/// Liest oder setzt den Zustand ob die Buttons verfügbar sind 
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( false ) ]
		[ Category( "Behavior" ) ]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set 
			{ 
				if( _readOnly != value )
				{
					_readOnly = value;
					
					// ReadOnly is combined with each individual flag when the state is applied.
					// The individual flags are kept, so clearing ReadOnly restores the previous
					// per-button state.
					XAbleControls();
					// Called after the controls are updated, so overrides see the new enabled
					// state.
					OnReadOnlyChanged();
				}
			}
		}

		/// <summary>
		/// Schaltet die Buttons nach Zustand einer Liste
		/// </summary>
		/// <param name="yIndex">Index der Listeneinträg</param>
		/// <param name="yCount">Anzahl Listeneinträge</param>
		/// <param name="yCountLimit">Max. zulässiger Wert für yCount</param>
		public void EnableForAccessibleItems( int yIndex, int yCount, int yCountLimit )
		{
			// A negative limit means "no limit": it is replaced by int.MaxValue, so Insert and Add
			// then depend only on the index and are never blocked by the count.
			int countLimit = yCountLimit;
			if( countLimit < 0 )
			{
				countLimit = int.MaxValue;
			}
			// An index counts as valid only inside 0..yCount-1; an empty list (yCount 0) or an
			// index of -1 makes every index-based action unavailable.
			bool validIndex = yIndex >= 0 && yIndex < yCount;
			// The five setters below would each re-apply the enabled state. The update bracket
			// suppresses that, so it is applied once in EndUpdate.
			BeginUpdate();
			{
				// Example: index 0, count 3, limit 3 gives Delete and Down on, and Up, Insert and
				// Add off. Index -1 with count 0 gives only Add on.
				EnabledDelete = validIndex;
				EnabledInsert = validIndex && yCount < countLimit;
				// Needs no separate validity check: for an index of -1 with count 0, -1 < -1 is
				// false, and any index at or past the last item fails too.
				EnabledDown = yIndex < yCount - 1;
				EnabledUp = yIndex > 0;
				// Add depends only on the count, so it stays available on an empty list or when
				// nothing is selected.
				EnabledAdd = yCount < countLimit;
			}
			EndUpdate();
		}

		/// <summary>
		/// Liest oder setzt den Wert um den sich die übereinander liegenden Buttons (Hinauf - Hinunter, Einfügen, Löschen, Hinzufügen) abstuften.
		/// </summary>
		/// <remarks>Ist die Höhe dem Steuerelement kleiner so wird der tatsächliche Wert angepaßt</remarks>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( 24 ) ]
		[ Category( "Appearance" ) ]
		public int VerticalDelta
		{
			get { return _verticalDelta; }
			set 
			{ 
				if( _verticalDelta != value )
				{
					// Layout reads only _verticalDelta, so the value stored here has no effect on
					// positioning.
					_wishedVerticalDelta = _verticalDelta;
					_verticalDelta = value;
					PerformButtonLayout();
				}
			}
		}

		/// <summary>
		/// Liest oder setzt die Sichtbarkeit der Buttons Hinauf und Hinunter
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( true ) ]
		[ Category( "Appearance" ) ]
		public bool VisibleUpDown
		{
			get { return _visibleUpDown; }
			set 
			{ 
				if( _visibleUpDown != value )
				{
					_visibleUpDown = value;
					PerformButtonLayout();
				}
			}
		}

		/// <summary>
		/// Liest oder setzt die Sichtbarkeit der Buttons Einfügen
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( true ) ]
		[ Category( "Appearance" ) ]
		public bool VisibleInsert
		{
			get { return _visibleInsert; }
			set 
			{ 
				if( _visibleInsert != value )
				{
					_visibleInsert = value;
					PerformButtonLayout();
				}
			}
		}

		/// <summary>
		/// Liest oder setzt die Sichtbarkeit der Buttons Hinzufügen
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( true ) ]
		[ Category( "Appearance" ) ]
		public bool VisibleAdd
		{
			get { return _visibleAdd; }
			set 
			{ 
				if( _visibleAdd != value )
				{
					_visibleAdd = value;
					PerformButtonLayout();
				}
			}
		}

		/// <summary>
		/// Liest oder setzt die Sichtbarkeit der Buttons Löschen
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ Browsable( true ) ]
		[ DefaultValue( true ) ]
		[ Category( "Appearance" ) ]
		public bool VisibleDelete
		{
			get { return _visibleDelete; }
			set 
			{ 
				if( _visibleDelete != value )
				{
					_visibleDelete = value;
					PerformButtonLayout();
				}
			}
		}
#endregion Eigenschaften

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// Only docked left or right is the height imposed from outside and the spacing
			// recalculated. Otherwise the layout sets the height itself, and recalculating here
			// would react to its own resize.
			if( Dock == DockStyle.Left || Dock == DockStyle.Right )
			{
				PerformButtonLayout();
			}
		}

#region Eigenschaften überschreiben

		/// <summary>
		/// Überschreiben um auf Änderungen der ReadOnly-Eigenschaft zu reagieren
		/// </summary>
		protected virtual void OnReadOnlyChanged()
		{ }
#endregion Eigenschaften überschreiben

#region Buttons anpassen
		/// <summary>
		/// Stellt die Buttons entsprechend ihrer Verfügbarkeit dar
		/// </summary>
		private void XAbleControls()
		{
			// Inside an update bracket nothing is applied; EndUpdate calls this again once the
			// bracket is closed.
			if( _updatingCount > 0 )
			{
				return;
			}
			// Enabled may only be changed on the control's UI thread. A call from another thread
			// is re-run there synchronously and then goes through the same checks.
			if( InvokeRequired )
			{
				Invoke( new MethodInvoker( XAbleControls ) );
				return;
			}

			// A button and its context-menu entry always share one state, so the keyboard shortcut
			// cannot trigger an action whose button is disabled.
			SetEnabled( btUp, _enabledUp && ! _readOnly );
			SetEnabled( miMoveUp, _enabledUp && ! _readOnly );
			SetEnabled( btDown, _enabledDown && ! _readOnly );
			SetEnabled( miMoveDown, _enabledDown && ! _readOnly );
			SetEnabled( btInsert, _enabledInsert && ! _readOnly );
			SetEnabled( miInsert, _enabledInsert && ! _readOnly );
			SetEnabled( btAdd, _enabledAdd && ! _readOnly );
			SetEnabled( miAdd, _enabledAdd && ! _readOnly );
			SetEnabled( btDelete, _enabledDelete && ! _readOnly );
			SetEnabled( miDelete, _enabledDelete && ! _readOnly );
		}

		/// <summary>
		/// Setzt die Verfügbarkeit des übergebenen Steuerelementes
		/// </summary>
		private void SetEnabled( Control yControl, bool yEnabled )
		{
			// Assigning only on change avoids needless EnabledChanged events and repaints.
			if( yControl.Enabled != yEnabled )
			{
				yControl.Enabled = yEnabled;
			}
		}

		/// <summary>
		/// Setzt die Verfügbarkeit des übergebenen Steuerelementes
		/// </summary>
		private void SetEnabled( MenuItem yItem, bool yEnabled )
		{
			if( yItem.Enabled != yEnabled )
			{
				yItem.Enabled = yEnabled;
			}
		}

		/// <summary>
		/// Stellt die Sichtbarkeit der Buttons ein
		/// </summary>
		private void XVisibleControls()
		{
			if( _updatingCount > 0 )
			{
				return;
			}
			if( InvokeRequired )
			{
				Invoke( new MethodInvoker( XVisibleControls ) );
				return;
			}

			// Hidden menu entries also disable their shortcuts. The separators stay visible
			// regardless.
			btUp.Visible = _visibleUpDown;
			miMoveUp.Visible = _visibleUpDown;
			btDown.Visible = _visibleUpDown;
			miMoveDown.Visible = _visibleUpDown;
			btAdd.Visible = _visibleAdd;
			miAdd.Visible = _visibleAdd;
			btInsert.Visible = _visibleInsert;
			miInsert.Visible = _visibleInsert;
			btDelete.Visible = _visibleDelete;
			miDelete.Visible = _visibleDelete;
		}

		/// <summary>
		/// Bestimmt die Lage der vertikal ausgerichteten Buttons in Abhängigkeit zum verfügenden Platz
		/// </summary>
		private void PerformButtonLayout()
		{
			if( _updatingCount > 0 )
			{
				return;
			}
			if( InvokeRequired )
			{
				Invoke( new MethodInvoker( PerformButtonLayout ) );
				return;
			}
			// Visibility is applied first, so the stack below holds only buttons that are actually
			// shown.
			XVisibleControls();

			// Sichtbare Steuerelement
			ArrayList visibles = new ArrayList();

			// Reihenfolge der sichtbaren Steuerelement wie im Designer geplant
			if( _visibleAdd )
			{
				visibles.Add( btAdd );
			}
			if( _visibleInsert )
			{
				visibles.Add( btInsert );
			}
			if( _visibleUpDown )
			{
				visibles.Add( btUp );
				visibles.Add( btDown );
			}
			if( _visibleDelete )
			{
				visibles.Add( btDelete );
			}

			// Höhe der Buttons
			const int buttonHeight = 18;
			// hier wird der endültige Abstand zwischen den Steuerelementen ermittelt
			int verticalDelta = _verticalDelta;
			// wieviel Platz wird gebraucht
			int wishedHeight = ( visibles.Count - 1 ) * verticalDelta + buttonHeight;

			// Wenn ausgerichtet auf links oder rechts
			if( Dock == DockStyle.Left || Dock == DockStyle.Right )
			{
				// wenn der Platz nicht ausreicht werden die Zwischenräume
				// der Buttons gleichmäßig verteilt
				if( Height < wishedHeight && visibles.Count > 1 )
				{
					// Integer division spreads the available height evenly. Example: height 90
					// with five buttons gives (90-18)/4 = 18.
					verticalDelta = ((Height - buttonHeight) / (visibles.Count-1));
					// The gap never drops below 17, so buttons may overlap by one pixel but never
					// further. A height of 60 would give 10 and is raised to 17, so the stack then
					// runs past the bottom edge.
					if( verticalDelta < buttonHeight - 1 )
					{
						verticalDelta = buttonHeight - 1;
					}
				}
			}

			// absolute horizontale Position
			const int buttonLeft = 4;
			// absolute Startposition
			int buttonTop = 0;
			// Feststellung der maximalen Endposition
			int maxBottom = 0;
			// Verschieben aller Steuerelemente
			foreach( Control ctrl in visibles )
			{
				Point location = new Point( buttonLeft, buttonTop );
				// Only a changed location is assigned, so an unchanged layout causes no move or
				// repaint.
				if( ctrl.Location != location )
				{
					ctrl.Location = location;
				}
				if( ctrl.Bottom > maxBottom)
				{
					maxBottom = ctrl.Bottom;
				}
				buttonTop += verticalDelta;
			}

			// ermitteln des endgültigen Raumbedarfs
			Size wishedSize = new Size( Width, maxBottom + 1);
			
			// Anpassung der Größe wenn nicht ausgerichtet auf links oder rechts
			if( Dock != DockStyle.Left && Dock != DockStyle.Right )
			{
				// Width is kept; only the height follows the stack. The size check avoids a resize
				// event when nothing changed.
				if( Size != wishedSize )
				{
					Size = wishedSize;
				}
			}
		}
#endregion Buttons anpassen
 
#region ISupportInitialize-Member
		void ISupportInitialize.BeginInit()
		{
			// The designer's generated initialization runs inside this bracket, so property
			// assignments made in arbitrary order only take effect together in EndInit.
			BeginUpdate();
		}

		void ISupportInitialize.EndInit()
		{
			EndUpdate();
		}
#endregion ISupportInitialize-Member

#region Update-Member
		/// <summary>
		/// Sperrt die Buttons vor Anpassungen
		/// </summary>
		public void BeginUpdate()
		{
			// Calls nest: every BeginUpdate needs one matching EndUpdate before changes are
			// applied again.
			_updatingCount++;
		}

		/// <summary>
		/// Hebt die Sperrung für die Buttons auf und paßt die Buttons an
		/// </summary>
		public void EndUpdate()
		{
			// The counter never goes below zero, so an extra EndUpdate does not block later
			// updates; it only refreshes once more.
			if( _updatingCount > 0 )
			{
				_updatingCount--;
			}
			// When an outer bracket is still open, both calls return at once; only closing the
			// outermost bracket applies the state.
			XAbleControls();
			PerformButtonLayout();
		}
#endregion Update-Member

#region Button-Ereignisse
		private void btUp_Click(object sender, EventArgs e)
		{
			OnButtonUpClicked( sender, e );	
		}

		private void btDown_Click(object sender, EventArgs e)
		{
			OnButtonDownClicked( sender, e );	
		}

		private void btInsert_Click(object sender, EventArgs e)
		{
			OnButtonInsertClicked( sender, e );	
		}

		private void btAdd_Click(object sender, EventArgs e)
		{
			OnButtonAddClicked( sender, e );	
		}

		private void btDelete_Click(object sender, EventArgs e)
		{
			OnButtonDeleteClicked( sender, e );	
		}
#endregion Button-Ereignisse

#region MenuItem-Ereignisse
		private void miAdd_Click(object sender, EventArgs e)
		{
			// Menu entries raise the same events as the buttons, so a subscriber is told which one
			// was used only by the sender argument.
			OnButtonAddClicked( sender, e );	
		}

		private void miInsert_Click(object sender, EventArgs e)
		{
			OnButtonInsertClicked( sender, e );			
		}

		private void miMoveUp_Click(object sender, EventArgs e)
		{
			OnButtonUpClicked( sender, e );			
		}

		private void miMoveDown_Click(object sender, EventArgs e)
		{
			OnButtonDownClicked( sender, e );		
		}

		private void miDelete_Click(object sender, EventArgs e)
		{
			OnButtonDeleteClicked( sender, e );				
		}
#endregion MenuItem-Ereignisse
	}
}

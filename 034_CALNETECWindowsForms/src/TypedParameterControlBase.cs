/*
 * A Windows Forms user control that lists a TypedParameterCollection in a three-column list view
 * (name, data type, value) and lets the user add, edit and remove entries by buttons, context menu
 * or double-click. Adding and editing go through the embedded SmallDialogEditTypedParameter panel,
 * which is handed the same collection by SetParameterList; removal happens here after a Yes/No
 * confirmation. A StatusStack gates the ChangedNotification event, and it is disabled while the
 * list is reloaded or the collection is replaced. Change notices come from removal, from the
 * ChangedNotificationController, and from ListViewEnabled when the dialog's result is OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	public class TypedParameterControlBase : PELMETRAUserControl, IChangedNotifier
	{
        /// <summary>
        /// Key under which ChangedNotification handlers are stored in the component's Events list.
        /// </summary>
        private object _eventKeyChangedNotification = new object();

        private ListViewEx lvParameter;
        private ColumnHeader chName;
        private ColumnHeader chTyp;
        private ColumnHeader chWert;
        private ImageList ilIcons;
        private KeyTransformController keyTransformController;
        private ChangedNotificationController changedNotification;
        private ContextMenu contextMenuLV;
        private MenuItem menuItemChange;
        private MenuItem menuItemAdd;
        private MenuItem menuItemRemove;
        private Button btnRemove;
        private Button btnEdit;
        private Button btnAdd;
        private Panel panel1;
        private ToolTip toolTip1;
        private SmallDialogEditTypedParameter smallDialogEditTypedParameter1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// TypedParameters
        /// </summary>
        private TypedParameterCollection _parameters = new TypedParameterCollection();
        /// <summary>
        /// PushDisable and PopDisable are used in pairs around reloads; OnChangedNotification
        /// raises the event only while this reports Enabled.
        /// </summary>
        private StatusStack _uiEvents = new StatusStack();


		public TypedParameterControlBase()
		{
			InitializeComponent();

			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			// Items are created with image index 0 in LoadParameters, so this list must be
			// attached for the icon to show.
			this.lvParameter.SmallImageList = this.ilIcons;

			changedNotification.NotificationEnabled = true;
			// The edit panel is centered now and again on every OnResize, and gets this control as
			// its parent.
			this.smallDialogEditTypedParameter1.CenterInParent();
			this.smallDialogEditTypedParameter1.SetParentControl(this);
		}
		
		#region Vom Komponenten-Designer generierter Code

		protected override void Dispose( bool disposing )
		{
			// Only the container-owned parts (image list, tooltip, controllers) are disposed here;
			// child controls are handled by the base Dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode darf nicht 
		/// mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypedParameterControlBase));
            this.lvParameter = new CALNETEC.Windows.Forms.ListViewEx();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chTyp = new System.Windows.Forms.ColumnHeader();
            this.chWert = new System.Windows.Forms.ColumnHeader();
            this.contextMenuLV = new System.Windows.Forms.ContextMenu();
            this.menuItemChange = new System.Windows.Forms.MenuItem();
            this.menuItemRemove = new System.Windows.Forms.MenuItem();
            this.menuItemAdd = new System.Windows.Forms.MenuItem();
            this.ilIcons = new System.Windows.Forms.ImageList(this.components);
            this.keyTransformController = new CALNETEC.Windows.Forms.KeyTransformController(this.components);
            this.changedNotification = new CALNETEC.Windows.Forms.ChangedNotificationController(this.components);
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.smallDialogEditTypedParameter1 = new CALNETEC.Windows.Forms.SmallDialogEditTypedParameter();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvParameter
            // 
            this.lvParameter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chTyp,
            this.chWert});
            this.lvParameter.ContextMenu = this.contextMenuLV;
            this.lvParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvParameter.FullRowSelect = true;
            this.lvParameter.HideSelection = false;
            this.lvParameter.Location = new System.Drawing.Point(0, 0);
            this.lvParameter.MultiSelect = false;
            this.lvParameter.Name = "lvParameter";
            this.lvParameter.ReadOnly = false;
            this.lvParameter.Size = new System.Drawing.Size(536, 424);
            this.lvParameter.SortedColumn = 0;
            this.lvParameter.TabIndex = 0;
            this.lvParameter.UseCompatibleStateImageBehavior = false;
            this.lvParameter.View = System.Windows.Forms.View.Details;
            this.lvParameter.Resize += new System.EventHandler(this.lvParameter_Resize);
            this.lvParameter.SelectedIndexChanged += new System.EventHandler(this.lvParameter_SelectedIndexChanged);
            this.lvParameter.DoubleClick += new System.EventHandler(this.lvParameter_DoubleClick);
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 180;
            // 
            // chTyp
            // 
            this.chTyp.Text = "Datentyp";
            this.chTyp.Width = 120;
            // 
            // chWert
            // 
            this.chWert.Text = "Wert";
            this.chWert.Width = 180;
            // 
            // contextMenuLV
            // 
            this.contextMenuLV.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemChange,
            this.menuItemRemove,
            this.menuItemAdd});
            this.contextMenuLV.Popup += new System.EventHandler(this.contextMenuLV_Popup);
            // 
            // menuItemChange
            // 
            this.menuItemChange.Index = 0;
            this.menuItemChange.Text = "&Bearbeiten";
            this.menuItemChange.Click += new System.EventHandler(this.menuItemChange_Click);
            // 
            // menuItemRemove
            // 
            this.menuItemRemove.Index = 1;
            this.menuItemRemove.Text = "&Entfernen";
            this.menuItemRemove.Click += new System.EventHandler(this.menuItemRemove_Click);
            // 
            // menuItemAdd
            // 
            this.menuItemAdd.Index = 2;
            this.menuItemAdd.Text = "&Neu";
            this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
            // 
            // ilIcons
            // 
            this.ilIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilIcons.ImageStream")));
            this.ilIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ilIcons.Images.SetKeyName(0, "");
            // 
            // changedNotification
            // 
            this.changedNotification.NotifyChanged += new CALNETEC.Windows.Forms.ChangedNotificationHandler(this.changedNotification_NotifyChanged);
            // 
            // btnRemove
            // 
            this.btnRemove.Enabled = false;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnRemove.Image = ((System.Drawing.Image)(resources.GetObject("btnRemove.Image")));
            this.btnRemove.Location = new System.Drawing.Point(4, 88);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(24, 23);
            this.btnRemove.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnRemove, "Entfernen");
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Enabled = false;
            this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnEdit.Image = ((System.Drawing.Image)(resources.GetObject("btnEdit.Image")));
            this.btnEdit.Location = new System.Drawing.Point(4, 56);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(24, 23);
            this.btnEdit.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnEdit, "Bearbeiten");
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.Location = new System.Drawing.Point(4, 24);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(24, 23);
            this.btnAdd.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnAdd, "Hinzufügen");
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.btnAdd);
            this.panel1.Controls.Add(this.btnEdit);
            this.panel1.Controls.Add(this.btnRemove);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(504, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(32, 424);
            this.panel1.TabIndex = 2;
            // 
            // smallDialogEditTypedParameter1
            // 
            this.smallDialogEditTypedParameter1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.smallDialogEditTypedParameter1.AutoHideOnLostFocus = true;
            this.smallDialogEditTypedParameter1.BackColor = System.Drawing.SystemColors.Control;
            this.smallDialogEditTypedParameter1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.smallDialogEditTypedParameter1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.smallDialogEditTypedParameter1.Location = new System.Drawing.Point(8, 24);
            this.smallDialogEditTypedParameter1.Name = "smallDialogEditTypedParameter1";
            this.smallDialogEditTypedParameter1.ShowResizeGrip = true;
            this.smallDialogEditTypedParameter1.Size = new System.Drawing.Size(488, 128);
            this.smallDialogEditTypedParameter1.TabIndex = 3;
            this.smallDialogEditTypedParameter1.Text = "Parameter bearbeiten";
            this.smallDialogEditTypedParameter1.Visible = false;
            // 
            // TypedParameterControlBase
            // 
            this.Controls.Add(this.smallDialogEditTypedParameter1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lvParameter);
            this.Name = "TypedParameterControlBase";
            this.Size = new System.Drawing.Size(536, 424);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TypedParameterCollection TypedParameters
        {
            get
            {
                return this._parameters;
            }
            set
            {
                // The collection is stored as given and also passed to the edit panel, so both
                // work on the same object.
                this._parameters = value;

                // The push/pop pair keeps notifications disabled while the new collection is
                // loaded.
                this._uiEvents.PushDisable();
                smallDialogEditTypedParameter1.SetParameterList(_parameters);
                LoadParameters();
                this._uiEvents.PopDisable();
            }
        }


        /// <summary>
        /// Rebuilds every row from _parameters; each item's Tag holds its TypedParameter, which
        /// SelectedParameter reads back.
        /// </summary>
        private void LoadParameters()
        {
            _uiEvents.PushDisable();
            this.lvParameter.Items.Clear();
            foreach (TypedParameter tp in _parameters)
            {
                ListViewItem lvi = new ListViewItem(tp.dfName, 0);
                lvi.SubItems.Add(tp.dfType);
                lvi.SubItems.Add(tp.dfValue);
                lvi.Tag = tp;
                this.lvParameter.Items.Add(lvi);
            }
            _uiEvents.PopDisable();
        }

        private TypedParameter SelectedParameter
        {
            get
            {
                // Returns null unless exactly one row is selected; MultiSelect is false, so this
                // is null only when nothing is selected.
                if (this.lvParameter.SelectedItems.Count != 1)
                {
                    return null;
                }

                return this.lvParameter.SelectedItems[0].Tag as TypedParameter;
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AnnotatedList ParameterNamesDataSource
        {
            get
            {
                return this.smallDialogEditTypedParameter1.ParameterNamesDataSource;
            }
            set
            {
                this.smallDialogEditTypedParameter1.ParameterNamesDataSource = value;
            }
        }

        private void lvParameter_Resize(object sender, System.EventArgs e)
        {
            // Keeps the last column stretched to the remaining width of the list view.
            CALNETEC.Windows.Forms.ControlHelpers.ResizeLastListViewColumn(lvParameter);
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize (e);
            this.smallDialogEditTypedParameter1.CenterInParent();
        }

        private void ChangeItem()
        {
            if (this.SelectedParameter != null)
            {
                // Passes false for an existing parameter; AddItem passes true with a fresh one.
                this.smallDialogEditTypedParameter1.SetParameter(SelectedParameter, false);
                this.smallDialogEditTypedParameter1.ShowDialogPanel();
            }
        }

        private void AddItem()
        {
            // The new parameter is not added to _parameters here; only the edit panel receives it.
            TypedParameter tp = new TypedParameter();
            this.smallDialogEditTypedParameter1.SetParameter(tp, true);
            this.smallDialogEditTypedParameter1.ShowDialogPanel();
        }

        private void RemoveItem()
        {
            if (this.SelectedParameter != null)
            {
                // For a parameter named "Port" the prompt quotes "Port" in the question.
                string message = String.Format("Sind Sie sicher, dass Sie den Parameter \"{0}\" entfernen wollen?", SelectedParameter.dfName);
                if (MessageBox.Show(this, message, "Parameter entfernen?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Removal is by name: setting the name to null in the collection, then
                    // rebuilding the list and notifying.
                    this._parameters.SetParameter(SelectedParameter.dfName, null);
                    LoadParameters();
                    OnChangedNotification();
                }
            }
        }

        private void contextMenuLV_Popup(object sender, System.EventArgs e)
        {
            // Add stays visible at all times; Change and Remove show only when one row is
            // selected.
            if (this.SelectedParameter == null)
            {
                this.menuItemChange.Visible = false;
                this.menuItemRemove.Visible = false;
            }
            else
            {
                this.menuItemChange.Visible = true;
                this.menuItemRemove.Visible = true;
            }
        }

        private void menuItemChange_Click(object sender, System.EventArgs e)
        {
            ChangeItem();
        }

        private void menuItemAdd_Click(object sender, System.EventArgs e)
        {
            AddItem();
        }

        private void menuItemRemove_Click(object sender, System.EventArgs e)
        {
            RemoveItem();
        }

        private void lvParameter_DoubleClick(object sender, System.EventArgs e)
        {
            // Double-click reuses the edit path, so it does nothing when no row is selected.
            this.menuItemChange_Click(sender, e);
        }


        public bool ListViewEnabled
		{
			get
			{
				return this.lvParameter.Enabled;
			}
			set
			{
				// The button panel follows the list view's enabled state.
				this.lvParameter.Enabled = value;
                this.panel1.Enabled = value;
                if (value == true)
                {
                    // Re-enabling reloads the rows so changes made through the edit panel become
                    // visible.
                    LoadParameters();
                }
               
                // The panel's last result decides whether a change is reported: OK raises the
                // notification, anything else does not.
                if (this.smallDialogEditTypedParameter1.DialogResult == DialogResult.OK)
                {
                    OnChangedNotification();
                }
			}
		}

		private void lvParameter_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.SelectedParameter == null)
			{
				this.btnEdit.Enabled = false;
				this.btnRemove.Enabled = false;
			}
			else
			{
				this.btnEdit.Enabled = true;
				this.btnRemove.Enabled = true;
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			this.AddItem();
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			this.ChangeItem();
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			this.RemoveItem();
		}



		private void OnChangedNotification()
		{
			// For example, a NotifyChanged arriving while the TypedParameters setter runs is
			// dropped, because the setter has disabled the stack.
			if (_uiEvents.Enabled)
			{
				RaiseChangedNotification(this, new EventArgs());
			}
		}


        /// <summary>
        /// Handlers live in the component's Events list under _eventKeyChangedNotification rather
        /// than in a delegate field.
        /// </summary>
        public event EventHandler ChangedNotification
        {
            add
            {
                Events.AddHandler(_eventKeyChangedNotification, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyChangedNotification, value);
            }
        }

        /// <summary>
        /// Lets derived classes test whether any handler is subscribed.
        /// </summary>
        protected bool IsHookedChangedNotification()
        {
            return (Events[_eventKeyChangedNotification] != null);
        }

        private void RaiseChangedNotification(object ySender, EventArgs yArgs)
        {
            // The delegate is read at raise time; with no subscribers nothing is called.
            EventHandler eh = Events[_eventKeyChangedNotification] as EventHandler;
            if (eh != null)
            {
                eh(ySender, yArgs);
            }
        }
        /// <summary>
        /// Forwards the controller's notice through the same gate as the control's own changes.
        /// </summary>
        private void changedNotification_NotifyChanged(object sender, EventArgs e)
        {
            OnChangedNotification();
        }
	}
}

/*
 * A modal dialog that lists database names and lets the user pick one. Assigning a different
 * ConnectionData reference clears the list and raises LoadDataBaseNames so that a subscriber can
 * fill NamesToFill. It then adds one item per name, stores the name in the item's Tag, and selects
 * the first item if no name ends up selected. The counter _eventDisabled makes the list's
 * selection and double-click handlers do nothing while the code changes the selection itself. Each
 * path that raises the counter recomputes whether OK is enabled when it finishes. OK is enabled
 * only while an item is selected, and a double-click confirms through OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Common.SQL
{
    using System.Collections.Generic;
    using System.ComponentModel;

	/// <summary>
	/// Summary description for DlgSelectDatabase.
	/// </summary>
    public class DlgSelectDatabase : PELMETRAFormBase
    {
        #region Event-Key's

        /// <summary>
        /// A private key object for the Events handler list, so each dialog instance keeps its
        /// LoadDataBaseNames subscribers under its own key.
        /// </summary>
        private object _eventKeyLoadDataBases = new object();

        #endregion

        #region Instanzvariablen

        /// <summary>
        /// A nesting counter, not a flag. LoadDatabases raises it to 1 and then calls the
        /// SelectedDatabaseName setter, which raises it to 2 and lowers it back to 1. The handlers
        /// therefore stay silent until the outer finally brings it back to 0.
        /// </summary>
        private int _eventDisabled;
        private SqlServerConnectionData _connectionData;

        #endregion

        #region Steuerelemente

        private global::System.Windows.Forms.Button btOK;
        private global::System.Windows.Forms.Button btCancel;
        private global::System.Windows.Forms.ListView lvDatabaseNames;
        private global::System.Windows.Forms.ColumnHeader colName;

        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public DlgSelectDatabase()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgSelectDatabase));
			this.btOK = new global::System.Windows.Forms.Button();
			this.btCancel = new global::System.Windows.Forms.Button();
			this.lvDatabaseNames = new global::System.Windows.Forms.ListView();
			this.colName = new global::System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			this.btOK.Enabled = false;
			this.btOK.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new global::System.Drawing.Point(88, 296);
			this.btOK.Name = "btOK";
			this.btOK.Size = new global::System.Drawing.Size(96, 23);
			this.btOK.TabIndex = 1;
			this.btOK.Text = "OK";
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new global::System.Drawing.Point(192, 296);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new global::System.Drawing.Size(96, 23);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Abbrechen";
			// 
			// lvDatabaseNames
			// 
			this.lvDatabaseNames.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
			this.lvDatabaseNames.Columns.AddRange(new global::System.Windows.Forms.ColumnHeader[] {
																					 this.colName});
			this.lvDatabaseNames.FullRowSelect = true;
			this.lvDatabaseNames.Location = new global::System.Drawing.Point(8, 8);
			this.lvDatabaseNames.Name = "lvDatabaseNames";
			this.lvDatabaseNames.Size = new global::System.Drawing.Size(280, 280);
			this.lvDatabaseNames.TabIndex = 0;
			this.lvDatabaseNames.UseCompatibleStateImageBehavior = false;
			this.lvDatabaseNames.View = global::System.Windows.Forms.View.Details;
			this.lvDatabaseNames.SelectedIndexChanged += new global::System.EventHandler(this.lvDatabaseNames_SelectedIndexChanged);
			this.lvDatabaseNames.DoubleClick += new global::System.EventHandler(this.lvDatabaseNames_DoubleClick);
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 252;
			// 
			// DlgSelectDatabase
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this.btCancel;
			this.ClientSize = new global::System.Drawing.Size(296, 326);
			this.Controls.Add(this.lvDatabaseNames);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.btCancel);
			this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSelectDatabase";
			this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Datenbank auswählen";
			this.ResumeLayout(false);

        }
        #endregion

        #region Öffentliche Events und Eventauslöser

        /// <summary>
        /// Subscribers are kept in the component's Events list under _eventKeyLoadDataBases instead
        /// of in a field-backed delegate.
        /// </summary>
        public event LoadDataBaseNamesEventHandler LoadDataBaseNames
        {
            add { Events.AddHandler(_eventKeyLoadDataBases, value); }
            remove { Events.RemoveHandler(_eventKeyLoadDataBases, value); }
        }

        protected virtual void OnLoadDataBaseNames(LoadDataBaseNamesEventArgs yArgs)
        {
            // With no subscriber nothing is raised, NamesToFill stays empty, and the list remains
            // empty.
            var handler = Events[_eventKeyLoadDataBases] as LoadDataBaseNamesEventHandler;
            if (handler != null)
                handler(this, yArgs);
        }

        #endregion

        #region Öffentliche Eigenschaften

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SqlServerConnectionData ConnectionData
        {
            set
            {
                // This is a reference check, so assigning the same instance again does not reload.
                // A different instance with equal contents does reload.
                if (!ReferenceEquals(_connectionData, value))
                {
                    _connectionData = value;
                    LoadDatabases();
                }
            }
            get { return _connectionData; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedDatabaseName
        {
            set
            {
                _eventDisabled++;
                try
                {
                    // The comparison ignores case and surrounding spaces: a value of " master "
                    // becomes "MASTER" and matches an item tagged "Master". A null or empty value
                    // is compared as "".
                    var toCheck = "";
                    if (!StringHelpers.IsNullOrEmpty(value))
                        toCheck = value.Trim().ToUpper();
                    lvDatabaseNames.SelectedItems.Clear();
                    foreach (ListViewItem lvi in lvDatabaseNames.Items)
                    {
                        // Every item whose tag matches is selected and focused, so duplicate names
                        // all end up selected. All other items are explicitly deselected.
                        if ((lvi.Tag as string).Trim().ToUpper() == toCheck)
                        {
                            lvi.Selected = true;
                            lvi.Focused = true;
                        }
                        else
                        {
                            lvi.Selected = false;
                            lvi.Focused = false;
                        }
                    }
                }
                finally
                {
                    _eventDisabled--;
                    // This runs in finally, so OK follows the resulting selection even if the loop
                    // throws.
                    btOK.Enabled = (lvDatabaseNames.SelectedItems.Count > 0);
                }
            }
            get
            {
                // Returns the Tag of the first selected item that has a non-empty tag, or "" when
                // nothing qualifies, never null.
                if (lvDatabaseNames.SelectedItems.Count > 0)
                {
                    foreach (ListViewItem lvi in lvDatabaseNames.SelectedItems)
                    {
                        var name = lvi.Tag as string;
                        if (!StringHelpers.IsNullOrEmpty(name))
                            return name;
                    }
                }
                return "";
            }
        }

        #endregion

        private void LoadDatabases()
        {
            _eventDisabled++;
            try
            {
                lvDatabaseNames.Items.Clear();
                var sdn = SelectedDatabaseName;
                if (ConnectionData != null)
                {
                    // The handler gets an ExceptionListener in which it can record errors. This
                    // method reads only NamesToFill from the args.
                    var args = new LoadDataBaseNamesEventArgs(new Common.Exceptions.ExceptionListener("LoadDataBaseNamesEventArgs"));
                    OnLoadDataBaseNames(args);
                    foreach (string name in args.NamesToFill)
                    {
                        // The Tag carries the name. SelectedDatabaseName compares against the Tag
                        // and returns it, not the displayed text.
                        var lvi = new ListViewItem(name) {Tag = name};
                        lvDatabaseNames.Items.Add(lvi);
                    }
                }
                SelectedDatabaseName = sdn;
                // The fallback selects only the first item, because of the break. With an empty
                // list nothing is selected, and the finally disables OK.
                if (StringHelpers.IsNullOrEmpty(SelectedDatabaseName))
                {
                    foreach (ListViewItem lvi in lvDatabaseNames.Items)
                    {
                        lvi.Focused = true;
                        lvi.Selected = true;
                        break;
                    }
                }
            }
            finally
            {
                // Events were suppressed while filling, so btOK.Enabled is updated here from this
                // selection.
                _eventDisabled--;
                btOK.Enabled = (lvDatabaseNames.SelectedItems.Count > 0);
            }
        }

        private void lvDatabaseNames_DoubleClick(object sender, EventArgs e)
        {
            // Double-click confirms only when something is selected and no programmatic change is
            // running. PerformClick goes through btOK, whose DialogResult is OK.
            if ((_eventDisabled <= 0) && (lvDatabaseNames.SelectedItems.Count > 0))
                btOK.PerformClick();
        }

        private void lvDatabaseNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the counter is above 0 this is skipped. The method that raised the counter
            // sets btOK.Enabled itself in its finally block.
            if (_eventDisabled <= 0)
                btOK.Enabled = (lvDatabaseNames.SelectedItems.Count > 0);
        }
    }

    /// <summary>
    /// Passed to LoadDataBaseNames handlers. The dialog creates it with an exception listener, and
    /// handlers append names to NamesToFill.
    /// </summary>
    public class LoadDataBaseNamesEventArgs : EventArgs
    {
        private List<string> _namesToFill;
        private Common.Exceptions.ExceptionListener _exceptionList;

        public LoadDataBaseNamesEventArgs(Common.Exceptions.ExceptionListener yExceptionList)
        {
            // The list is created here, so handlers can add to it directly and the dialog never
            // reads a null list.
            _namesToFill = new List<string>();
            _exceptionList = yExceptionList;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> NamesToFill
        {
            get { return _namesToFill; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Common.Exceptions.ExceptionListener ExceptionList
        {
            get { return _exceptionList; }
        }
    }
}

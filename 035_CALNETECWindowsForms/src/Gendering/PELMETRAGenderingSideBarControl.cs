/*
 * Side bar that edits the gendering data for one document editor. Its tabs show the term
 * instances, role definitions and term definitions of a data store taken from
 * PELMETRAGenderingEngine.DataStores, and a label strip calls ReplaceSelectionByGenderingInstance
 * and GenderText. The parent editor, reached through IE2KDocumentEditControl, owns the text and
 * its selection. The control reads that selection to create instances, tells the editor to
 * replace, select or remove them, and syncs the store's instance dictionary from it. It subscribes
 * to the application-wide E2KGUIManager event channel in the constructor and unsubscribes in
 * Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Documents;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Gendering
{
    public class PELMETRAGenderingSideBarControl : PELMETRADataControl
    {
        IE2KDocumentEditControl _parent;
        PELMETRAGenderingDataStore _dataStore;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.PELMETRAReadData();
        }

        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
        }

        public void SyncGenderingInstances()
        {
            // The editor first brings the instance dictionary in line with its text; then every
            // instance is marked dirty.
            this._parent.SyncGenderingInstances(_dataStore.InstanceDictionary);
            _dataStore.InstanceDictionary.SetDirtyAll();
        }

        /// <summary>
        /// Chaining to this() builds the child controls and the event subscription before the store
        /// is looked up and handed to the three list controls; the instance list is limited to the
        /// Local scope.
        /// </summary>
        public PELMETRAGenderingSideBarControl(IE2KDocumentEditControl yParent, Guid yDataStoreID)
            : this()
        {
            this._parent = yParent;
            // The data store must already be registered in PELMETRAGenderingEngine.DataStores under
            // this ID.
            this._dataStore = PELMETRAGenderingEngine.DataStores[yDataStoreID];
            this._parent.SyncGenderingInstances(_dataStore.InstanceDictionary);
            this.ctlTermDefinitions.SetDataStore(_dataStore);
            this.ctlRoleDefinitions.SetDataStore(_dataStore);
			this.ctlTermInstances.SetDataStore(_dataStore);
			this.ctlTermInstances.SetScopeType(PELMETRATermScopeType.Local);
        }

        public PELMETRAGenderingSideBarControl()
            : base()
        {
            InitializeComponent();
            // The first arguments are the names matched in lsTop_PELMETRALabelClicked; the second
            // are display texts.
            this.lsTop.PELMETRAAddLabel("ADD","Hinzufügen");
            this.lsTop.PELMETRAAddLabel("APPLY","START");
			this.lsTop.PELMETRALabelClicked+=new PELMETRARotatingLabelStripEventHandler(lsTop_PELMETRALabelClicked);
			E2KGUIManager.Events.GUIEventOccurred+=new E2KGUIEventHandler(Events_GUIEventOccurred);
        }


        IContainer components = null;
        private TabControl tabGendering;
        private TabPage tpTerms;
        private TabPage tpInstances;
        private PELMETRARotatingLabelStrip lsTop;
        private PELMETRAListView lvwInstances;
        private PELMETRATermDictionaryListControl ctlTermDefinitions;
        private TabPage tpRoles;
        private PELMETRAListView lvwRoles;
        private PELMETRARoleDictionaryListControl ctlRoleDefinitions;
        private PELMETRATermInstanceListControl ctlTermInstances;

        protected override void Dispose(bool disposing)
        {
			// The static event holds a reference to this control, so without this unsubscription a
			// disposed side bar would keep receiving events; a new delegate for the same method
			// and target removes the existing one.
			E2KGUIManager.Events.GUIEventOccurred-=new E2KGUIEventHandler(Events_GUIEventOccurred);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		void Events_GUIEventOccurred(E2KGUIEventArgs e)
		{
			// Ignores events during shutdown, when the parent editor may already be gone.
			if (E2KGUIManager.GUIIsClosing)
			{
				return;
			}

			PELMETRAInstanceChangedGUIEventArgs aChanged = e as PELMETRAInstanceChangedGUIEventArgs;
			if(aChanged != null)
			{
				// Only removals are passed on, so the editor drops the instance from its text;
				// other instance operations are left to the list controls.
				if(aChanged.Operation == E2KGUIEventItemOperation.RemoveItem)
				{
					this._parent.RemoveGenderingInstance(aChanged.Instance);
				}
			}
		}

		bool SetSelection(int yIndex, int yLength)
		{
			return this._parent.Select(yIndex, yLength);
		}

        public void WriteToInfoStore()
        {
            _dataStore.WriteToInfoStore();
        }

        private void lsTop_PELMETRALabelClicked(object sender, PELMETRARotatingLabelStripEventArgs e)
        {
		    switch (e.Name)
            {
                case "APPLY":
                    this.GenderText();
                    break;
                case "ADD":
                    this.ReplaceSelectionByGenderingInstance();
                    break;
            }
        }


        public DialogResult EditTermInstance(Guid yInstanceID)
        {
            PELMETRATermInstance anInstance = _dataStore.InstanceDictionary.LookupByID(yInstanceID);
            return EditTermInstance(anInstance);
        }

        /// <summary>
        /// The store is marked dirty with ChangeItem only when the dialog closes with OK; a
        /// cancelled edit marks nothing.
        /// </summary>
        public DialogResult EditTermInstance(PELMETRATermInstance yInstance)
        {
            DialogResult result = DialogResult.None;

            using (PELMETRAFormEditTermInstance aForm = new PELMETRAFormEditTermInstance(_dataStore, yInstance))
            {
                result = aForm.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    _dataStore.InstanceDictionary.SetDirty(aForm.Instance, E2KGUIEventItemOperation.ChangeItem);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates an instance from the editor selection. Surrounding whitespace is trimmed and the
        /// selection is moved and shrunk to match. Index points past any leading spaces.
        /// </summary>
        public void ReplaceSelectionByGenderingInstance()
        {
            PELMETRATermInstance anInstance = new PELMETRATermInstance();

            string aSelected = this._parent.SelectedText;
            string aTrimmedStart = aSelected.TrimStart();
            // Example: selection start 10 with selected text "  Lehrer " (9 chars); TrimStart
            // leaves 7 chars, so Index is 12, Text is "Lehrer", and the editor selection becomes
            // 12 with length 6.
            anInstance.Index = this._parent.SelectionStart + (aSelected.Length - aTrimmedStart.Length);
            anInstance.Text = aTrimmedStart.TrimEnd();
            this.SetSelection(anInstance.Index, anInstance.Text.Length);

            // A role is preset only when exactly one role is selected in the roles list.
            if (ctlRoleDefinitions.SelectedCount == 1)
            {
                anInstance.Role = ctlRoleDefinitions.GetFirstSelectedRole();
            }

            if(anInstance.Role != null)
            {
                // When the selected word is the role name itself, the instance uses the role's own
                // term, and for a noun term also takes its sex.
                if (anInstance.Text == anInstance.Role.Name)
                {
                    anInstance.InstanceTermID = anInstance.RoleTermID;

                    if (anInstance.RoleTerm != null)
                    {
                        if (anInstance.RoleTerm.IsNoun)
                        {
                            anInstance.Sex = anInstance.RoleTerm.AsNoun.Sex;
                        }
                    }
                }
            }

            using (PELMETRAFormEditTermInstance f = new PELMETRAFormEditTermInstance(_dataStore, anInstance))
            {

                // Only on OK is the instance added to the store and the editor text replaced; on
                // cancel the editor keeps the trimmed selection and nothing is stored.
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    _dataStore.InstanceDictionary.Add(f.Instance);
                    _parent.ReplaceSelectionByGenderingInstance(f.Instance);
                }
            }
        }

        public void GenderText()
        {

        }

        /// <summary>
        /// Designer layout. lsTop is added last, so it docks to the top first and tabGendering
        /// fills the space below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabGendering = new System.Windows.Forms.TabControl();
            this.tpInstances = new System.Windows.Forms.TabPage();
            this.lvwInstances = new CALNETEC.Windows.Forms.ListViews.PELMETRAListView();
            this.ctlTermInstances = new CALNETEC.Windows.Forms.Gendering.PELMETRATermInstanceListControl();
            this.tpRoles = new System.Windows.Forms.TabPage();
            this.lvwRoles = new CALNETEC.Windows.Forms.ListViews.PELMETRAListView();
            this.ctlRoleDefinitions = new CALNETEC.Windows.Forms.Gendering.PELMETRARoleDictionaryListControl();
            this.tpTerms = new System.Windows.Forms.TabPage();
            this.ctlTermDefinitions = new CALNETEC.Windows.Forms.Gendering.PELMETRATermDictionaryListControl();
            this.lsTop = new CALNETEC.Windows.Forms.Labels.PELMETRARotatingLabelStrip();
            this.tabGendering.SuspendLayout();
            this.tpInstances.SuspendLayout();
            this.tpRoles.SuspendLayout();
            this.tpTerms.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabGendering
            // 
            this.tabGendering.Controls.Add(this.tpInstances);
            this.tabGendering.Controls.Add(this.tpRoles);
            this.tabGendering.Controls.Add(this.tpTerms);
            this.tabGendering.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabGendering.Location = new System.Drawing.Point(0, 30);
            this.tabGendering.Name = "tabGendering";
            this.tabGendering.SelectedIndex = 0;
            this.tabGendering.Size = new System.Drawing.Size(364, 543);
            this.tabGendering.TabIndex = 0;
            // 
            // tpInstances
            // 
            this.tpInstances.Controls.Add(this.ctlTermInstances);
            this.tpInstances.Controls.Add(this.lvwInstances);
            this.tpInstances.Location = new System.Drawing.Point(4, 22);
            this.tpInstances.Name = "tpInstances";
            this.tpInstances.Size = new System.Drawing.Size(356, 517);
            this.tpInstances.TabIndex = 0;
            this.tpInstances.Text = "Verwendung(Instanzen)";
            this.tpInstances.UseVisualStyleBackColor = true;
            // 
            // lvwInstances
            // 
            this.lvwInstances.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwInstances.FullRowSelect = true;
            this.lvwInstances.HideSelection = false;
            this.lvwInstances.Location = new System.Drawing.Point(0, 0);
            this.lvwInstances.Name = "lvwInstances";
            this.lvwInstances.Size = new System.Drawing.Size(356, 517);
            this.lvwInstances.TabIndex = 0;
            this.lvwInstances.UseCompatibleStateImageBehavior = false;
            this.lvwInstances.View = System.Windows.Forms.View.Details;
            // 
            // ctlTermInstances
            // 
            this.ctlTermInstances.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTermInstances.Location = new System.Drawing.Point(0, 0);
            this.ctlTermInstances.Name = "ctlTermInstances";
            this.ctlTermInstances.Size = new System.Drawing.Size(356, 517);
            this.ctlTermInstances.TabIndex = 3;
            this.ctlTermInstances.InstanceSelected += new CALNETEC.Windows.Forms.Gendering.PELMETRATermInstanceEventHandler(this.ctlTermInstances_InstanceSelected);
            // 
            // tpRoles
            // 
            this.tpRoles.Controls.Add(this.ctlRoleDefinitions);
            this.tpRoles.Controls.Add(this.lvwRoles);
            this.tpRoles.Location = new System.Drawing.Point(4, 22);
            this.tpRoles.Name = "tpRoles";
            this.tpRoles.Size = new System.Drawing.Size(356, 517);
            this.tpRoles.TabIndex = 2;
            this.tpRoles.Text = "Rollen(Variablen)";
            this.tpRoles.UseVisualStyleBackColor = true;
            // 
            // lvwRoles
            // 
            this.lvwRoles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwRoles.FullRowSelect = true;
            this.lvwRoles.HideSelection = false;
            this.lvwRoles.Location = new System.Drawing.Point(0, 0);
            this.lvwRoles.Name = "lvwRoles";
            this.lvwRoles.Size = new System.Drawing.Size(356, 517);
            this.lvwRoles.TabIndex = 1;
            this.lvwRoles.UseCompatibleStateImageBehavior = false;
            this.lvwRoles.View = System.Windows.Forms.View.Details;
            // 
            // ctlRoleDefinitions
            // 
            this.ctlRoleDefinitions.BackColor = System.Drawing.Color.White;
            this.ctlRoleDefinitions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlRoleDefinitions.Location = new System.Drawing.Point(0, 0);
            this.ctlRoleDefinitions.Margin = new System.Windows.Forms.Padding(0);
            this.ctlRoleDefinitions.Name = "ctlRoleDefinitions";
            this.ctlRoleDefinitions.Size = new System.Drawing.Size(356, 517);
            this.ctlRoleDefinitions.TabIndex = 2;
            // 
            // tpTerms
            // 
            this.tpTerms.Controls.Add(this.ctlTermDefinitions);
            this.tpTerms.Location = new System.Drawing.Point(4, 22);
            this.tpTerms.Name = "tpTerms";
            this.tpTerms.Size = new System.Drawing.Size(356, 517);
            this.tpTerms.TabIndex = 1;
            this.tpTerms.Text = "Worte(Ausdrücke,Terme)";
            this.tpTerms.UseVisualStyleBackColor = true;
            // 
            // ctlTermDefinitions
            // 
            this.ctlTermDefinitions.BackColor = System.Drawing.Color.White;
            this.ctlTermDefinitions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTermDefinitions.Location = new System.Drawing.Point(0, 0);
            this.ctlTermDefinitions.Margin = new System.Windows.Forms.Padding(0);
            this.ctlTermDefinitions.Name = "ctlTermDefinitions";
            this.ctlTermDefinitions.Size = new System.Drawing.Size(356, 517);
            this.ctlTermDefinitions.TabIndex = 1;
            // 
            // lsTop
            // 
            this.lsTop.BackColor = System.Drawing.Color.White;
            this.lsTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.lsTop.Location = new System.Drawing.Point(0, 0);
            this.lsTop.Name = "lsTop";
            this.lsTop.Size = new System.Drawing.Size(364, 30);
            this.lsTop.TabIndex = 2;
            // 
            // PELMETRAGenderingSideBarControl
            // 
            this.Controls.Add(this.tabGendering);
            this.Controls.Add(this.lsTop);
            this.Name = "PELMETRAGenderingSideBarControl";
            this.Size = new System.Drawing.Size(364, 573);
            this.tabGendering.ResumeLayout(false);
            this.tpInstances.ResumeLayout(false);
            this.tpRoles.ResumeLayout(false);
            this.tpTerms.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void ctlTermInstances_InstanceSelected(object sender, PELMETRATermInstanceEventArgs e)
        {
			// A cleared list selection collapses the editor selection to position 0.
			if (e.IsNull)
			{
				this._parent.Select(0, 0);
				return;
			}
			// SelectTermInstanceByID moves the list selection only while _uiEvents.Enabled; the
			// editor selection here runs inside a PushPopSection of that same object.
			using (this._uiEvents.PushPopSection())
			{
				this._parent.SelectGenderingInstance(e.Instance);
			}
       }

        public void SelectTermInstanceByID(Guid yInstanceID)
        {
            if (this._uiEvents.Enabled)
            {
                this.ctlTermInstances.ListView.Focus();
                this.ctlTermInstances.SelectInstanceByID(yInstanceID);
            }
        }
    }
}

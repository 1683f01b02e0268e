/*
 * Edits one term instance in a validating dialog. The constructor stores the data store and
 * instance, fills the role list and the term control, then reads and validates. OnPELMETRAReadData
 * copies the instance's fields into the controls, and OnPELMETRAWriteData copies them back,
 * falling back to Male, Nominativ and Singular when a drop-down has nothing selected. XShowLabels
 * recomputes the index, role-term and usage labels after each read and on each validation. Picking
 * a role from the context menu writes it into the instance at once, and the new-term button adds
 * an accepted definition to the data store.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Gendering
{
    public partial class PELMETRAFormEditTermInstance : PELMETRADialogWithValidation
    {
        private PELMETRAGenderingDataStore _dataStore;
        private PELMETRATermInstance _instance;

        /// <summary>
        /// Returns the object passed to the constructor, so every write lands in the caller's own
        /// instance.
        /// </summary>
        public PELMETRATermInstance Instance
        {
            get { return _instance; }
        }

        private PELMETRAGenderingDataStore DataStore { get { return _dataStore; } }

        /// <summary>
        /// Both the role list and the term control's data store are set before PELMETRAReadData, so the
        /// role and term selections made while reading have their sources filled.
        /// </summary>
        public PELMETRAFormEditTermInstance(PELMETRAGenderingDataStore yDataStore, PELMETRATermInstance yInstance)
            : this()
        {
            _dataStore = yDataStore;
            _instance = yInstance;
            this.lblSelectedRole.SetDataSource(yDataStore.RolesDictionary.GetAllDefinitions());
            this.ctlInstanceTerm.DataStore = yDataStore;
            this.PELMETRAReadData();
            this.PELMETRAValidateData();
        }

        /// <summary>
        /// Fills the sex, case and number drop-downs first, so PELMETRAReadData can later select their
        /// items by tag.
        /// </summary>
        public PELMETRAFormEditTermInstance()
        {
            InitializeComponent();
            cmbCase.PELMETRASetListDataSource(PELMETRATermCased.GetCasesList(), PELMETRADropDownSetDataSourceFlags.None);
            cmbSex.PELMETRASetListDataSource(PELMETRATermSexed.GetSexList(), PELMETRADropDownSetDataSourceFlags.None);
            cmbNumber.PELMETRASetListDataSource(PELMETRATermNumbered.GetNumberList(), PELMETRADropDownSetDataSourceFlags.None);
        }

        protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
        {
            // The labels are rebuilt from the instance on every validation pass, before the base
            // validation runs.
            XShowLabels();
            return base.OnPELMETRAValidateData(yListener, e);
        }

        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
            txtText.Text = Instance.Text;
            // The term is selected with SuppressNotification passed, unlike the forced
            // notification sent after a new term is created.
            this.ctlInstanceTerm.SetSelectedTermByID(Instance.InstanceTermID, PELMETRANotificationEventType.SuppressNotification);
            lblSelectedRole.SelectedRole = Instance.Role;
            lblInstance.Text = Instance.InstanceFormatted;
            cmbSex.PELMETRASetSelectedItemTag<PELMETRATermSex>(Instance.Sex);
            cmbCase.PELMETRASetSelectedItemTag<PELMETRATermCase>(Instance.Case);
            cmbNumber.PELMETRASetSelectedItemTag<PELMETRATermNumber>(Instance.Number);
            XShowLabels();
        }

        private void XShowLabels()
        {
            // Index and EndIndex are shown 1-based and Length as stored. For example, Index 4,
            // EndIndex 9 and Length 6 give "5 - 10 (Länge: 6)".
            lblIndex.Text = string.Format("{0} - {1} (Länge: {2})", Instance.Index + 1, Instance.EndIndex + 1, Instance.Length);
            // The role term is shown only when both Role and RoleTerm are set; otherwise the label
            // is emptied.
            if (Instance.Role != null && Instance.RoleTerm != null)
            {
                lblRoleTerm.Text = string.Format("Role-Term: {0}({1})", Instance.RoleTerm.Name, Instance.RoleTerm.ClassName );
            }
            else
            {
                lblRoleTerm.Text = "";
            }
            lblInstance.Text = Instance.InstanceFormatted;
        }
        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            // The text is trimmed before it is stored, while the term-search and new-term buttons
            // read it untrimmed or trimmed as noted there.
            Instance.Text = txtText.Text.Trim();
            Instance.InstanceTermID = ctlInstanceTerm.SelectedTermID;
            Instance.Role = lblSelectedRole.SelectedRole;
            Instance.Sex = cmbSex.PELMETRAGetSelectedItemTag<PELMETRATermSex>(PELMETRATermSex.Male);
            Instance.Case = cmbCase.PELMETRAGetSelectedItemTag<PELMETRATermCase>(PELMETRATermCase.Nominativ);
            Instance.Number = cmbNumber.PELMETRAGetSelectedItemTag<PELMETRATermNumber>(PELMETRATermNumber.Singular);
        }

        private void lblSelectedRole_PELMETRAContextMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            // A tag that is not a role definition sets Role to null. The reread that follows
            // resets every control from the instance, so values typed but not yet written are
            // replaced.
            Instance.Role = e.ClickedItem.Tag as PELMETRARoleDefinition;
            PELMETRAReadData();
        }

        private void btnSearchTerm_Click(object sender, EventArgs e)
        {
            ctlInstanceTerm.StartSearch(txtText.Text.Trim());
        }

        private void btnNewTerm_Click(object sender, EventArgs e)
        {
            PELMETRATermDefinition xDef = new PELMETRATermDefinition();
            xDef.Name = txtText.Text;
            // The new definition is named after the untrimmed text and is added to the data store
            // only if the dialog returns OK.
            using (var frm = new PELMETRAFormEditTermDefinition(this.DataStore, xDef))
            {
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    this.DataStore.TermsDictionary.Add(frm.TermDefinition);
                    this.ctlInstanceTerm.SetSelectedTermByID(frm.TermDefinition.ID, PELMETRANotificationEventType.SuppressNotification);
                    // This notification is forced because the selection just made passed
                    // SuppressNotification.
                    this.OnPELMETRAEventNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, ""));
                }
            }
        }
    }
}

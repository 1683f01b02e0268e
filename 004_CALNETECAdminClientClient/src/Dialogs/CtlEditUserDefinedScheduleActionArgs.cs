/*
 * Edits a ScheduleActionArgs set of name/value entries. The list view shows every entry, and one
 * of two detail panels edits the selected entry: a free-text panel when names are unrestricted, or
 * a drop-down panel when NameLimitation restricts names to PossibleNames. Every edit handler
 * writes straight into Parameters and then calls ShowParameters, which rebuilds the combo items
 * and list rows and reselects the previous row by name. Renames depend on the Enter handlers
 * saving the name shown on focus in the editor's Tag, so the later Validated or
 * SelectionChangeCommitted handler knows which entry to move.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Environment.Data.Admin.Scheduling20;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	public class CtlEditUserDefinedScheduleActionArgs : CALNETEC.Common.PELMETRAUserControl
	{
		#region private fields
		
		private System.Windows.Forms.Panel panFreeEntry;
		private System.Windows.Forms.Panel panLimitedEntry;
		private System.Windows.Forms.Label lbFreeName;
		private System.Windows.Forms.TextBox txtFreeName;
		private System.Windows.Forms.Label lbFreeWert;
		private System.Windows.Forms.TextBox txtFreeWert;
		private System.Windows.Forms.ComboBox cbLimitedName;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colWert;
		private System.Windows.Forms.Panel panDetails;
		private System.Windows.Forms.ListView lvParameter;
		private System.Windows.Forms.Splitter splitter;
		private System.Windows.Forms.Label lbNameLimited;
		private System.Windows.Forms.Label lbWertLimited;
		private System.Windows.Forms.TextBox txtWertLimited;
		private System.Windows.Forms.Panel panButtons;
		private System.Windows.Forms.Button btAdd;
		private System.Windows.Forms.Button btDel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Starts as an empty args object so the handlers work before a caller assigns Parameters;
		/// the setter replaces this reference.
		/// </summary>
		private CALNETEC.Environment.Data.Admin.Scheduling20.ScheduleActionArgs _parameters = new ScheduleActionArgs();	

		#endregion


		#region construction and destruction

		public CtlEditUserDefinedScheduleActionArgs()
		{
			InitializeComponent();
			// Shows the free-entry panel, which the designer leaves hidden, until ShowParameters
			// picks a panel by NameLimitation.
			panFreeEntry.Dock = DockStyle.Fill;
			panFreeEntry.Show();
			panFreeEntry.BringToFront();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvParameter = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colWert = new System.Windows.Forms.ColumnHeader();
			this.splitter = new System.Windows.Forms.Splitter();
			this.panFreeEntry = new System.Windows.Forms.Panel();
			this.txtFreeName = new System.Windows.Forms.TextBox();
			this.lbFreeName = new System.Windows.Forms.Label();
			this.lbFreeWert = new System.Windows.Forms.Label();
			this.txtFreeWert = new System.Windows.Forms.TextBox();
			this.panLimitedEntry = new System.Windows.Forms.Panel();
			this.cbLimitedName = new System.Windows.Forms.ComboBox();
			this.lbNameLimited = new System.Windows.Forms.Label();
			this.lbWertLimited = new System.Windows.Forms.Label();
			this.txtWertLimited = new System.Windows.Forms.TextBox();
			this.panDetails = new System.Windows.Forms.Panel();
			this.panButtons = new System.Windows.Forms.Panel();
			this.btAdd = new System.Windows.Forms.Button();
			this.btDel = new System.Windows.Forms.Button();
			this.panFreeEntry.SuspendLayout();
			this.panLimitedEntry.SuspendLayout();
			this.panDetails.SuspendLayout();
			this.panButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvParameter
			// 
			this.lvParameter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.colName,
																						  this.colWert});
			this.lvParameter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvParameter.FullRowSelect = true;
			this.lvParameter.HideSelection = false;
			this.lvParameter.Location = new System.Drawing.Point(0, 0);
			this.lvParameter.MultiSelect = false;
			this.lvParameter.Name = "lvParameter";
			this.lvParameter.Size = new System.Drawing.Size(344, 111);
			this.lvParameter.TabIndex = 0;
			this.lvParameter.View = System.Windows.Forms.View.Details;
			this.lvParameter.SelectedIndexChanged += new System.EventHandler(this.lvParameter_SelectedIndexChanged);
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 149;
			// 
			// colWert
			// 
			this.colWert.Text = "Wert";
			this.colWert.Width = 487;
			// 
			// splitter
			// 
			this.splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter.Location = new System.Drawing.Point(0, 111);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(344, 5);
			this.splitter.TabIndex = 1;
			this.splitter.TabStop = false;
			// 
			// panFreeEntry
			// 
			this.panFreeEntry.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.txtFreeName,
																					   this.lbFreeName,
																					   this.lbFreeWert,
																					   this.txtFreeWert});
			this.panFreeEntry.Location = new System.Drawing.Point(16, 8);
			this.panFreeEntry.Name = "panFreeEntry";
			this.panFreeEntry.Size = new System.Drawing.Size(184, 88);
			this.panFreeEntry.TabIndex = 2;
			this.panFreeEntry.Visible = false;
			// 
			// txtFreeName
			// 
			this.txtFreeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFreeName.Location = new System.Drawing.Point(48, 8);
			this.txtFreeName.Name = "txtFreeName";
			this.txtFreeName.Size = new System.Drawing.Size(128, 20);
			this.txtFreeName.TabIndex = 1;
			this.txtFreeName.Text = "";
			this.txtFreeName.Validated += new System.EventHandler(this.txtFreeName_Validated);
			this.txtFreeName.Enter += new System.EventHandler(this.txtFreeName_Enter);
			// 
			// lbFreeName
			// 
			this.lbFreeName.Location = new System.Drawing.Point(8, 8);
			this.lbFreeName.Name = "lbFreeName";
			this.lbFreeName.Size = new System.Drawing.Size(40, 20);
			this.lbFreeName.TabIndex = 0;
			this.lbFreeName.Text = "Name:";
			this.lbFreeName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbFreeWert
			// 
			this.lbFreeWert.Location = new System.Drawing.Point(8, 32);
			this.lbFreeWert.Name = "lbFreeWert";
			this.lbFreeWert.Size = new System.Drawing.Size(40, 20);
			this.lbFreeWert.TabIndex = 0;
			this.lbFreeWert.Text = "Wert:";
			this.lbFreeWert.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtFreeWert
			// 
			this.txtFreeWert.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFreeWert.Location = new System.Drawing.Point(48, 32);
			this.txtFreeWert.Multiline = true;
			this.txtFreeWert.Name = "txtFreeWert";
			this.txtFreeWert.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtFreeWert.Size = new System.Drawing.Size(128, 48);
			this.txtFreeWert.TabIndex = 1;
			this.txtFreeWert.Text = "";
			this.txtFreeWert.WordWrap = false;
			this.txtFreeWert.Validated += new System.EventHandler(this.txtFreeWert_Validated);
			// 
			// panLimitedEntry
			// 
			this.panLimitedEntry.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.cbLimitedName,
																						  this.lbNameLimited,
																						  this.lbWertLimited,
																						  this.txtWertLimited});
			this.panLimitedEntry.Location = new System.Drawing.Point(144, 24);
			this.panLimitedEntry.Name = "panLimitedEntry";
			this.panLimitedEntry.Size = new System.Drawing.Size(192, 88);
			this.panLimitedEntry.TabIndex = 2;
			this.panLimitedEntry.Visible = false;
			// 
			// cbLimitedName
			// 
			this.cbLimitedName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbLimitedName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLimitedName.Location = new System.Drawing.Point(48, 8);
			this.cbLimitedName.Name = "cbLimitedName";
			this.cbLimitedName.Size = new System.Drawing.Size(136, 21);
			this.cbLimitedName.TabIndex = 5;
			this.cbLimitedName.Enter += new System.EventHandler(this.cbLimitedName_Enter);
			this.cbLimitedName.SelectionChangeCommitted += new System.EventHandler(this.cbLimitedName_SelectionChangeCommitted);
			// 
			// lbNameLimited
			// 
			this.lbNameLimited.Location = new System.Drawing.Point(8, 8);
			this.lbNameLimited.Name = "lbNameLimited";
			this.lbNameLimited.Size = new System.Drawing.Size(40, 20);
			this.lbNameLimited.TabIndex = 3;
			this.lbNameLimited.Text = "Name:";
			this.lbNameLimited.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbWertLimited
			// 
			this.lbWertLimited.Location = new System.Drawing.Point(8, 32);
			this.lbWertLimited.Name = "lbWertLimited";
			this.lbWertLimited.Size = new System.Drawing.Size(40, 20);
			this.lbWertLimited.TabIndex = 2;
			this.lbWertLimited.Text = "Wert:";
			this.lbWertLimited.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtWertLimited
			// 
			this.txtWertLimited.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtWertLimited.Location = new System.Drawing.Point(48, 32);
			this.txtWertLimited.Multiline = true;
			this.txtWertLimited.Name = "txtWertLimited";
			this.txtWertLimited.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtWertLimited.Size = new System.Drawing.Size(136, 48);
			this.txtWertLimited.TabIndex = 4;
			this.txtWertLimited.Text = "";
			this.txtWertLimited.WordWrap = false;
			this.txtWertLimited.Validated += new System.EventHandler(this.txtWertLimited_Validated);
			// 
			// panDetails
			// 
			this.panDetails.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.panFreeEntry,
																					 this.panLimitedEntry});
			this.panDetails.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panDetails.Location = new System.Drawing.Point(0, 148);
			this.panDetails.Name = "panDetails";
			this.panDetails.Size = new System.Drawing.Size(344, 100);
			this.panDetails.TabIndex = 3;
			// 
			// panButtons
			// 
			this.panButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.btAdd,
																					 this.btDel});
			this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panButtons.Location = new System.Drawing.Point(0, 116);
			this.panButtons.Name = "panButtons";
			this.panButtons.Size = new System.Drawing.Size(344, 32);
			this.panButtons.TabIndex = 4;
			// 
			// btAdd
			// 
			this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAdd.Location = new System.Drawing.Point(184, 8);
			this.btAdd.Name = "btAdd";
			this.btAdd.TabIndex = 0;
			this.btAdd.Text = "Hinzufügen";
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// btDel
			// 
			this.btDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btDel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btDel.Location = new System.Drawing.Point(264, 8);
			this.btDel.Name = "btDel";
			this.btDel.Size = new System.Drawing.Size(75, 24);
			this.btDel.TabIndex = 0;
			this.btDel.Text = "Entfernen";
			this.btDel.Click += new System.EventHandler(this.btDel_Click);
			// 
			// CtlEditUserDefinedScheduleActionArgs
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lvParameter,
																		  this.splitter,
																		  this.panButtons,
																		  this.panDetails});
			this.Name = "CtlEditUserDefinedScheduleActionArgs";
			this.Size = new System.Drawing.Size(344, 248);
			this.panFreeEntry.ResumeLayout(false);
			this.panLimitedEntry.ResumeLayout(false);
			this.panDetails.ResumeLayout(false);
			this.panButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region properties

		[Browsable(false),	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CALNETEC.Environment.Data.Admin.Scheduling20.ScheduleActionArgs Parameters
		{
			get { return _parameters; }
			// Assigning rebuilds the view at once, and edits go into this same object, so the
			// caller reads them back through the getter.
			set { _parameters = value; ShowParameters(); }
		}

		#endregion
		
		#region protected & private functions

		/// <summary>
		/// Delete needs at least one entry. With NameLimitation, Add stays enabled only while fewer
		/// names are used than PossibleNames holds, e.g. 2 of 3 enables it and 3 of 3 disables it.
		/// The editors are enabled only while a row is selected.
		/// </summary>
		private void XAbleControls()
		{
			btDel.Enabled = Parameters.Names.Length > 0;
			if (Parameters.NameLimitation)
				btAdd.Enabled = Parameters.Names.Length < Parameters.PossibleNames.Length;
			else
				btAdd.Enabled = true;

			bool AreAdjustable = lvParameter.SelectedItems.Count > 0;
			txtFreeName.Enabled = AreAdjustable;
			txtFreeWert.Enabled = AreAdjustable;
			cbLimitedName.Enabled = AreAdjustable;
			txtWertLimited.Enabled = AreAdjustable;
		}

		private void ShowParameters()
		{

			// Remembers the selected row's name from its Tag, since the list is cleared below; the
			// row with the same name is reselected afterwards.
			string CurrentName = null;
			foreach(ListViewItem item in lvParameter.SelectedItems)
				CurrentName = item.Tag as string;

			cbLimitedName.Items.Clear();
			foreach(string aName in Parameters.PossibleNames)
				cbLimitedName.Items.Add(aName);

			lvParameter.Items.Clear();
			foreach(string aName in Parameters.Names)
			{
				// The Tag keeps the entry name so the handlers can map a row back to its entry in
				// Parameters.
				ListViewItem item = new ListViewItem(new string[] { aName, Parameters[aName, ""] });
				item.Tag = aName;
				lvParameter.Items.Add(item);
				if (aName == CurrentName)
				{
					item.Focused = true;
					item.Selected = true;
				}
			}

			if (Parameters.NameLimitation)
			{
				panFreeEntry.Hide();
				panLimitedEntry.Dock = DockStyle.Fill;
				panLimitedEntry.Show();
				panLimitedEntry.BringToFront();
			}
			else
			{
				panLimitedEntry.Hide();
				panFreeEntry.Dock = DockStyle.Fill;
				panFreeEntry.Show();
				panFreeEntry.BringToFront();
			}
		}
		
		private void txtWertLimited_Validated(object sender, System.EventArgs e)
		{
			string aName = cbLimitedName.Text;
			Parameters[aName] = txtWertLimited.Text;
			ShowParameters();
		}

		private void txtFreeWert_Validated(object sender, System.EventArgs e)
		{
			string aName = txtFreeName.Text;
			Parameters[aName] = txtFreeWert.Text;
			ShowParameters();
		}

		/// <summary>
		/// If the chosen name is already used, the combo text reverts to the name saved by
		/// cbLimitedName_Enter. Otherwise the value under the old name is moved to the new name.
		/// Nothing happens if no name was saved on entry.
		/// </summary>
		private void cbLimitedName_SelectionChangeCommitted(object sender, EventArgs e)
		{
			string oldName = cbLimitedName.Tag as string;
			if (oldName != null)
			{
				string aName = cbLimitedName.SelectedItem as string;
				if (aName != null && aName != oldName)
				{
					if (Array.IndexOf(Parameters.Names, aName) >= 0)
						cbLimitedName.Text = oldName;
					else
					{
						string aValue = Parameters[oldName, ""];
						Parameters.Remove(oldName);
						Parameters[aName] = aValue;
					}
				}
				ShowParameters();
			}
		}

		/// <summary>
		/// Same rename for free names, using the trimmed text. If the new name clashes with another
		/// entry, the text box reverts. Otherwise the value is removed under the old name and
		/// stored under the new one, even when the name is unchanged.
		/// </summary>
		private void txtFreeName_Validated(object sender, System.EventArgs e)
		{
			string oldName = txtFreeName.Tag as string;
			if (oldName != null)
			{
				string newName = txtFreeName.Text.Trim();
				if (newName != oldName && Array.IndexOf(Parameters.Names, newName) >= 0)
					txtFreeName.Text = oldName;
				else
				{
					string aValue = Parameters[oldName, ""];
					Parameters.Remove(oldName);
					Parameters[newName] = aValue;
				}
				ShowParameters();
			}
		}

		private void txtFreeName_Enter(object sender, EventArgs e)
		{
			txtFreeName.Tag = txtFreeName.Text;
		}

		private void cbLimitedName_Enter(object sender, System.EventArgs e)
		{
			cbLimitedName.Tag = cbLimitedName.Text;
		}

		/// <summary>
		/// Loads the name and value into both panels, so whichever panel ShowParameters shows is
		/// current; MultiSelect is off, so the loop sees at most one row.
		/// </summary>
		private void lvParameter_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lvParameter.SelectedItems.Count > 0)
			{
				foreach(ListViewItem item in lvParameter.SelectedItems)
				{
					string aName = item.Tag as string;
					if (aName != null)
					{
						string aValue = Parameters[aName, ""];

						txtFreeName.Text = aName;
						cbLimitedName.Text = aName;

						txtFreeWert.Text = aValue;
						txtWertLimited.Text = aValue;
					}
				}
			}
			XAbleControls();
		}

		/// <summary>
		/// With NameLimitation, the first PossibleNames entry not yet used is picked. Otherwise, or
		/// when none is free, the default in nextAdd is kept. The new entry gets an empty value,
		/// and selecting its row below raises lvParameter_SelectedIndexChanged to load it into the
		/// editors.
		/// </summary>
		private void btAdd_Click(object sender, System.EventArgs e)
		{
			string nextAdd = "Unbenannt";
			if (Parameters.NameLimitation)
			{
				ArrayList usedNames = new ArrayList(Parameters.Names);
				foreach(string aName in Parameters.PossibleNames)
				{
					if (!usedNames.Contains(aName))
					{
						nextAdd = aName; 
						break;
					}
				}
			}
			Parameters[nextAdd] = "";
			ShowParameters();

			foreach(ListViewItem item in lvParameter.Items)
			{
				string nextName = item.Tag as string;
				if (nextName != null && nextName == nextAdd)
				{
					item.Focused = true;
					item.Selected = true;
					break;
				}
			}
		}

		/// <summary>
		/// Removes the selected entry, then selects the row at the removed index, clamped to the
		/// new last row. For example, deleting index 2 of three rows leaves two, so index 1 is
		/// selected; deleting the only row clamps to -1 and selects nothing.
		/// </summary>
		private void btDel_Click(object sender, System.EventArgs e)
		{
			int nextIndex = -1;
			foreach(ListViewItem item in lvParameter.SelectedItems)
			{
				string aName = item.Tag as string;
				if (aName != null)
				{
					Parameters.Remove(aName);
					nextIndex = item.Index;
				}
			}
			ShowParameters();
			if (nextIndex >= 0)
			{
				if (nextIndex >= lvParameter.Items.Count)
					nextIndex = lvParameter.Items.Count - 1;
				
				if (nextIndex >= 0)
				{
					lvParameter.Items[nextIndex].Focused = true;
					lvParameter.Items[nextIndex].Selected = true;
				}
			}
		}
		#endregion
	}
}

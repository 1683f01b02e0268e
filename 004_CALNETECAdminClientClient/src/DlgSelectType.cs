/*
 * A dialog for choosing a type from a list that the admin client provider's GetSuitableTypes
 * returns, given the ScheduleActionArgs type and a set of short assembly names. On load, the combo
 * box is filled with the sorted assembly names from the update pool. Picking a name refills the
 * list with that assembly's types. Checking the "all" box asks for confirmation, then fills the
 * list from every pool name while a busy form shows. Selecting an item shows its Category and
 * Description attributes in a bottom panel, and SelectedType reads and writes the selection
 * through the items' Tag values. Errors while filling are written to the debug log and are not
 * thrown.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

namespace CALNETEC.AdminClient.Client
{
	/// <summary>
	/// Auswahl des Typs für die Aktionen eines Zeitplanes
	/// </summary>
	public class DlgSelectType : FormWithCALNETECIcon
	{
		private IScheduleDialogsUIProvider				_adminClient;
		private int										_disableEventsCount;

		private System.Windows.Forms.ImageList			ilIcons;
		private System.Windows.Forms.Label lbAssemblyName;
		private System.Windows.Forms.ComboBox cbAssemblyName;
		private System.Windows.Forms.CheckBox chkAll;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colNamespace;
		private System.Windows.Forms.ColumnHeader colAssembly;
		private System.Windows.Forms.ListView lvKlassen;
		private System.Windows.Forms.Panel panButtons;
		private System.Windows.Forms.Panel panSelect;
		private System.Windows.Forms.Panel panDesc;
		private System.Windows.Forms.RichTextBox rtbDescription;
		private System.ComponentModel.IContainer components;

		public DlgSelectType(IScheduleDialogsUIProvider yClient)
		{
			_adminClient				= yClient;
			InitializeComponent();
			// The designer code does not attach the image list to the view, and the items added
			// later use image index 1 from it.
			lvKlassen.LargeImageList	= ilIcons;
			lvKlassen.SmallImageList	= ilIcons;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgSelectType));
			this.ilIcons = new System.Windows.Forms.ImageList(this.components);
			this.lbAssemblyName = new System.Windows.Forms.Label();
			this.cbAssemblyName = new System.Windows.Forms.ComboBox();
			this.chkAll = new System.Windows.Forms.CheckBox();
			this.lvKlassen = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colNamespace = new System.Windows.Forms.ColumnHeader();
			this.colAssembly = new System.Windows.Forms.ColumnHeader();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.panButtons = new System.Windows.Forms.Panel();
			this.panSelect = new System.Windows.Forms.Panel();
			this.panDesc = new System.Windows.Forms.Panel();
			this.rtbDescription = new System.Windows.Forms.RichTextBox();
			this.panButtons.SuspendLayout();
			this.panSelect.SuspendLayout();
			this.panDesc.SuspendLayout();
			this.SuspendLayout();
			// 
			// ilIcons
			// 
			this.ilIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.ilIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilIcons.ImageStream")));
			this.ilIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lbAssemblyName
			// 
			this.lbAssemblyName.BackColor = System.Drawing.Color.Transparent;
			this.lbAssemblyName.Location = new System.Drawing.Point(8, 8);
			this.lbAssemblyName.Name = "lbAssemblyName";
			this.lbAssemblyName.Size = new System.Drawing.Size(64, 21);
			this.lbAssemblyName.TabIndex = 0;
			this.lbAssemblyName.Text = "Assembly:";
			this.lbAssemblyName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbAssemblyName
			// 
			this.cbAssemblyName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.cbAssemblyName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAssemblyName.Location = new System.Drawing.Point(64, 8);
			this.cbAssemblyName.Name = "cbAssemblyName";
			this.cbAssemblyName.Size = new System.Drawing.Size(208, 21);
			this.cbAssemblyName.TabIndex = 1;
			this.cbAssemblyName.SelectedIndexChanged += new System.EventHandler(this.cbAssemblyName_SelectedIndexChanged);
			// 
			// chkAll
			// 
			this.chkAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.chkAll.BackColor = System.Drawing.Color.Transparent;
			this.chkAll.Location = new System.Drawing.Point(280, 8);
			this.chkAll.Name = "chkAll";
			this.chkAll.TabIndex = 2;
			this.chkAll.Text = "Alle Assemblies";
			this.chkAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
			// 
			// lvKlassen
			// 
			this.lvKlassen.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.lvKlassen.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colName,
																						this.colNamespace,
																						this.colAssembly});
			this.lvKlassen.FullRowSelect = true;
			this.lvKlassen.HideSelection = false;
			this.lvKlassen.Location = new System.Drawing.Point(8, 40);
			this.lvKlassen.MultiSelect = false;
			this.lvKlassen.Name = "lvKlassen";
			this.lvKlassen.Size = new System.Drawing.Size(376, 197);
			this.lvKlassen.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lvKlassen.TabIndex = 3;
			this.lvKlassen.View = System.Windows.Forms.View.Details;
			this.lvKlassen.SelectedIndexChanged += new System.EventHandler(this.lvKlassen_SelectedIndexChanged);
			// 
			// colName
			// 
			this.colName.Text = "Klassenname";
			this.colName.Width = 180;
			// 
			// colNamespace
			// 
			this.colNamespace.Text = "Namespace";
			this.colNamespace.Width = 320;
			// 
			// colAssembly
			// 
			this.colAssembly.Text = "Assembly";
			this.colAssembly.Width = 200;
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(232, 8);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 5;
			this.btOK.Text = "OK";
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(312, 8);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 5;
			this.btCancel.Text = "Abbrechen";
			// 
			// panButtons
			// 
			this.panButtons.Controls.Add(this.btCancel);
			this.panButtons.Controls.Add(this.btOK);
			this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panButtons.Location = new System.Drawing.Point(0, 293);
			this.panButtons.Name = "panButtons";
			this.panButtons.Size = new System.Drawing.Size(392, 40);
			this.panButtons.TabIndex = 6;
			// 
			// panSelect
			// 
			this.panSelect.Controls.Add(this.lvKlassen);
			this.panSelect.Controls.Add(this.chkAll);
			this.panSelect.Controls.Add(this.cbAssemblyName);
			this.panSelect.Controls.Add(this.lbAssemblyName);
			this.panSelect.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panSelect.Location = new System.Drawing.Point(0, 0);
			this.panSelect.Name = "panSelect";
			this.panSelect.Size = new System.Drawing.Size(392, 237);
			this.panSelect.TabIndex = 6;
			// 
			// panDesc
			// 
			this.panDesc.Controls.Add(this.rtbDescription);
			this.panDesc.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panDesc.Location = new System.Drawing.Point(0, 237);
			this.panDesc.Name = "panDesc";
			this.panDesc.Size = new System.Drawing.Size(392, 56);
			this.panDesc.TabIndex = 6;
			this.panDesc.Visible = false;
			// 
			// rtbDescription
			// 
			this.rtbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rtbDescription.Location = new System.Drawing.Point(8, 8);
			this.rtbDescription.Name = "rtbDescription";
			this.rtbDescription.ReadOnly = true;
			this.rtbDescription.Size = new System.Drawing.Size(376, 48);
			this.rtbDescription.TabIndex = 0;
			this.rtbDescription.Text = "";
			// 
			// DlgSelectType
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(392, 333);
			this.Controls.Add(this.panSelect);
			this.Controls.Add(this.panDesc);
			this.Controls.Add(this.panButtons);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(376, 353);
			this.Name = "DlgSelectType";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Klasse auswählen";
			this.panButtons.ResumeLayout(false);
			this.panSelect.ResumeLayout(false);
			this.panDesc.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Wählt die Assembly und den Typ mit dem angegebenen Namen aus
		/// </summary>
		public void SetSelectedType(string yAssemblyName,string yFullTypeName)
		{
			_disableEventsCount++;
			try
			{
				// The first combo entry that matches, ignoring case, is selected; setting
				// SelectedItem also raises the combo's change handler, which fills the list too.
				foreach (string assemblyName in this.cbAssemblyName.Items)
				{
					if (string.Compare(assemblyName,yAssemblyName,true) == 0)
					{
						this.cbAssemblyName.Text = assemblyName;
						this.cbAssemblyName.SelectedItem = assemblyName;
						break;
					}
				}

				// The list is filled from yAssemblyName even when no combo entry matched, so the
				// type can still be found.
				FillListWithClasses(yAssemblyName);

				// Type names are compared ignoring case, so every item whose FullName matches gets
				// selected and focused.
				foreach (ListViewItem item in lvKlassen.Items)
				{
					Type classType = item.Tag as Type;
					if (classType != null && string.Compare(yFullTypeName,classType.FullName,true) == 0)
					{
						item.Focused	= true;
						item.Selected	= true;
					}
				}
			}
			finally
			{
				_disableEventsCount--;
			}
		}


		/// <summary>
		/// Ruft den ausgewählten Typ ab oder setzt ihn
		/// </summary>
		public Type SelectedType
		{
			get
			{
				// The Tag of the first selected item holds the Type; if the Tag is not a Type,
				// this returns null.
				if (lvKlassen.SelectedItems.Count > 0)
					return lvKlassen.SelectedItems[0].Tag as Type;
				else
					return null;
			}
			set
			{
				// Null only clears the selection; otherwise the type's short assembly name from
				// GetName().Name picks both the combo entry and the list contents.
				if (value == null)
					lvKlassen.SelectedItems.Clear();
				else
					SetSelectedType(value.Assembly.GetName().Name, value.FullName);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Because the combo is filled only here, a SelectedType set before the form loads
			// finds no combo entry, though it still fills the list.
			FillComboWithAssemblyNames();
		}

		private void FillComboWithAssemblyNames()
		{
			CALNETEC.Common.Exceptions.ExceptionListener	list	= new CALNETEC.Common.Exceptions.ExceptionListener("FillComboWithAssemblyNames");
			try
			{
				string[]				managedSchedulesAssemblyNames			= _adminClient.GetShortAssemblyNamesInUpdatePool(_adminClient.ClientSessionId);

				this.cbAssemblyName.Items.Clear();
				// The names are copied into an ArrayList so they can be sorted with the default
				// comparer before AddRange.
				ArrayList assemblyNames = new ArrayList(managedSchedulesAssemblyNames);
				assemblyNames.Sort();
				this.cbAssemblyName.Items.AddRange(assemblyNames.ToArray());
			}
			catch (Exception ex)
			{
				list.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}

			// If the provider throws, the exception is raised before Clear, so the combo keeps its
			// earlier items and the dialog stays usable.
			if (list.HasCatchedExceptions)
			{
				CALNETEC.Common.DebugLog.WriteLine("Fehler:\r\n{0}", list);
			}
		}

		private void FillListWithClasses(params string[] yAssemblyNames)
		{
			CALNETEC.Common.Exceptions.ExceptionListener list = new CALNETEC.Common.Exceptions.ExceptionListener("FillListWithAssemblies");
			try
			{
				// The list is cleared only after GetSuitableTypes returns, so a failing call
				// leaves the previous list in place.
				Type[] types = _adminClient.GetSuitableTypes(_adminClient.ClientSessionId,typeof(CALNETEC.Environment.Data.Admin.Scheduling20.ScheduleActionArgs),yAssemblyNames);
				this.lvKlassen.Items.Clear();
				foreach (Type type in types)
				{
					// The three texts match the name, namespace and assembly columns; the Tag
					// keeps the Type itself for SelectedType.
					ListViewItem item = new ListViewItem( new string[] {type.Name,type.Namespace,type.Assembly.GetName().Name} );
					item.ImageIndex = 1;
					item.Tag = type;
					lvKlassen.Items.Add(item);
				}

			}
			catch (Exception ex)
			{
				list.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}

			if (list.HasCatchedExceptions)
			{
				CALNETEC.Common.DebugLog.WriteLine("Fehler:\r\n{0}", list);
			}
		}

		private void cbAssemblyName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With DropDownList style, Text equals the selected entry.
			FillListWithClasses(cbAssemblyName.Text);
		}

		private void chkAll_CheckedChanged(object sender, System.EventArgs e)
		{
			bool busyShown = false;

			if (chkAll.Checked)
			{
				// When the user declines, setting Checked to false runs this handler again with
				// Checked false, which only re-enables the combo; this call then continues with
				// Checked false and skips the fill.
				if (System.Windows.Forms.MessageBox.Show(this,"Wollen Sie wirklich alle Assemblies nach passenden Typen durchsuchen?\r\nHinweis: Das kann einige Minuten dauern.","Wirklich alle Assemblies?",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
				{
					chkAll.Checked = false;
				}
				else
				{
					CALNETEC.Common.Busy.BusyForm.ShowForm("Bitte warten, Informationen werden ermittelt...");
					busyShown = true;
				}
			}

			// Unchecking does not refill the list, so the all-assembly results stay until a combo
			// entry is picked.
			cbAssemblyName.Enabled = !chkAll.Checked;
			if (chkAll.Checked)
			{
				try
				{
					FillListWithClasses(_adminClient.GetShortAssemblyNamesInUpdatePool(_adminClient.ClientSessionId));
				}
				finally
				{
					// The busy form is hidden even if fetching the names or the fill throws.
					if (busyShown)
					{
						CALNETEC.Common.Busy.BusyForm.HideForm();
					}
				}
			}
		}

		// Nach Ändern der Auswahl wird die Beschreibung des Typs angezeigt
		private void lvKlassen_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// When the selection is cleared, SelectedType is null and the description panel keeps
			// its last text and visibility.
			Type classType = SelectedType;

			if (classType != null)
			{
				rtbDescription.Clear();

				CategoryAttribute[]	catAttribs = classType.GetCustomAttributes(typeof(CategoryAttribute),true) as CategoryAttribute[];
				object[]			descAttribs = classType.GetCustomAttributes(typeof(DescriptionAttribute),true);

				if (catAttribs.Length > 0)
				{
					// The bold font applies to the text appended next, so the comma-joined
					// category list is bold and the descriptions after it are regular.
					rtbDescription.SelectionFont	= new System.Drawing.Font(rtbDescription.SelectionFont, System.Drawing.FontStyle.Bold);
					rtbDescription.AppendText(CALNETEC.Common.CommaSeparated.GetList(catAttribs,"Category")+": ");
					rtbDescription.SelectionFont	= new System.Drawing.Font(rtbDescription.SelectionFont, System.Drawing.FontStyle.Regular);
				}
				foreach (DescriptionAttribute descAttrib in descAttribs)
				{
					rtbDescription.AppendText(string.Format("{0}\r\n",descAttrib.Description));
				}

				// The panel is hidden when the type has neither Category nor Description
				// attributes.
				panDesc.Visible = (rtbDescription.Text != "");
			}
		}
	}
}

/*
 * Lists plugin definitions as checkable lines and returns the checked ones. Setting
 * SelectablePlugIns stores the array and adds one line per entry in the same order.
 * SelectedPluginDefinitions maps the checked indices back into that stored array, so the array
 * must not be reordered after it is set.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Update.Shared;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Lässt aus den angebotenen PlugIns die zu registrierenden ankreuzen.
	/// </summary>
	public class DialogSelectPlugIn : FormWithCALNETECIcon
	{
		private CheckedListBox clbPlugIns = new CheckedListBox();
		private Button btOK = new Button();
		private Button btCancel = new Button();
		/// <summary>
		/// Starts as an empty array, so SelectedPluginDefinitions returns an empty array before
		/// anything is set. A null value passed to the setter fails in its loop.
		/// </summary>
		private PlugInDefinitionAttribute[] _selectablePlugIns = new PlugInDefinitionAttribute[0];

		public DialogSelectPlugIn()
		{
			this.Text = "PlugIns auswählen";
			this.ClientSize = new System.Drawing.Size(400, 300);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			clbPlugIns.SetBounds(8, 8, 384, 248);
			// One click toggles the check box, instead of first selecting the line.
			clbPlugIns.CheckOnClick = true;
			btOK.SetBounds(236, 266, 75, 23);
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btCancel.SetBounds(317, 266, 75, 23);
			btCancel.Text = "Abbrechen";
			btCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { clbPlugIns, btOK, btCancel });
			this.AcceptButton = btOK;
			this.CancelButton = btCancel;
		}

		/// <summary>
		/// Die angebotenen PlugIns; keines ist angekreuzt.
		/// </summary>
		public PlugInDefinitionAttribute[] SelectablePlugIns
		{
			get { return _selectablePlugIns; }
			set
			{
				_selectablePlugIns = value;
				clbPlugIns.Items.Clear();
				foreach (PlugInDefinitionAttribute def in value)
				{
					// For example, PlugInName "Export", AssemblyName "A" and ClassName "B" show as
					// "Export (A, B)".
					clbPlugIns.Items.Add(def.PlugInName + " (" + def.AssemblyName + ", " + def.ClassName + ")");
				}
			}
		}

		public PlugInDefinitionAttribute[] SelectedPluginDefinitions
		{
			get
			{
				List<PlugInDefinitionAttribute> result = new List<PlugInDefinitionAttribute>();
				// Each checked index picks the entry at the same position in the stored array.
				// This holds because the list lines were added in array order, and reading this
				// after Cancel still returns the checked entries.
				foreach (int index in clbPlugIns.CheckedIndices)
				{
					result.Add(_selectablePlugIns[index]);
				}
				return result.ToArray();
			}
		}
	}
}

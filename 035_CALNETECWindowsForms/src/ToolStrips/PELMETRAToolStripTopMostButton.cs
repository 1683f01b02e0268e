/*
 * A tool strip button that switches its bound form's TopMost flag and shows a pin icon and tooltip
 * matching that flag. The form is bound through SetParentForm, either directly or through the
 * form-taking constructor. Binding hooks the form's HandleCreated and Load events so the icon is
 * refreshed once the form really exists. Refreshes run only while CALNETECRunMode.Active is set.
 * Clicking flips TopMost and refreshes at once, and Dispose unhooks the events and drops the form
 * reference.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	//--------------------------------------------------
	public class PELMETRAToolStripTopMostButton : PELMETRAToolStripButton
    //--------------------------------------------------
	{
		//--------------------------------------------------
		#region Spezifische Properties und Methoden
		//--------------------------------------------------

		public const string NAME_TOPMOST = "TOPMOST";

		/// <summary>
		/// Form whose TopMost flag the button toggles and mirrors; it is null until SetParentForm
		/// runs and again after Dispose, and then clicks and refreshes do nothing.
		/// </summary>
		private Form _parentForm;
		/// <summary>
		/// For a form with managed state, yAutoSaveSettings is written into its config's
		/// UseTopMost. The immediate refresh covers a form that is already shown, while the Load
		/// and HandleCreated hooks cover one that is not.
		/// </summary>
		public void SetParentForm(Form yParentForm, bool yAutoSaveSettings = false)
		{
			_parentForm = yParentForm;
			// vorkonfiguriertes settingsobjekt im e2kformular anweisen auf was es reagieren soll...
			if (_parentForm is Forms.PELMETRAFormWithManagedState)
			{
				(_parentForm as Forms.PELMETRAFormWithManagedState).PELMETRAConfig.UseTopMost = yAutoSaveSettings;
			}
			_parentForm.HandleCreated += new EventHandler(_parentForm_HandleCreated);
			_parentForm.Load += new EventHandler(_parentForm_Load);
			if (CALNETECRunMode.Active) ShowMenuItemTopMostState();
		}

		void _parentForm_Load(object sender, EventArgs e)
		{
			if (CALNETECRunMode.Active) ShowMenuItemTopMostState();
		}

		void _parentForm_HandleCreated(object sender, EventArgs e)
		{
			if (CALNETECRunMode.Active) ShowMenuItemTopMostState();
		}

		public PELMETRAToolStripTopMostButton(Form yParentForm, bool yAutoSaveSettings = false)
			: this()
		{
			SetParentForm(yParentForm, yAutoSaveSettings);
		}



		protected override void Dispose(bool disposing)
		{
			if (_parentForm != null)
			{
				// Removal works with freshly created delegates because delegates compare equal by
				// target and method.
				_parentForm.HandleCreated -= new EventHandler(_parentForm_HandleCreated);
				_parentForm.Load -= new EventHandler(_parentForm_Load);
				_parentForm = null;
			}
			base.Dispose(disposing);
		}

		//--------------------------------------------------
		#endregion Spezifische Properties und Methoden
		//--------------------------------------------------

		//--------------------------------------------------
		#region Konstruktoren
		//--------------------------------------------------
		public PELMETRAToolStripTopMostButton() : base(NAME_TOPMOST, "", ToolStripItemDisplayStyle.Image,
            Images.PELMETRAImageNames.DOCKING.ThumbOff, "")
        {
        }
        //--------------------------------------------------
        #endregion Konstruktoren
        //--------------------------------------------------

        //--------------------------------------------------
        #region Überschreibungen
        //--------------------------------------------------

		protected override void OnClick(EventArgs e)
		{
			if (_parentForm != null)
			{
				// The icon is refreshed before base.OnClick, so Click subscribers already see the
				// new state and image.
				_parentForm.TopMost = !_parentForm.TopMost;
				ShowMenuItemTopMostState();
			}
			base.OnClick(e);
		}


		//--------------------------------------------------
		#endregion Überschreibungen
		//--------------------------------------------------




		//--------------------------------------------------
		#region Interne Methoden
		//--------------------------------------------------

		/// <summary>
		/// Setzt anhand des TopMost-Zustandes des parent eine grafische Metapher im ToolStrip
		/// </summary>
		private void ShowMenuItemTopMostState()
		{
			if (_parentForm == null) return;
			// Wird von einem anderen Thread aufgerufen, wie der den Toolstrip GUI-mässig erstellt hat
			if (_parentForm.InvokeRequired)
			{
				_parentForm.Invoke(new MethodInvoker(ShowMenuItemTopMostState));
				return;
			}

			// Only a form that is not an MDI child gets the state icon and tooltip; an MDI child
			// just makes the button visible and leaves its image as it is.
			if (!_parentForm.IsMdiChild)
			{
				this.Visible = true;
				if (_parentForm.TopMost)
				{
					this.Image = ImageListStatifier.GetEnsuredImage(Images.PELMETRAImageNames.DOCKING.ThumbOnOrange);
					this.ToolTipText = "Fenster nicht im Vordergrund halten";
				}
				else
				{
					this.Image = ImageListStatifier.GetEnsuredImage(Images.PELMETRAImageNames.DOCKING.ThumbOff);
					this.ToolTipText = "Fenster im Vordergrund halten";
				}
			}
			else
			{
				this.Visible = true;
			}
		}


		//--------------------------------------------------
		#endregion Interne Methoden
		//--------------------------------------------------

	}

}

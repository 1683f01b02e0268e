/*
 * Right-aligned, image-only menu item that toggles the TopMost state of a parent form and shows
 * that state with an image and a tooltip. SetParentForm stores the form and hooks its
 * HandleCreated event, so the display is refreshed once the handle exists. It also refreshes at
 * once when CALNETECRunMode.Active. A click flips TopMost and refreshes, and Dispose unhooks the
 * event.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Menus
{
/// <summary>
	/// Fenster im Vordergrund
	/// </summary>
	public class PELMETRAMenuItemTopMost:PELMETRAMenuItem
	{
		//name
		public const string NAME_TOPMOST="TOPMOST";

		#region properties


		/// <summary>
		/// Null until SetParentForm is called; while null, clicks and refreshes change nothing.
		/// </summary>
		private System.Windows.Forms.Form _parentForm=null;
		/// <summary>
		/// Set Parent Form
		/// </summary>
		/// <param name="yParentForm"></param>
		public void SetParentForm(System.Windows.Forms.Form yParentForm)
		{
			//store
			_parentForm=yParentForm;
			//hook
			_parentForm.HandleCreated+=_parentForm_HandleCreated;
			//state
			if(CALNETEC.Common.CALNETECRunMode.Active)
			{
				this.ShowMenuItemTopMostState();
			}
		}

		/// <summary>
		/// Refreshes once the form's window handle exists.
		/// </summary>
		private void _parentForm_HandleCreated(object sender, EventArgs e)
		{
			if(CALNETEC.Common.CALNETECRunMode.Active)
			{
				this.ShowMenuItemTopMostState();
			}
		}

		#endregion

		#region constructors
		/// <summary>
		/// Runs the parameterless constructor first, so the look and shortcut are set before the
		/// parent is attached.
		/// </summary>
		public PELMETRAMenuItemTopMost(System.Windows.Forms.Form yParentForm):this()
		{
			//attach parent form and hook it
			this.SetParentForm(yParentForm);
		}

		public PELMETRAMenuItemTopMost():base(PELMETRAMenuItemTopMost.NAME_TOPMOST,"TopMost")
		{
			//topmost
			this.Text="";
			// Starts with the off image; ShowMenuItemTopMostState replaces it once a parent form
			// is known.
			this.ImageKeyPath=PELMETRAImageNames.DOCKING.ThumbOff;
			this.DisplayStyle=ToolStripItemDisplayStyle.Image;
			this.Alignment=ToolStripItemAlignment.Right;
			// Ctrl+T is bound here, and the display string is also inserted into the tooltip.
			this.ShortcutKeys=Keys.Control|Keys.T;
			this.ShortcutKeyDisplayString="Strg+T";
		}

		protected override void  Dispose(bool disposing)
		{
			//unhook
			if(_parentForm!=null)
			{
				// Unhooking keeps the form's event from calling into this item after disposal.
				_parentForm.HandleCreated-=this._parentForm_HandleCreated;
				_parentForm=null;
			}
			//pass to base
			base.Dispose (disposing);
		}


		/// <summary>
		/// click bubbled
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClick(EventArgs e)
		{
			//eval
			if(_parentForm!=null)
			{
				//toggle
				_parentForm.TopMost=!(_parentForm.TopMost);
				//set apperance
				this.ShowMenuItemTopMostState();
			}
			//and base
			base.OnClick(e);
		}

		#endregion


		/// <summary>
		/// Show the state of TopMost
		/// </summary>
		private void ShowMenuItemTopMostState()
		{
			//validate
			if(_parentForm!=null)
			{
				//invoke
				if(_parentForm.InvokeRequired)
				{
					// Re-enters on the form's UI thread, so the item is only changed there.
					_parentForm.Invoke(new MethodInvoker(ShowMenuItemTopMostState));
				}
				else
				{
					// Image and tooltip switch only for forms that are not MDI children; for an
					// MDI child the item is just made visible.
					if(!_parentForm.IsMdiChild)
					{
						this.Visible=true;
						//check if activated
						if(_parentForm.TopMost)
						{
							// Example: with TopMost true the orange thumb shows, and the tooltip
							// offers to stop keeping the window in front.
							this.Image=ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.DOCKING.ThumbOnOrange);
							this.ToolTipText=string.Format("Fenster nicht im Vordergrund halten({0})",ShortcutKeyDisplayString);
						}
						else
						{
							this.Image=ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.DOCKING.ThumbOff);
							this.ToolTipText=string.Format("Fenster im Vordergrund halten({0})",ShortcutKeyDisplayString);
						}
					}
					else
					{
						this.Visible=true;
					}
				}
			}
		}
	}
}

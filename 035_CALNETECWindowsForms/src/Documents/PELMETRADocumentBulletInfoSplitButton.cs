using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.ToolStrips;

namespace CALNETEC.Windows.Forms.Documents
{
	/// <summary>
	/// Toolbar button for bullets and numbering: the drop-down part opens the bullet popup, whose
	/// choice is reported by BulletInfoChanged.
	/// </summary>
	public class PELMETRADocumentBulletInfoSplitButton : PELMETRAToolStripSplitDropDownButton, IE2KRTFBoxBulletInfoSplitLabel
	{
		public event PELMETRARichTextBoxBulletInfoEventHandler BulletInfoChanged
		{
			add { Events.AddHandler( _eventKeyBulletInfoChanged, value ); }
			remove { Events.RemoveHandler( _eventKeyBulletInfoChanged, value ); }
		}

		protected bool IsHookedBulletInfoChanged()
		{
			return Events[ _eventKeyBulletInfoChanged ] != null;
		}

		void RaiseBulletInfoChanged( object ySender, PELMETRARichTextBoxBulletInfoEventArgs yArgs )
		{
			PELMETRARichTextBoxBulletInfoEventHandler h;
			h = ( PELMETRARichTextBoxBulletInfoEventHandler ) Events[ _eventKeyBulletInfoChanged ];
			if ( h != null )
			{
				h( ySender, yArgs );
			}
		}

		/// <summary>
		/// The selected bullet info; setting it raises <see cref="BulletInfoChanged"/>.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public PELMETRARichTextBoxBulletInfo SelectedBulletInfo
		{
			get { return _selectedBulletInfo; }
			set
			{
				_selectedBulletInfo = value;
				RaiseBulletInfoChanged( this, new PELMETRARichTextBoxBulletInfoEventArgs( _selectedBulletInfo ) );
			}
		}

		/// <summary>
		/// Takes the bullet info of the current selection without raising <see cref="BulletInfoChanged"/>.
		/// </summary>
		public void ReadSelectedBulletInfo( PELMETRARichTextBoxBulletInfo yBulletInfo )
		{
			_selectedBulletInfo = yBulletInfo;
		}

		private object _eventKeyBulletInfoChanged = new object();
		private PELMETRARichTextBoxBulletInfo _selectedBulletInfo = PELMETRARichTextBoxBulletInfo.NoBullet;

		public PELMETRADocumentBulletInfoSplitButton()
		{
			// Only the drop-down part opens the popup; the button part is left to ButtonClick.
			AvailableDropdownSource = PELMETRAToolStripSplitDropDownSource.DropDownButton;
			Text = "";
			DisplayStyle = ToolStripItemDisplayStyle.Image;
			if ( CALNETECRunMode.Active )
			{
				Image = ImageListStatifier.GetEnsuredImage( PELMETRAImageNames.FORMAT.BulletStyles );
			}
		}

		protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm( PELMETRAToolStripSplitDropDownSource ySource )
		{
			return new PELMETRADocumentBulletInfoPopupForm( this );
		}
	}
}

/*
 * Adds a read-only mode to the menu label. While ReadOnly is true, its context menu is cancelled
 * before it shows, mouse highlighting is off and border highlighting is on.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Labels
{
	public class PELMETRALabelWithMenuRO : PELMETRALabelWithMenu, IReadOnlyControllable
	{
		// IReadOnlyControllable implementation
		#region IReadOnlyControllable

		private bool _readOnly;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				this.OnReadOnlyChanged();
			}
		}

		/// <summary>
		/// Runs on every ReadOnly assignment, even when the value does not change. The two
		/// highlight flags always take opposite values.
		/// </summary>
		protected virtual void OnReadOnlyChanged()
		{
			this.EnableMouseHighLighting = !_readOnly;
			this.UseBorderHighLighting = _readOnly;
		}

		public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
		{
			if (this.ReadOnly)
			{
				// Cancel is set before the base call, so the base handler already sees the request
				// as cancelled.
				e.Cancel = true;
			}
			base.OnPELMETRAContextMenuBeforePopup(e);
		}
		#endregion
	}
}

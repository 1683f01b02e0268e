using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	/// <summary>
	/// Split toolbar button with an optional separator and drop-down items. The parts named in
	/// AvailableDropdownSource open the popup form of OnPELMETRADropDownCreatePopupForm below the
	/// button instead of only raising their click.
	/// </summary>
	public class PELMETRAToolStripSplitDropDownButton : ToolStripSplitButton, IE2KDropDownBase
	{
		private ToolStripSeparator _separator;
		private PELMETRAToolStripSplitDropDownSource _availableDropdownSource = PELMETRAToolStripSplitDropDownSource.None;
		private PELMETRADropDownPopupFormBase _popup;
		private bool _wasParentOnTop = false;

		/// <summary>
		/// Optionale Trennlinie nach oder auf der rechten Seite des Menüeintrags
		/// </summary>
		public ToolStripSeparator Separator
		{
			get { return _separator; }
			set
			{
				if (_separator != null)
					_separator.RemoveFromParent(true);
				_separator = value;
				if (_separator != null)
					_separator.InsertToParentBefore(this);
			}
		}

		/// <summary>
		/// The parts of the button that open the popup form; None opens none.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAToolStripSplitDropDownSource AvailableDropdownSource
		{
			get { return _availableDropdownSource; }
			set { _availableDropdownSource = value; }
		}

		public ToolStripSeparator DropDownAddSeparator()
		{
			var _separator = new ToolStripSeparator();
			this.DropDownItems.Add(_separator);
			return _separator;
		}

		public ToolStripMenuItem DropDownAddItem(string yName, string yText, string yImageKeyName)
		{
			ToolStripMenuItem _item = new ToolStripMenuItem();
			_item.Name = yName;
			_item.Text = yText;
			if (yImageKeyName != "")
				_item.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
			this.DropDownItems.Add(_item);
			return _item;
		}

		public PELMETRAMenuItem PELMETRAAddItem(string yName, string yText, Shortcut yShortcut, string yImageKeyPath)
		{
			PELMETRAMenuItem _item = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, PELMETRASeparator.No, "");
			this.DropDownItems.Add(_item);
			return _item;
		}

		protected override void Dispose(bool disposing)
		{
			_separator = null;
			base.Dispose(disposing);
		}

		protected override void OnButtonClick(EventArgs e)
		{
			base.OnButtonClick(e);
			if ((_availableDropdownSource & PELMETRAToolStripSplitDropDownSource.SplitButton) != 0)
				DropDownShowForm(PELMETRAToolStripSplitDropDownSource.SplitButton);
		}

		protected override void OnDropDownShow(EventArgs e)
		{
			base.OnDropDownShow(e);
			if ((_availableDropdownSource & PELMETRAToolStripSplitDropDownSource.DropDownButton) != 0)
				DropDownShowForm(PELMETRAToolStripSplitDropDownSource.DropDownButton);
		}

		/// <summary>
		/// Returns null by default, in which case no popup opens. Subclasses override it to supply
		/// the popup form for the part ySource.
		/// </summary>
		protected virtual PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm(PELMETRAToolStripSplitDropDownSource ySource)
		{
			return null;
		}

		/// <summary>
		/// Opens the popup below the button, unless one is open already.
		/// </summary>
		private void DropDownShowForm(PELMETRAToolStripSplitDropDownSource ySource)
		{
			if (_popup != null || this.Parent == null)
				return;

			_popup = OnPELMETRADropDownCreatePopupForm(ySource);
			if (_popup != null)
			{
				var xf = this.Parent.FindForm();
				_popup.Location = this.Parent.PointToScreen(new Point(this.Bounds.Left + _popup.OnGetDropDownLocationLeftIndent(), this.Bounds.Bottom));
				_wasParentOnTop = xf != null && xf.TopMost;
				_popup.ShowOnTop();
			}
		}

		#region IE2KDropDownBase Members

		void IE2KDropDownBase.OnHandlePELMETRADropDownFormOpened(PELMETRADropDownFormEventArgs e)
		{
		}

		void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosing(PELMETRADropDownFormEventArgs e)
		{
		}

		/// <summary>
		/// Gives the parent form back its TopMost state and lets the button open a popup again.
		/// </summary>
		void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosed(EventArgs e)
		{
			var xf = this.Parent != null ? this.Parent.FindForm() : null;
			if (xf != null && _wasParentOnTop)
				xf.TopMost = true;
			_popup = null;
		}

		void IE2KDropDownBase.OnHandlePELMETRADropDownSelectionChanged()
		{
		}

		/// <summary>
		/// Zero leaves the popup at its own size.
		/// </summary>
		int IE2KDropDownBase.DropDownTextBoxWidth { get { return this.Width; } }
		int IE2KDropDownBase.DropDownWidth { get { return 0; } }
		int IE2KDropDownBase.DropDownHeight { get { return 0; } }
		int IE2KDropDownBase.DropDownMaximumHeight { get { return 0; } }
		int IE2KDropDownBase.DropDownMinimumHeight { get { return 0; } }
		int IE2KDropDownBase.DropDownMaximumWidth { get { return 0; } }
		int IE2KDropDownBase.DropDownMinimumWidth { get { return 0; } }
		bool IE2KDropDownBase.LimitPopupToParentWidth { get { return false; } }
		int IE2KDropDownBase.CurrentParentWidth { get { return this.Width; } }

		#endregion
	}
}

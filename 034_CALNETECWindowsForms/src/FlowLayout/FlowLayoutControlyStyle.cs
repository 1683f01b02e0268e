using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.FlowLayout
{
	/// <summary>
	/// Definiert das Aussehen der FlowLayoutPanelControlItems
	/// </summary>
	[Serializable]
	public class FlowLayoutControlyStyle
	{
		/// <summary>
		/// Defaults to BorderStyle.None, the enum's zero value, until a preset or caller sets it.
		/// </summary>
		private BorderStyle _borderStyle;
		private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;
		private bool _autoSize = true;
		/// <summary>
		/// Width and Height are only stored here; ApplyToControl never copies them to the label.
		/// </summary>
		private int _height;
		private int _width;
		private Color _itemBackColor = SystemColors.Control;
		private Color _selectedItemColor = SystemColors.Highlight;
		private Color _mouseOverItemColor = SystemColors.ControlLight;
		/// <summary>
		/// Size(0, 0) unless a preset sets it; only the button preset gives it a value.
		/// </summary>
		private Size _iconPadding;
		private Padding _margin;
		private Size _minimumSize;
		private Size _maximumSize;

		public FlowLayoutControlyStyle()
		{
		}
	
		
		
		/// <summary>
		/// Weißt dem übergebenen YLabel die Eigenschaften der FlowLayoutControlStyle zu
		/// </summary>
		/// <param name="yLabel">Label</param>
		public virtual void ApplyToControl(Label yLabel)
		{
			yLabel.TextAlign = TextAlign;
			yLabel.BorderStyle = BorderStyle;
			yLabel.Margin = Margin;
			yLabel.MinimumSize = MinimumSize;
			yLabel.MaximumSize = MaximumSize;
		}


		public Color ItemBackColor
		{
			get { return _itemBackColor; }
			set { _itemBackColor = value; }
		}

		public Color SelectedItemColor
		{
			get { return _selectedItemColor; }
			set { _selectedItemColor = value; }
		}

		public Color MouseOverItemColor
		{
			get { return _mouseOverItemColor; }
			set { _mouseOverItemColor = value; }
		}
		
		/// <summary>
		/// Gibt die Textausrichtung der FlowLayoutyControlItems an
		/// </summary>
		public ContentAlignment TextAlign
		{
			get { return _textAlign; }
			set { _textAlign = value; }
		}

		/// <summary>
		/// Gibt an ob die FlowLayoutControlItems einen Rahmen haben sollen
		/// </summary>
		public BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set { _borderStyle = value; }
		}

		/// <summary>
		/// Den äußeren Rand des Control
		/// </summary>
		public Padding Margin
		{
			get { return _margin; }
			set { _margin = value; }
		}

		/// <summary>
		/// Gibt den inneren Rand des Labels an.
		/// Wird vorallem für ein Icon benötigt.
		/// </summary>
		public Size IconPadding
		{
			get { return _iconPadding; }
			set { _iconPadding = value; }
		}

		/// <summary>
		/// Gibt an ob die Breite der FlowControlYItems dynamisch
		/// sein soll.
		/// </summary>
		public bool AutoSize
		{
			get { return _autoSize; }
			set { _autoSize = value; }
		}

		/// <summary>
		/// Minimale Größe des Control
		/// </summary>
		public Size MinimumSize
		{
			get { return _minimumSize; }
			set { _minimumSize = value; }
		}


		/// <summary>
		/// Maximale Größe des Control
		/// </summary>
		public Size MaximumSize
		{
			get { return _maximumSize; }
			set { _maximumSize = value; }
		}
		
		public int Width
		{
			get { return _width; }
			set { _width = value; }
		}

		public int Height
		{
			get { return _height; }
			set { _height = value; }
		}

		/// <summary>
		/// Liefert eine standard Kachelstyle zurück
		/// </summary>
		/// <returns>Label Style</returns>
		public static FlowLayoutControlyStyle GetStandardLabelStyle()
		{
			// Selected and hover colors equal the back color, so a plain label shows no selection
			// or hover highlight.
			FlowLayoutControlyStyle xLabel = new FlowLayoutControlyStyle();
			xLabel.BorderStyle = BorderStyle.None;
			xLabel._itemBackColor = SystemColors.Window;
			xLabel._selectedItemColor = SystemColors.Window;
			xLabel._mouseOverItemColor = SystemColors.Window;
			// With the 3-pixel margin each label takes at least 36 by 28 pixels in the panel.
			xLabel._minimumSize = new Size(30, 22);
			xLabel._margin = new Padding(3);
			return xLabel;
		}

		/// <summary>
		/// Liefert eine Standard-Button-Style zurück durch diese Methode
		/// kann sicher gestellt werden, dass der Style kompatibel ist
		/// </summary>
		/// <returns>Button Style</returns>
		public static FlowLayoutControlyStyle GetStandardButtonStyle()
		{
			FlowLayoutControlyStyle xButton = new FlowLayoutControlyStyle();
			// The button preset keeps the field defaults for its colors but writes them out
			// explicitly, so a change to those defaults does not alter buttons.
			xButton.TextAlign = ContentAlignment.MiddleRight;
			xButton.BorderStyle = BorderStyle.FixedSingle;
			xButton._itemBackColor = SystemColors.Control;
			xButton._selectedItemColor = SystemColors.Highlight;
			xButton._mouseOverItemColor = SystemColors.ControlLight;
			xButton._minimumSize = new Size(30, 22);
			// Six pixels across and two down of inner space, reserved for the icon.
			xButton._iconPadding = new Size(6, 2);
			xButton._margin = new Padding(3);
			return xButton;
		}

		/// <summary>
		/// Liefert eine Standard LinkLabel-Style zurück durch diese Methode
		/// kann sicher gestellt werden, dass der Style kompatibel ist
		/// </summary>
		/// <returns>LinkLabel Style</returns>
		public static FlowLayoutControlyStyle GetStandardLinkLabelStyle()
		{
			// Sets no minimum size or margin, so links keep Size.Empty and Padding.Empty unlike
			// the label and button presets.
			FlowLayoutControlyStyle xLinkLabel = new FlowLayoutControlyStyle();
			xLinkLabel.BorderStyle = BorderStyle.None;
			xLinkLabel._itemBackColor = SystemColors.Window;
			xLinkLabel._selectedItemColor = SystemColors.Window;
			xLinkLabel._mouseOverItemColor = SystemColors.Window;
			return xLinkLabel;
		}
	}
}

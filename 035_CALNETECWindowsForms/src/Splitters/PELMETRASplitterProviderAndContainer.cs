using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using System.Drawing.Drawing2D;
using CALNETEC.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Splitters
{
	/// <summary>
	/// Provider fuer die E2KS Erweiterung von Windows Anwendungen
	/// Sorgt fuer die Zurverfuegung stellung der Property "SplitterActive" (Boolean) 
	/// fuer alle Controls
	/// </summary>
	[ProvideProperty("SplitterActive", typeof(Control))]
	[ProvideProperty("SplitterCheckMinSize", typeof(Control))]
	[Category("PELMETRASplitter")]
	public class PELMETRASplitterProvider : Component, IExtenderProvider
	{
		/// <summary>
		/// One splitter per extended control, created lazily by EnsureSplitter; the getters never
		/// create entries.
		/// </summary>
		private HashtableEx<Control, PELMETRASplitter> _htControls = new HashtableEx<Control, PELMETRASplitter>();
		private int _splitterSize = PELMETRASplitter.DefaultSplitterSize();
		private Color _splitterBackColor = PELMETRASplitter.DefaultSplitterBackColor();
		#region Public Properties
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRASplitter")]
		public Color SplitterBackColor
		{
			get
			{
				return _splitterBackColor;
			}
			set
			{
				_splitterBackColor = value;
				// Pushes the new color to every splitter already created, so changing the provider
				// property restyles all extended controls at once.
				foreach (var yItem in _htControls.ValuesToArray())
				{
					yItem.SplitterBackColor = _splitterBackColor;
				}
			}
		}
		/// <summary>
		/// Determines whether the splitter background color should be serialized.
		/// </summary>
		private bool ShouldSerializeSplitterBackColor()
		{
			// Only a color that differs from the default is written by the designer; Reset
			// restores that default and propagates it.
			return (SplitterBackColor != PELMETRASplitter.DefaultSplitterBackColor());
		}
		/// <summary>
		/// Resets the spliter background color to its default value.
		/// </summary>
		private void ResetSplitterBackColor()
		{
			SplitterBackColor = PELMETRASplitter.DefaultSplitterBackColor();
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRASplitter")]
		public int SplitterSize
		{
			get
			{
				return _splitterSize;
			}
			set
			{
				_splitterSize = value;
				// The new size is applied to all existing splitters; splitters created later pick
				// it up in EnsureSplitter.
				foreach (var yItem in _htControls.ValuesToArray())
				{
					yItem.SplitterSize = _splitterSize;
				}
			}
		}

		/// <summary>
		/// Determines whether the splitter size should be serialized.
		/// </summary>
		private bool ShouldSerializeSplitterSize()
		{
			return (!(SplitterSize == PELMETRASplitter.DefaultSplitterSize()));
		}

		/// <summary>
		/// Resets the splitter size to its default value.
		/// </summary>
		private void ResetSplitterSize()
		{
			SplitterSize = PELMETRASplitter.DefaultSplitterSize();
		}
		#endregion
		#region "Constructor - Destructor"
		/// <summary>
		/// Initializes a new instance of the <see cref="PELMETRASplitterProvider"/> class.
		/// </summary>
		public PELMETRASplitterProvider()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PELMETRASplitterProvider"/> class.
		/// </summary>
		/// <param name="container">The container.</param>
		public PELMETRASplitterProvider(IContainer container)
		{
			container.Add(this);
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// <see cref="PELMETRASplitterProvider"/> is reclaimed by garbage collection.
		/// </summary>
		~PELMETRASplitterProvider()
		{
			Dispose(false);
		}
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="PELMETRASplitterProvider"/> and
		/// optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only
		/// unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_htControls != null)
				{
					_htControls.Clear();
				}
				// The table is nulled after disposal, so any later Get or Set call on this
				// provider throws.
				_htControls = null;
			}
			base.Dispose(disposing);
		}
		#endregion
		public bool ToggleSplitterActive(Control yControl)
		{
			// A control without a splitter counts as inactive, so the first toggle creates a
			// splitter and switches it on.
			bool bXToggled = !GetSplitterActive(yControl);
			SetSplitterActive(yControl, bXToggled);
			return bXToggled;
		}
		#region "IExtenderProvider Members"
		[DefaultValue(false)]
		[Category("PELMETRASplitter")]
		public bool GetSplitterActive(Control yControl)
		{
			// Reading never creates a splitter; an unknown control reports false, matching the
			// DefaultValue.
			return (_htControls.ContainsKey(yControl) && _htControls[yControl].SplitterActive);
		}
		[DefaultValue(false)]
		[Category("PELMETRASplitter")]
		public void SetSplitterActive(Control yControl, bool ySplitterActive)
		{
			// Setting a value always creates the splitter, even when the value is false.
			EnsureSplitter(yControl);
			_htControls[yControl].SplitterActive = ySplitterActive;
		}

		[DefaultValue(false)]
		[Category("PELMETRASplitter")]
		public bool GetSplitterCheckMinSize(Control yControl)
		{
			return (_htControls.ContainsKey(yControl) && _htControls[yControl].SplitterCheckMinSize);
		}
		[DefaultValue(false)]
		[Category("PELMETRASplitter")]
		public void SetSplitterCheckMinSize(Control yControl, bool ySplitterCheckMinSize)
		{
			EnsureSplitter(yControl);
			_htControls[yControl].SplitterCheckMinSize = ySplitterCheckMinSize;
		}
		/// <summary>
		/// Ensure that the splitter for the given control exists.
		/// </summary>
		/// <param name="yControl">
		/// The control.
		/// </param>
		private void EnsureSplitter(Control yControl)
		{
			if (!_htControls.ContainsKey(yControl))
			{
				// The new splitter takes the provider's current color and size so it matches
				// splitters created earlier.
				var objSplitter = new PELMETRASplitter(yControl);
				objSplitter.SplitterBackColor = SplitterBackColor;
				objSplitter.SplitterSize = SplitterSize;
				_htControls[yControl] = objSplitter;
			}
		}
		/// <summary>
		/// Determines whether the specified object can be extended.
		/// </summary>
		/// <param name="extendee">
		/// The object to check.
		/// </param>
		/// <returns>
		/// <c>true</c> if the provider can extend the object; otherwise, <c>false</c>.
		/// </returns>
		public bool CanExtend(object extendee)
		{
			// Only docked scrollable controls get the extender properties, so forms and panels
			// that are not docked show no splitter option.
			var yControl = extendee as ScrollableControl;
			return yControl != null && yControl.E2XIsDocked();
		}
		#endregion
	}


	/// <summary>
	/// A <see cref="SplitContainer"/> that adjusts its height to the visible child controls
	/// if AutoSize is set and can place the splitter at a percentage of its width.
	/// </summary>
	public class PELMETRASplitterContainer : SplitContainer
	{
		private int _splitterPercent = 0;
		/// <summary>
		/// Gets or sets a value indicating whether automatic resize should made or not.
		/// </summary>
		/// <value>
		/// <c>true</c> if automatic resize; otherwise, <c>false</c>.
		/// </value>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Category("PELMETRASplitterContainer")]
		public override bool AutoSize
		{
			get { return _autoSize; }
			set
			{
				_autoSize = value;
				SetHeightAccordingToAutoSize();
			}
		}

		private bool _autoSize;
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(0)]
		[Category("PELMETRASplitterContainer")]
		[Description("Wenn > 0, dann wird die SplitterDistance auf Prozent von Width gesetzt")]
		public int SplitterPercent
		{
			get { return _splitterPercent; }
			set
			{
				// Values are clamped to 0..100; 0 turns percentage placement off and leaves
				// SplitterDistance as it is.
				_splitterPercent = Math.Min(100, Math.Max(0, value));
				SetSplitterDistanceAccordingToPercent();
			}
		}
		/// <summary>
		/// Calculates the height of the container if AutoSize is set.
		/// </summary>
		private void SetHeightAccordingToAutoSize()
		{
			// Nothing happens before the container sits on a form, so designer or unparented
			// instances keep their height.
			if (_autoSize && ParentForm != null)
			{
				int yBottom = 0;
				foreach (Control yControl in this.Panel1.Controls)
				{
					if (yControl.Visible)
					{
						yBottom = Math.Max(yControl.Bottom, yBottom);
					}
				}
				foreach (Control yControl in this.Panel2.Controls)
				{
					if (yControl.Visible)
					{
						yBottom = Math.Max(yControl.Bottom, yBottom);
					}
				}
				// When no child is visible the height stays unchanged instead of collapsing to
				// zero.
				if (yBottom > 0)
				{
					Height = yBottom;
				}
			}
		}
		/// <summary>
		/// Sets the splitter distance to the configured percentage of the width.
		/// </summary>
		private void SetSplitterDistanceAccordingToPercent()
		{
			if (_splitterPercent > 0)
			{
				// Integer arithmetic truncates: Width 725 at 33 percent gives 239.
				SplitterDistance = ((this.Width * _splitterPercent) / 100);
			}
		}
		public PELMETRASplitterContainer()
		{
			// Relayout of either panel recomputes the height, so showing or hiding a child resizes
			// the container.
			Panel1.Layout += new LayoutEventHandler(Panel_Layout);
			Panel2.Layout += new LayoutEventHandler(Panel_Layout);
		}
		private void Panel_Layout(object sender, LayoutEventArgs e)
		{
			SetHeightAccordingToAutoSize();
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The percentage is applied again on every resize, so the split keeps its ratio when
			// the width changes.
			SetSplitterDistanceAccordingToPercent();
			SetHeightAccordingToAutoSize();
		}
	}
}

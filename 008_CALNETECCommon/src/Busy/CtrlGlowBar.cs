using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CALNETEC.Common.Busy 
{
	/// <summary>
	/// Zusammenfassung für GlowBar.
	/// </summary>
	public class CtrlGlowBar : PELMETRAUserControl
	{
		private LinearGradientBrush _gradBrush = null;
		private DateTime _startTime = System.DateTime.Now;
		private System.Windows.Forms.Timer _myTimer = null;
		private System.ComponentModel.Container components = null;
		private System.Drawing.Color _darkLight = System.Drawing.Color.DarkGray;
		private System.Drawing.Color _highLight = System.Drawing.Color.Red;
		private float _factor = 0.5f;
		private int _periodeSeconds = 5;
		private float _highLightWidth = 0.25f;
		private bool _drawBorder = true;

		public CtrlGlowBar()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			int Intervall = 200;
#if !PocketPC
			if (MachineManagement.TerminalServices.InTerminalServer)
			{
				Intervall = 1000;
				_periodeSeconds = 10;
			}
#endif
			_myTimer = new System.Windows.Forms.Timer();
			_myTimer.Interval = Intervall;
			_myTimer.Tick += new EventHandler(_myTimer_Tick);
			InitializeComponent();
			DefineBrushes();
			_myTimer.Start();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			if (_myTimer != null)
			{
				_myTimer.Dispose();
			}
            _myTimer = null;
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            // 
            // CtrlGlowBar
            // 
            this.Name = "CtrlGlowBar";
            this.Size = new System.Drawing.Size(200, 6);

		}
		#endregion
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(typeof(Color),"DarkGray")]
		public System.Drawing.Color DarkLight
		{ 
			get {return _darkLight;}
			set {_darkLight = value; DefineBrushes();}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(typeof(Color),"Red")]
		public System.Drawing.Color HighLight
		{ 
			get {return _highLight;}
			set {_highLight = value; DefineBrushes();}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(5)]
		public int PeriodeSeconds
		{ 
			get {return _periodeSeconds;}
			set {_periodeSeconds = value;}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool DrawBorder
		{ 
			get {return _drawBorder;}
			set {_drawBorder = value;}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(0.25f)]
		public float HighLightWidth
		{ 
			get {return _highLightWidth;}
			set {_highLightWidth = value; DefineBrushes();}
		}

		private void DefineBrushes()
		{
			if ((Width > 0) && (Height > 0))
			{
				_gradBrush = new LinearGradientBrush(new Rectangle(0,0,Width, Height),_darkLight,_highLight, 0f);
				ColorBlend Colorfarben = new ColorBlend();
				Colorfarben.Positions = new float[]{0f, 0.5f-_highLightWidth/2f, 0.5f, 0.5f+_highLightWidth/2f, 1f};
				Colorfarben.Colors = new Color[]{_darkLight, _darkLight, _highLight, _darkLight, _darkLight};
				_gradBrush.InterpolationColors = Colorfarben;
			}
			else
			{
				_gradBrush = null;
			}
		}

        protected override void OnResize( EventArgs e )
		{	
			base.OnResize (e);
			DefineBrushes();
		}
		
		protected override void OnPaint( PaintEventArgs e )
		{
			float left = (this.Width * _factor);
			if (_gradBrush != null)
			{
				_gradBrush.ResetTransform();//Offset/ Global Transform Reset
                _gradBrush.TranslateTransform(left, 0);//Red Gradient Translate
				e.Graphics.FillRectangle(_gradBrush, e.ClipRectangle);
				if (_drawBorder)
				{
					// Zeichne Rahmen (3D Edge)
                    e.Graphics.DrawLine(SystemPens.ControlDarkDark, e.ClipRectangle.Left, e.ClipRectangle.Top, e.ClipRectangle.Right, e.ClipRectangle.Top);
                    e.Graphics.DrawLine(SystemPens.ControlDarkDark, e.ClipRectangle.Right-1, e.ClipRectangle.Top, e.ClipRectangle.Right-1, e.ClipRectangle.Bottom);
                    e.Graphics.DrawLine(SystemPens.ControlLightLight, e.ClipRectangle.Left, e.ClipRectangle.Bottom-1, e.ClipRectangle.Right, e.ClipRectangle.Bottom-1);
                    e.Graphics.DrawLine(SystemPens.ControlLightLight, e.ClipRectangle.Left, e.ClipRectangle.Top, e.ClipRectangle.Left, e.ClipRectangle.Bottom);
				}
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{}

		private void _myTimer_Tick(object sender, System.EventArgs e)
		{
            if (this.Visible && this.ParentForm != null && this.ParentForm.IsHandleCreated)
            {
                TimeSpan _offset = System.DateTime.Now.Subtract(_startTime);
                double _elapsedSeconds = _offset.TotalSeconds % (double)_periodeSeconds;
                _factor = Convert.ToSingle(_elapsedSeconds / (double)_periodeSeconds);
                this.Invalidate();
            }
		}
	}
}

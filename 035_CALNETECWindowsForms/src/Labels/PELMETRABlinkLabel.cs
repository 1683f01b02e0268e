using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	/// Label that blinks by cycling through a list of image keys and, when BlinkBackColor is set,
	/// by alternating the blink colours with the normal colours.
	/// </summary>
	public class PELMETRABlinkLabel : PELMETRALabel
	{
		private System.Windows.Forms.Timer timerBlink;
		private int _blinkrate = 250;
		private bool _active = false;
		/// <summary>
		/// Zero or less means blink until StopBlink; a positive value stops blinking that many
		/// milliseconds after StartBlink.
		/// </summary>
		private int _blinktime = 0;
		/// <summary>
		/// Index into the image list, or, with no images, a 0/1 toggle where even values show the
		/// blink colours.
		/// </summary>
		private int _blinkstate = 0;
		private System.DateTime _blinkstart = DateTime.MinValue;
		private System.Drawing.Image _standardImage;
		private Color _blinkForeColor = Color.Empty;
		private Color _blinkBackColor = Color.Empty;
		private List<string> _imageKeyPathListe = new List<string>();
		/// <summary>
		/// While a PushPopSection on this stack is open, DoBlink only checks Enabled and does
		/// nothing, so ticks are skipped during list changes.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack();
		private System.ComponentModel.IContainer components;

		#region EigeneProperties
		[Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(250)]
		[Category("PELMETRABlinkLabel")]
		public int BlinkRateMS
		{
			get
			{
				return this._blinkrate;
			}

			set
			{
				this._blinkrate = value;
			}
		} // End Property BlinkRateMS

		[Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(0)]
		[Category("PELMETRABlinkLabel")]
		public int BlinkTimeMS
		{
			get
			{
				return this._blinktime;
			}

			set
			{
				this._blinktime = value;
			}
		} // End Property BlinkTimeMS

		[Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(typeof(Color),"Empty")]
		[Category("PELMETRABlinkLabel")]
		public Color BlinkForeColor
		{
			get
			{
				return this._blinkForeColor;
			}

			set
			{
				this._blinkForeColor = value;
			}
		} // End Property BlinkForeColor

		[Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(typeof(Color),"Empty")]
		[Category("PELMETRABlinkLabel")]
		public Color BlinkBackColor
		{
			get
			{
				return this._blinkBackColor;
			}

			set
			{
				this._blinkBackColor = value;
			}
		} // End Property BlinkBackColor

		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get
			{
				return this._active;
			}
		} // End Property Active
		#endregion End EigeneProperties

		/// <summary>
		/// Die Liste aller ImageKeyPaths, welche wechselnd auf der Schaltfläche angezeigt werden.
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected List<string> ImageKeyPathListe
		{
			get
			{
				return this._imageKeyPathListe;
			} // End Get
		} // End Property ImageKeyPathListe

		#region public void PELMETRAFillImages(params string[] yImageKeyPaths)
		/// <summary>
		/// Füllt die Liste der ImageKeyPaths aus.
		/// </summary>
		/// <param name="yImageKeyPaths">Die Liste der ImageKeyPaths.</param>
		public void PELMETRAFillImages(params string[] yImageKeyPaths)
		{
            // The list is replaced inside a section so a tick cannot index it while it is being
            // cleared or refilled.
            using (this._uiEvents.PushPopSection())
            {
                this._imageKeyPathListe.Clear();
                this._imageKeyPathListe.AddRange(yImageKeyPaths);
            } // End using
		} // End Sub PELMETRAFillImages
		#endregion public void PELMETRAFillImages(params string[] yImageKeyPaths)

		#region public void PELMETRAFillImages(IEnumerable<string> yImageKeyPaths)
		/// <summary>
		/// Füllt die Liste der ImageKeyPaths aus.
		/// </summary>
		/// <param name="yImageKeyPaths">Die Liste der ImageKeyPaths.</param>
		public void PELMETRAFillImages(IEnumerable<string> yImageKeyPaths)
		{
            using (this._uiEvents.PushPopSection())
            {
                this._imageKeyPathListe.Clear();
                this._imageKeyPathListe.AddRange(yImageKeyPaths);
            } // End using
		} // End Sub PELMETRAFillImages
		#endregion public void PELMETRAFillImages(IEnumerable<string> yImageKeyPaths)

		#region public void PELMETRAClearImages()
		/// <summary>
		/// Löscht die Liste der ImageKeyPathListe.
		/// </summary>
		public void PELMETRAClearImages()
		{
            using (this._uiEvents.PushPopSection())
            {
                this._imageKeyPathListe.Clear();
            } // End using
		} // End Sub PELMETRAClearImages
		#endregion public void PELMETRAClearImages()

		public PELMETRABlinkLabel()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerBlink = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timerBlink
			// 
			this.timerBlink.Tick += new System.EventHandler(this.timerBlink_Tick);
			// 
			// PELMETRABlinkLabel
			// 
			this.Name = "PELMETRABlinkLabel";
			this.ResumeLayout(false);

		}
		

		#region protected override void Dispose(bool disposing)
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the reference is dropped here; this control does not dispose the saved image.
			this._standardImage = null;
			if(disposing )
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		} // End Sub Dispose
		#endregion protected override void Dispose(bool disposing)		
		
		#region public void IncrementState()
		/// <summary>
		/// Erhöht die Nummer des Bildes. Wenn das letzte Bild der Liste erreicht ist, beginnt es wieder beim ersten Bild.
		/// </summary>
		public void IncrementState()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(IncrementState));
				return;
			}

			// Clearing the time limit makes the following DoBlink never stop on timeout, so a
			// manual step also turns a limited blink into an unlimited one.
			this._blinktime = 0;
			this.DoBlink();
		} // End Sub IncrementState
		#endregion public void IncrementState()

        #region public void StartBlink()
        /// <summary>
        /// Startet das Blinken.
        /// </summary>
        public void StartBlink()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(StartBlink));
				return;
			}
			
			// Blinking needs something to alternate; with no images and no blink back colour the
			// call does nothing and Active stays false.
			if (this._imageKeyPathListe.Count > 0 || this._blinkBackColor != Color.Empty)
			{
                // Saved so StopBlink can restore it; a repeated call while blinking keeps it.
                if (!this._active)
                {
                    this._standardImage = this.Image;
                }
                // _blinkstate is not reset, so blinking resumes at the last index; the bound check
                // keeps a shrunken list from being indexed out of range.
                if (this._blinkstate < this._imageKeyPathListe.Count)
                {
                    if (this.PreferLargeImage)
                    {
                        // A missing 32x32 image falls back to the standard image lookup.
                        this.Image = PELMETRAImageListStatifier.GetImage32x32(this._imageKeyPathListe[this._blinkstate]);
                        if (this.Image == null)
                        {
                            this.Image = ImageListStatifier.GetEnsuredImage(this._imageKeyPathListe[this._blinkstate]);
                        } // End if
                    }
                    else
                    {
                        this.Image = ImageListStatifier.GetEnsuredImage(this._imageKeyPathListe[this._blinkstate]);
                    } // End if
                } // End if
                this.timerBlink.Interval = this._blinkrate;
                // Start time for the BlinkTimeMS limit checked in DoBlink.
                this._blinkstart = DateTime.Now;
                this.timerBlink.Start();
                this._active = true;
                this.OnShowColorsByMouseState();

			} // End if
		} // End Sub StartBlink
        #endregion public void StartBlink()

        #region public void StopBlink()
        /// <summary>
        /// Stoppt das Blinken.
        /// </summary>
        public void StopBlink()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(StopBlink));
				return;
			}

			this.timerBlink.Stop();
			// Restores the image saved by StartBlink, only when blinking was actually started.
			if (this._active)
			{
				this.Image = this._standardImage;
			}
			this._active = false;
			this.OnShowColorsByMouseState();
		} // End Sub StopBlink
        #endregion public void StopBlink()

		#region private void timerBlink_Tick(object sender, EventArgs e)
		private void timerBlink_Tick(object sender, EventArgs e)
		{
			DoBlink();
        } // End Sub timerBlink_Tick
        #endregion private void timerBlink_Tick(object sender, EventArgs e)

        #region OnShowColorsByMouseState()
        /// <summary>
        /// Diese Methode wird aufgerufen, wenn sich die Maus nach dem Tastendruck wieder aus dem Element heraus bewegt.
        /// </summary>
        protected override void OnShowColorsByMouseState()
		{
			if (this._active && this._blinkBackColor != Color.Empty)
			{
				if (this._blinkstate % 2 == 0)
				{
					this.ForeColor = this._blinkForeColor;
					this.BackColor = this._blinkBackColor;
				}
				else
				{
					base.OnShowColorsByMouseState ();
				} // End if
			}
			else
			{
				base.OnShowColorsByMouseState ();
			} // End if
		} // End Sub OnShowColorsByMouseState
		#endregion OnShowColorsByMouseState()

		#region private void DoBlink()
		private void DoBlink()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(DoBlink));
				return;
			}

            if (this._uiEvents.Enabled)
            {
                if (this._blinktime > 0)
                {
                    // Example: start at 10:00:00.000 with BlinkTimeMS 2000; the first tick after
                    // 10:00:02.000 calls StopBlink instead of advancing.
                    if ((this._blinkstart.AddMilliseconds(this._blinktime) < DateTime.Now) == true)
                    {
                        this.StopBlink();
                        return;
                    }
                } // End if

                this._blinkstate++;
                if (this._imageKeyPathListe.Count > 0)
                {
                    // Wraps to the first image after the last; with 3 images the states run
                    // 0,1,2,0,…
                    if (this._blinkstate >= this._imageKeyPathListe.Count)
                    {
                        this._blinkstate = 0;
                    } // End if
                    // Always true after the wrap, because the list is non-empty.
                    if (this._blinkstate < this._imageKeyPathListe.Count)
                    {
                        if (this.PreferLargeImage)
                        {
                            this.Image = PELMETRAImageListStatifier.GetImage32x32(this._imageKeyPathListe[this._blinkstate]);
                            if (this.Image == null)
                            {
                                this.Image = ImageListStatifier.GetEnsuredImage(this._imageKeyPathListe[this._blinkstate]);
                            } // End if
                        }
                        else
                        {
                            this.Image = ImageListStatifier.GetEnsuredImage(this._imageKeyPathListe[this._blinkstate]);
                        } // End if
                    } // End if
                }
                else if (this._blinkstate > 1)
                {
                    this._blinkstate = 0;
                } // End if

                this.OnShowColorsByMouseState();
            } // End if
        } // End Sub DoBlink
		#endregion private void DoBlink()
	}
}

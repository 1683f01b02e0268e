/*
 * Pairs a caption label over a value label inside a panel and exposes their texts through
 * properties, setter methods and a two-argument constructor. Both labels dock to the top; because
 * lblValue is added to Controls before lblCaption, docking places lblCaption at the top and
 * lblValue directly beneath it.
 */
namespace CALNETEC.Windows.Forms.Panels
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using CALNETEC.Windows.Forms.Labels;

    /// <summary>
    /// Zusammengesetztes Control, dass per Layout im UserControl zwei übereinanderliegende Labels enthält
    /// und eine Beschriftung und ein Value Label hat.
    /// </summary>
    public class PELMETRALabelGridPanel : PELMETRAPanel
    {
        #region Properties
        private System.ComponentModel.IContainer components = null;
        private PELMETRALabel lblCaption;
        private PELMETRALabel lblValue;

        /// <summary>
        /// The inner labels are exposed so callers can style them directly; they are hidden from
        /// the designer so nothing about them is serialized into a form's code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel NativeLabelCaption
        {
            get { return lblCaption; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel NativeLabelValue
        {
            get { return lblValue; }
        }

        /// <summary>
        /// Gibt den Text des Captionlabels zurück oder definiert ihn
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Caption
        {
            // Caption and Value read and write the label texts directly, so they always match what
            // SetCaption, SetValue and SetCaptionAndValue wrote.
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        /// <summary>
        /// Gibt den Text des Valuelabels zurück oder definiert ihn
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Value
        {
            get { return lblValue.Text; }
            set { lblValue.Text = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Setzt den Text des Captionlabels
        /// </summary>
        public void SetCaption(string yCaption)
        {
            lblCaption.Text = yCaption;
        }
        /// <summary>
        /// Setzt den Text des Valuelabels
        /// </summary>
        public void SetValue(string yValue)
        {
            lblValue.Text = yValue;
        }

        /// <summary>
        /// Setzt den Text des Caption und Value Labels
        /// </summary>
        /// <param name="yCaption">Label Text oben</param>
        /// <param name="yValue">Label Text unten</param>
        public void SetCaptionAndValue(String yCaption, string yValue)
        {
            lblCaption.Text = yCaption;
            lblValue.Text = yValue;
        }


        #endregion

        #region E2KCONSTRUKTOR

        /// <summary>
        /// Konstruktor mit Parameterübergabe
        /// </summary>
        public PELMETRALabelGridPanel(string yCaption, string yValue)
            : this()
        {
            // The chained this() call runs InitializeComponent first; without it lblCaption and
            // lblValue would still be null here.
            SetCaptionAndValue(yCaption, yValue);
        }
        /// <summary>
        /// Standard Konstruktor
        /// </summary>
        public PELMETRALabelGridPanel()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region DISPOSE

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Designer generated code

        /// <summary>
        /// Heights of 15 and 21 stack the labels in the top 36 pixels of the 71-pixel panel; the
        /// value label gets a white background and a border on all sides to set it off from the
        /// caption.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblValue = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCaption.Size = new System.Drawing.Size(150, 15);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "<Caption>";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblValue
            // 
            this.lblValue.BackColor = System.Drawing.Color.White;
            this.lblValue.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblValue.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblValue.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblValue.Location = new System.Drawing.Point(0, 13);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(150, 21);
            this.lblValue.TabIndex = 1;
            this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PELMETRALabelGridPanel
            // 
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblCaption);
            this.Name = "PELMETRALabelGridPanel";
            this.Size = new System.Drawing.Size(150, 71);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

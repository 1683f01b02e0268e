/*
 * A ListViewDropDown that places a checkbox docked at the top of the inherited list panel, exposes
 * its checked state through CheckState and raises Changed whenever the box is toggled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Test
{
    public class TestLDD : ListViewDropDown
    {
        private CheckBox checkBox1;

        public event EventHandler Changed;


        public TestLDD() : base()
        {
            InitializeComponent();
            // Added after InitializeComponent, because checkBox1 is created there.
            this._panelListView.Controls.Add(this.checkBox1);
        }


        private void InitializeComponent()
        {
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // _panelListView
            // 
            this._panelListView.Location = new System.Drawing.Point(17, 17);
            this._panelListView.Name = "_panelListView";
            // 
            // checkBox1
            // 
            this.checkBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkBox1.Location = new System.Drawing.Point(142, 17);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        /// <summary>
        /// Holt den CheckState von der Checkbox im Panel
        /// </summary>
        public new bool CheckState
        {
            get { return this.checkBox1.Checked; }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, new EventArgs());
        }
    }
}

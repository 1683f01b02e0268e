/*
 * A test form that stacks three DateDropDown controls 32 pixels apart, with the second and third
 * setting HasUhrzeit and the third also UseLangesZeitFormat; Main shows it as the application
 * window.
 */
using CALNETEC.Windows.Forms.Grid;

namespace CALNETEC.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    class TestForDDD : System.Windows.Forms.Form
    {
        private System.ComponentModel.Container components;

        public TestForDDD()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Components are released only on an explicit Dispose, not from a finalizer.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

#region Vom Windows Form Designer generierter Code
        /// <summary>
        /// The BeginInit/EndInit pair and the suspended layout keep the controls from acting on
        /// half-set properties.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new CALNETEC.Windows.Forms.DateDropDown();
            this.dateDropDown1 = new CALNETEC.Windows.Forms.DateDropDown();
            this.dateDropDown2 = new CALNETEC.Windows.Forms.DateDropDown();
            ((System.ComponentModel.ISupportInitialize)(this.textBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateDropDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateDropDown2)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.DateValue = new System.DateTime(((long)(0)));
            this.textBox1.DropDownWidth = 202;
            this.textBox1.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.Popup;
            this.textBox1.Location = new System.Drawing.Point(24, 16);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(296, 21);
            this.textBox1.SqlDateValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.textBox1.TabIndex = 0;
            // 
            // dateDropDown1
            // 
            this.dateDropDown1.DateValue = new System.DateTime(((long)(0)));
            this.dateDropDown1.DropDownWidth = 202;
            this.dateDropDown1.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.Popup;
            this.dateDropDown1.HasUhrzeit = true;
            this.dateDropDown1.Location = new System.Drawing.Point(24, 48);
            this.dateDropDown1.Name = "dateDropDown1";
            this.dateDropDown1.Size = new System.Drawing.Size(296, 21);
            this.dateDropDown1.SqlDateValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.dateDropDown1.TabIndex = 0;
            // 
            // dateDropDown2
            // 
            this.dateDropDown2.DateValue = new System.DateTime(((long)(0)));
            this.dateDropDown2.DropDownWidth = 202;
            this.dateDropDown2.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.Popup;
            this.dateDropDown2.HasUhrzeit = true;
            this.dateDropDown2.Location = new System.Drawing.Point(24, 80);
            this.dateDropDown2.Name = "dateDropDown2";
            this.dateDropDown2.Size = new System.Drawing.Size(296, 21);
            this.dateDropDown2.SqlDateValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.dateDropDown2.TabIndex = 0;
            this.dateDropDown2.UseLangesZeitFormat = true;
            // 
            // TestForDDD
            // 
            this.ClientSize = new System.Drawing.Size(744, 526);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.dateDropDown1);
            this.Controls.Add(this.dateDropDown2);
            this.Name = "TestForDDD";
            this.Text = "TestForDDD";
            ((System.ComponentModel.ISupportInitialize)(this.textBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateDropDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateDropDown2)).EndInit();
            this.ResumeLayout(false);

        }
#endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Blocks until the form closes.
            Application.Run(new TestForDDD());
        }

        DateDropDown textBox1;
        DateDropDown dateDropDown1;
        DateDropDown dateDropDown2;
    }
}

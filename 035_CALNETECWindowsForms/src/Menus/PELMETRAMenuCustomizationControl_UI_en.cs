/*
 * Declares the child controls of the menu customization control and arranges them into a header,
 * an info line, a source list, add and remove buttons, move buttons and a target list. Each list
 * has an icon column and a text column with no header, and the clicks, selection changes,
 * double-clicks and resizes are wired to handlers in the other half of the class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Menus
{
    partial class PELMETRAMenuCustomizationControl
    {
        private System.ComponentModel.IContainer components;
        private ListView lvwSource;
        private ListView lvwTarget;
        private Button btnAdd;
        private Button btnRemove;
        private Panel panelAdding;
        private Panel panelTop;
        private PELMETRALabel lblHeader;
        private Panel panelMoving;
        private Button btnMoveDown;
        private Button btnMoveUp;
        private Label lblInfo;
        private Panel panelSource;
        private Label lbHSource;
        private Panel panelTarget;
        private Label lblHTarget;
        private Button btnAddSeparator;
        private ColumnHeader chsIcon;
        private ColumnHeader chsText;
        private ColumnHeader chtIcon;
        private ColumnHeader chtText;
        private ImageList iml = new ImageList();

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docking is applied from the last added control back to the first, so lblInfo and
        /// panelTop claim the edges first, panelAdding sits right of panelSource, and panelTarget
        /// fills what is left.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvwSource = new System.Windows.Forms.ListView();
            this.chsIcon = new System.Windows.Forms.ColumnHeader();
            this.chsText = new System.Windows.Forms.ColumnHeader();
            this.lvwTarget = new System.Windows.Forms.ListView();
            this.chtIcon = new System.Windows.Forms.ColumnHeader();
            this.chtText = new System.Windows.Forms.ColumnHeader();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.panelAdding = new System.Windows.Forms.Panel();
            this.btnAddSeparator = new System.Windows.Forms.Button();
            this.panelTop = new System.Windows.Forms.Panel();
            this.lblHeader = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.panelMoving = new System.Windows.Forms.Panel();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.panelSource = new System.Windows.Forms.Panel();
            this.lbHSource = new System.Windows.Forms.Label();
            this.panelTarget = new System.Windows.Forms.Panel();
            this.lblHTarget = new System.Windows.Forms.Label();
            this.panelAdding.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelMoving.SuspendLayout();
            this.panelSource.SuspendLayout();
            this.panelTarget.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvwSource
            // 
            this.lvwSource.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chsIcon,
            this.chsText});
            this.lvwSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwSource.FullRowSelect = true;
            this.lvwSource.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvwSource.HideSelection = false;
            this.lvwSource.Location = new System.Drawing.Point(0, 21);
            this.lvwSource.Name = "lvwSource";
            this.lvwSource.ShowItemToolTips = true;
            this.lvwSource.Size = new System.Drawing.Size(200, 353);
            this.lvwSource.TabIndex = 0;
            this.lvwSource.UseCompatibleStateImageBehavior = false;
            this.lvwSource.View = System.Windows.Forms.View.Details;
            this.lvwSource.SelectedIndexChanged += new System.EventHandler(this.lvwSource_SelectedIndexChanged);
            this.lvwSource.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvwSource_MouseDoubleClick);
            this.lvwSource.Resize += new System.EventHandler(this.lvwSource_Resize);
            // 
            // chsIcon
            // 
            this.chsIcon.Width = 24;
            // 
            // lvwTarget
            // 
            this.lvwTarget.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chtIcon,
            this.chtText});
            this.lvwTarget.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwTarget.FullRowSelect = true;
            this.lvwTarget.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvwTarget.HideSelection = false;
            this.lvwTarget.Location = new System.Drawing.Point(0, 21);
            this.lvwTarget.Name = "lvwTarget";
            this.lvwTarget.Size = new System.Drawing.Size(304, 353);
            this.lvwTarget.TabIndex = 1;
            this.lvwTarget.UseCompatibleStateImageBehavior = false;
            this.lvwTarget.View = System.Windows.Forms.View.Details;
            this.lvwTarget.SelectedIndexChanged += new System.EventHandler(this.lvwTarget_SelectedIndexChanged);
            this.lvwTarget.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvwTarget_MouseDoubleClick);
            this.lvwTarget.Resize += new System.EventHandler(this.lvwTarget_Resize);
            // 
            // chtIcon
            // 
            this.chtIcon.Width = 24;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(7, 23);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(92, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Hinzufügen >>";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(7, 52);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(92, 23);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "<< Entfernen";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // panelAdding
            // 
            this.panelAdding.Controls.Add(this.btnAddSeparator);
            this.panelAdding.Controls.Add(this.btnAdd);
            this.panelAdding.Controls.Add(this.btnRemove);
            this.panelAdding.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelAdding.Location = new System.Drawing.Point(204, 41);
            this.panelAdding.Name = "panelAdding";
            this.panelAdding.Size = new System.Drawing.Size(107, 374);
            this.panelAdding.TabIndex = 4;
            // 
            // btnAddSeparator
            // 
            this.btnAddSeparator.Location = new System.Drawing.Point(7, 106);
            this.btnAddSeparator.Name = "btnAddSeparator";
            this.btnAddSeparator.Size = new System.Drawing.Size(92, 23);
            this.btnAddSeparator.TabIndex = 4;
            this.btnAddSeparator.Text = "Trennlinie >>";
            this.btnAddSeparator.UseVisualStyleBackColor = true;
            this.btnAddSeparator.Click += new System.EventHandler(this.btnAddSeparator_Click);
            // 
            // panelTop
            // 
            this.panelTop.AutoSize = true;
            this.panelTop.Controls.Add(this.lblHeader);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(4, 4);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(8);
            this.panelTop.Size = new System.Drawing.Size(667, 37);
            this.panelTop.TabIndex = 5;
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Location = new System.Drawing.Point(8, 8);
            this.lblHeader.MinimumSize = new System.Drawing.Size(21, 21);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(651, 21);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "Passen Sie hier das Menü an.";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelMoving
            // 
            this.panelMoving.Controls.Add(this.btnMoveDown);
            this.panelMoving.Controls.Add(this.btnMoveUp);
            this.panelMoving.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelMoving.Location = new System.Drawing.Point(615, 41);
            this.panelMoving.Name = "panelMoving";
            this.panelMoving.Size = new System.Drawing.Size(56, 374);
            this.panelMoving.TabIndex = 6;
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Location = new System.Drawing.Point(9, 52);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(38, 23);
            this.btnMoveDown.TabIndex = 1;
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Location = new System.Drawing.Point(9, 23);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(38, 23);
            this.btnMoveUp.TabIndex = 0;
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblInfo.ForeColor = System.Drawing.Color.Navy;
            this.lblInfo.Location = new System.Drawing.Point(4, 415);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Padding = new System.Windows.Forms.Padding(4, 8, 4, 4);
            this.lblInfo.Size = new System.Drawing.Size(667, 73);
            this.lblInfo.TabIndex = 7;
            // 
            // panelSource
            // 
            this.panelSource.Controls.Add(this.lvwSource);
            this.panelSource.Controls.Add(this.lbHSource);
            this.panelSource.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSource.Location = new System.Drawing.Point(4, 41);
            this.panelSource.Name = "panelSource";
            this.panelSource.Size = new System.Drawing.Size(200, 374);
            this.panelSource.TabIndex = 8;
            // 
            // lbHSource
            // 
            this.lbHSource.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbHSource.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbHSource.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lbHSource.Location = new System.Drawing.Point(0, 0);
            this.lbHSource.Name = "lbHSource";
            this.lbHSource.Size = new System.Drawing.Size(200, 21);
            this.lbHSource.TabIndex = 1;
            this.lbHSource.Text = "verfügbare Befehle";
            this.lbHSource.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelTarget
            // 
            this.panelTarget.Controls.Add(this.lvwTarget);
            this.panelTarget.Controls.Add(this.lblHTarget);
            this.panelTarget.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTarget.Location = new System.Drawing.Point(311, 41);
            this.panelTarget.Name = "panelTarget";
            this.panelTarget.Size = new System.Drawing.Size(304, 374);
            this.panelTarget.TabIndex = 9;
            // 
            // lblHTarget
            // 
            this.lblHTarget.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHTarget.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHTarget.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblHTarget.Location = new System.Drawing.Point(0, 0);
            this.lblHTarget.Name = "lblHTarget";
            this.lblHTarget.Size = new System.Drawing.Size(304, 21);
            this.lblHTarget.TabIndex = 2;
            this.lblHTarget.Text = "verwendete Befehle";
            this.lblHTarget.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PELMETRAMenuCustomizationControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.panelTarget);
            this.Controls.Add(this.panelAdding);
            this.Controls.Add(this.panelMoving);
            this.Controls.Add(this.panelSource);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.lblInfo);
            this.Name = "PELMETRAMenuCustomizationControl";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.Size = new System.Drawing.Size(675, 492);
            this.panelAdding.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelMoving.ResumeLayout(false);
            this.panelSource.ResumeLayout(false);
            this.panelTarget.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

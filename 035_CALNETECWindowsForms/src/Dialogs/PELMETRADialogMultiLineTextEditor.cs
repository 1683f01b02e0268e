/*
 * A dialog whose client area is one padded panel holding a single multi-line text control. Callers
 * read the text raw, split into entries, or parsed as GUIDs, and set it through the control's
 * programmatic setter. In run mode the constructor builds a transform context menu over the
 * control's inner text field. It then opens that menu from a label added to the control's label
 * strip. ctxTransform_WorkTextChanged writes the menu's WorkText back into the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Dialogs
{
    public class PELMETRADialogMultiLineTextEditor : PELMETRADialogWithValidation
    {
        //---------------------------------------------
        PELMETRAContextMenuTransformText ctxTransform;

        private IContainer components = null;
        private Panel panelBase;
        private PELMETRAMultiLineTextControl mtxtText;

        //-----------------------------------------
        public string[] SplitToLines(string yText)
        {
            string[] lines;

            // Text with CRLF breaks is split line by line. Other text is one line split on tab,
            // semicolon or comma. For example, "a;b,c" gives ["a","b","c"], and "" gives one empty
            // entry.
            if (yText.Contains("\r\n"))
            {
                lines = yText.E2XSplitToLines();
            }
            else
            {
                // Only reached without CRLF, so text broken by a bare "\n" is not split at those
                // breaks; "a\nb" stays one entry.
                lines = yText.Split('\t', ';', ',');
            }

            return lines;
        }

        //-----------------------------------------
        public string[] ContainedStrings()
        {
            return SplitToLines(mtxtText.MultiLineText);
        }

        //-----------------------------------------
        public Guid[] ContainedIDs()
        {
            List<Guid> ids = new List<Guid>();

            // Entries that do not parse as a GUID are skipped, so the result can be shorter than
            // ContainedStrings. Order and duplicates are kept.
            foreach (string line in SplitToLines(mtxtText.MultiLineText))
            {
                if (Guid.TryParse(line, out Guid id))
                {
                    ids.Add(id);
                }
            }

            return ids.ToArray();
        }

        //-----------------------------------------
        public string MultiLineText
        {
            get { return mtxtText.MultiLineText; }
        }

        //-----------------------------------------
        public PELMETRAMultiLineTextControl MTXTextControl
        {
            get { return mtxtText; }
        }

        //-----------------------------------------
        public void SetMultiLineText(string yText)
        {
            mtxtText.SetMultiLineTextProgrammatically(yText);
        }

        //-----------------------------------------
        public PELMETRADialogMultiLineTextEditor(string yFormCaption,
                                            string yFormImageKeyName)
            : this()
        {
            PELMETRASetCaptionAndIcon(yFormCaption, yFormImageKeyName);
        }

        //-----------------------------------------
        public PELMETRADialogMultiLineTextEditor()
            : base()
        {
            InitializeComponent();

            // Outside run mode the menu and label are not created and ctxTransform stays null.
            if (CALNETECRunMode.Active)
            {
                ctxTransform = new PELMETRAContextMenuTransformText(PELMETRAComponents, mtxtText.MTX);

                mtxtText.NativeLabelStrip
                        .PELMETRAAddLabelWithMenu("lblmTransform", "Transformiere", "", "")
                        .PELMETRAAssignContextMenuStrip(ctxTransform);
            }
        }

        //-----------------------------------------------
        private void ctxTransform_WorkTextChanged(object sender, EventArgs e)
        {
            // Goes through the same programmatic setter as SetMultiLineText, replacing the whole
            // text with the menu's result.
            mtxtText.SetMultiLineTextProgrammatically(ctxTransform.WorkText);
        }

        //-----------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //-----------------------------------------------
        private void InitializeComponent()
        {
            this.panelBase = new Panel();
            this.mtxtText = new PELMETRAMultiLineTextControl();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.mtxtText);
            this.panelBase.Dock = DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new Padding(8);
            this.panelBase.Size = new System.Drawing.Size(800, 418);
            this.panelBase.TabIndex = 1;
            // 
            // mtxtText
            // 
            this.mtxtText.Dock = DockStyle.Fill;
            this.cmEventNotifier.SetEventNotification(this.mtxtText, true);
            this.mtxtText.Location = new System.Drawing.Point(8, 8);
            this.mtxtText.Name = "mtxtText";
            this.mtxtText.Size = new System.Drawing.Size(784, 402);
            this.mtxtText.TabIndex = 98;
            this.mtxtText.ToolBarItemsVisible = PELMETRAMultiLineTextToolBarItems.Standard;
            this.mtxtText.UsePrivatePELMETRAContextMenuEditText = true;
            this.mtxtText.UseTextDragDropHandling = true;
            this.mtxtText.WordWrap = false;
            // 
            // PELMETRADialogMultiLineTextEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.panelBase);
            this.Name = "PELMETRADialogMultiLineTextEditor";
            this.Text = "PELMETRADialogMultilineTextEditor";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

using System;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.RTFTextBoxes {
    public class PELMETRADialogRTFParagraphFormat : PELMETRADialogWithValidation {
        private PELMETRARichTextBoxExtended _rtfBox;
        private E2KRTFBoxParagraphFormat _paragraphFormat;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private PELMETRARichTextBoxExtended RTFBOX {
            get { return _rtfBox; }
        }

        public E2KRTFBoxParagraphFormat ParagraphFormat {
            get { return _paragraphFormat; }
        }

        public void SetRTFBox(PELMETRARichTextBoxExtended yRTFTextBox, bool yReadData = true) {
            _rtfBox = yRTFTextBox;
            if (_rtfBox != null) {
                _paragraphFormat = E2KRTFBoxParagraphFormat.FromSelection(_rtfBox);
            } else {
                _paragraphFormat = E2KRTFBoxParagraphFormat.Empty;
            }
            if (yReadData) {
                PELMETRAReadData();
                PELMETRAValidateData();
            }
        }

        public PELMETRADialogRTFParagraphFormat(PELMETRARichTextBoxExtended yRTFTextBox)
            : this() {
            SetRTFBox(yRTFTextBox);
        }

        public PELMETRADialogRTFParagraphFormat() {
            InitializeComponent();
#if !COMPILE_AS_CALNETECEXCELADDIN
            if (CALNETECRunMode.Active) {
#endif
                PELMETRASetCaptionAndIcon("Seite einrichten", PELMETRAImageNames.PRINT.ChangeOrientation);

                ddbAlignment
                    .PELMETRASetListDataSource(E2KRTFBoxParagraphFormat.GetListAlignmentTypes());
                ddbAlignment.PELMETRASelectedItemChanged +=
                    ddbAlignment_PELMETRASelectedItemChanged;
                ddbIndentType
                    .PELMETRASetListDataSource(E2KRTFBoxParagraphFormat.GetListIndentTypes());
                ddbIndentType.PELMETRASelectedItemChanged +=
                    ddbIndentType_PELMETRASelectedItemChanged;
                ddbLineSpaceRule.PELMETRASetListDataSource(
                    E2KRTFBoxParagraphFormat.GetListLineSpacingRules());
                ddbLineSpaceRule.PELMETRASelectedItemChanged +=
                    ddbLineSpaceRule_PELMETRASelectedItemChanged;

                spnIndent.ValueChanged += spn_ValueChanged;
                spnIndentRight.ValueChanged += spn_ValueChanged;
                spnHanging.ValueChanged += spn_ValueChanged;

                spnSpaceBefore.ValueChanged += spn_ValueChanged;
                spnSpaceAfter.ValueChanged += spn_ValueChanged;
                spnLineSpacing.ValueChanged += spn_ValueChanged;
                spnLineSpacing.Increment = 0.1f;
#if !COMPILE_AS_CALNETECEXCELADDIN
            }
#endif
        }

        protected override void OnPELMETRAReadData() {
            base.OnPELMETRAReadData();

            _paragraphFormat.DoWith(p => {
                ddbAlignment.PELMETRASetSelectedItemTag(p.Alignment);

                ddbIndentType.PELMETRASetSelectedItemTag(p.IndentType);
                switch (p.IndentType) {
                    case PELMETRARichTextBoxIndentType.FirstLine:
                        spnHanging.Visible = true;
                        break;
                    case PELMETRARichTextBoxIndentType.Hanging:
                        spnHanging.Visible = true;
                        break;
                    case PELMETRARichTextBoxIndentType.None:
                    default:
                        lblHanging.Text = "";
                        spnHanging.Visible = false;
                        break;
                }
                spnIndent.Value = p.IndentLeftMM;
                spnHanging.Value = p.HangingLeftMM;
                spnIndentRight.Value = p.IndentRightMM;

                spnSpaceBefore.Value = p.SpaceBeforePts;
                spnSpaceAfter.Value = p.SpaceAfterPts;

                ddbLineSpaceRule.PELMETRASetSelectedItemTag(p.LineSpacingRule);
                switch (p.LineSpacingRule) {
                    case PELMETRARichTextBoxLineSpacingRule.Mindestens:
                    case PELMETRARichTextBoxLineSpacingRule.Genau:
                        lblHLineSpace2.Text = "von";
                        spnLineSpacing.Format = "#0.0 Pt.";
                        spnLineSpacing.ReadOnly = false;
                        break;
                    case PELMETRARichTextBoxLineSpacingRule.Mehrfach:
                        lblHLineSpace2.Text = "Zeilen";
                        spnLineSpacing.Format = "#0.#";
                        spnLineSpacing.ReadOnly = false;
                        break;
                    default:
                        lblHLineSpace2.Text = "Zeilen";
                        spnLineSpacing.Format = "#0.#";
                        spnLineSpacing.ReadOnly = true;
                        break;
                }
                spnLineSpacing.Value = p.LineSpacingPts;
            });
        }

        protected override void OnPELMETRAWriteData() {
            base.OnPELMETRAWriteData();

            _paragraphFormat.DoWith(p => {
                p.Alignment = ddbAlignment.PELMETRAGetSelectedItemTag<RichTextAlignment>(
                    RichTextAlignment.Center);
                p.IndentType = ddbIndentType.PELMETRAGetSelectedItemTag(
                        PELMETRARichTextBoxIndentType.None);
                p.IndentLeftMM = spnIndent.Value;
                p.HangingLeftMM = p.IndentType == PELMETRARichTextBoxIndentType.None
                                      ? 0
                                      : spnHanging.Value;
                p.IndentRightMM = spnIndentRight.Value;

                p.SpaceBeforePts = spnSpaceBefore.Value;
                p.SpaceAfterPts = spnSpaceAfter.Value;

                var xr = ddbLineSpaceRule.PELMETRAGetSelectedItemTag(
                    PELMETRARichTextBoxLineSpacingRule.Einfach);
                switch (xr) {
                    case PELMETRARichTextBoxLineSpacingRule.Einfach:
                        p.LineSpacingPts = 1f;
                        p.LineSpacingRule = xr;
                        break;
                    case PELMETRARichTextBoxLineSpacingRule.Eineinhalbfach:
                        p.LineSpacingPts = 1.5f;
                        p.LineSpacingRule = xr;
                        break;
                    case PELMETRARichTextBoxLineSpacingRule.Doppelt:
                        p.LineSpacingPts = 2f;
                        p.LineSpacingRule = xr;
                        break;
                    case PELMETRARichTextBoxLineSpacingRule.Mehrfach:
                        p.LineSpacingPts = spnLineSpacing.Value;
                        p.LineSpacingRule = xr;
                        break;
                    default:
                        p.LineSpacingPts = spnLineSpacing.Value;
                        p.LineSpacingRule = xr;
                        break;
                }
            });
        }

        protected override void OnPELMETRASaveData() {
            base.OnPELMETRASaveData();
            ParagraphFormat.ApplyToSelection(RTFBOX);
            RTFBOX.E2KRTFNotifyTextMetaChangeOccurred(
                new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.PageLayout));
        }

        protected override bool OnPELMETRAValidateData(CheckErrorListener yListener,
                                                  PELMETRANotificationEventArgs e) {
            OnPELMETRAWriteData();
            OnPELMETRAReadData();
            return base.OnPELMETRAValidateData(yListener, e);
        }

        private void ddbAlignment_PELMETRASelectedItemChanged(object sender,
                                                         PELMETRAListDataItemEventArgs e) {
        }

        private void ddbIndentType_PELMETRASelectedItemChanged(object sender,
                                                          PELMETRAListDataItemEventArgs e) {
            if (_uiEvents.Enabled) {
                PELMETRAWriteData();
                PELMETRAReadData();
            }
        }

        private void ddbLineSpaceRule_PELMETRASelectedItemChanged(object sender,
                                                             PELMETRAListDataItemEventArgs e) {
            if (_uiEvents.Enabled) {
                PELMETRAWriteData();
                _paragraphFormat.DoWith(p => {
                    switch (p.LineSpacingRule) {
                        case PELMETRARichTextBoxLineSpacingRule.Mindestens:
                            p.LineSpacingPts = 12;
                            break;
                        case PELMETRARichTextBoxLineSpacingRule.Genau:
                            p.LineSpacingPts = 12;
                            break;
                        case PELMETRARichTextBoxLineSpacingRule.Einfach:
                            p.LineSpacingPts = 1;
                            break;
                        case PELMETRARichTextBoxLineSpacingRule.Eineinhalbfach:
                            p.LineSpacingPts = 1.5f;
                            break;
                        case PELMETRARichTextBoxLineSpacingRule.Doppelt:
                            p.LineSpacingPts = 2;
                            break;
                        case PELMETRARichTextBoxLineSpacingRule.Mehrfach:
                            p.LineSpacingPts = 3;
                            break;
                    }
                });
                PELMETRAReadData();
            }
        }

        private void spn_ValueChanged(object sender, EventArgs e) {
            if (_uiEvents.Enabled) {
                using (_uiEvents.PushPopSection()) { }
            }
        }

        #region Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.panelBase = new System.Windows.Forms.Panel();
            this.tabPageLayout = new System.Windows.Forms.TabControl();
            this.tpIndent = new System.Windows.Forms.TabPage();
            this.grpSpacing = new System.Windows.Forms.GroupBox();
            this.lblHLineSpace1 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.ddbLineSpaceRule = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
            this.spnLineSpacing = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatPts();
            this.lblHLineSpace2 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.spnSpaceBefore = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatPts();
            this.lblHSpaceAfter = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.spnSpaceAfter = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatPts();
            this.lblHSpaceBefore = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.grpEinzug = new System.Windows.Forms.GroupBox();
            this.pelmeTraLabel1 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.ddbIndentType = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
            this.spnHanging = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM();
            this.lblHanging = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.spnIndent = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM();
            this.lblHIndentRight = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.spnIndentRight = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM();
            this.lblHIndent = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.grpAllgemein = new System.Windows.Forms.GroupBox();
            this.lblHAlignment = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.ddbAlignment = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.tabPageLayout.SuspendLayout();
            this.tpIndent.SuspendLayout();
            this.grpSpacing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spnLineSpacing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnSpaceBefore)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnSpaceAfter)).BeginInit();
            this.grpEinzug.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spnHanging)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnIndent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnIndentRight)).BeginInit();
            this.grpAllgemein.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.tabPageLayout);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(4);
            this.panelBase.Size = new System.Drawing.Size(424, 369);
            this.panelBase.TabIndex = 0;
            // 
            // tabPageLayout
            // 
            this.tabPageLayout.Controls.Add(this.tpIndent);
            this.tabPageLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageLayout.Location = new System.Drawing.Point(4, 4);
            this.tabPageLayout.Name = "tabPageLayout";
            this.tabPageLayout.SelectedIndex = 0;
            this.tabPageLayout.Size = new System.Drawing.Size(416, 361);
            this.tabPageLayout.TabIndex = 0;
            // 
            // tpIndent
            // 
            this.tpIndent.Controls.Add(this.grpSpacing);
            this.tpIndent.Controls.Add(this.grpEinzug);
            this.tpIndent.Controls.Add(this.grpAllgemein);
            this.tpIndent.Location = new System.Drawing.Point(4, 22);
            this.tpIndent.Name = "tpIndent";
            this.tpIndent.Padding = new System.Windows.Forms.Padding(3);
            this.tpIndent.Size = new System.Drawing.Size(408, 335);
            this.tpIndent.TabIndex = 2;
            this.tpIndent.Text = "Einzug und Abstände";
            this.tpIndent.UseVisualStyleBackColor = true;
            // 
            // grpSpacing
            // 
            this.grpSpacing.Controls.Add(this.lblHLineSpace1);
            this.grpSpacing.Controls.Add(this.ddbLineSpaceRule);
            this.grpSpacing.Controls.Add(this.spnLineSpacing);
            this.grpSpacing.Controls.Add(this.lblHLineSpace2);
            this.grpSpacing.Controls.Add(this.spnSpaceBefore);
            this.grpSpacing.Controls.Add(this.lblHSpaceAfter);
            this.grpSpacing.Controls.Add(this.spnSpaceAfter);
            this.grpSpacing.Controls.Add(this.lblHSpaceBefore);
            this.grpSpacing.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpSpacing.Location = new System.Drawing.Point(3, 140);
            this.grpSpacing.Name = "grpSpacing";
            this.grpSpacing.Size = new System.Drawing.Size(402, 78);
            this.grpSpacing.TabIndex = 2;
            this.grpSpacing.TabStop = false;
            this.grpSpacing.Text = "Abstand(Pt): ";
            // 
            // lblHLineSpace1
            // 
            this.lblHLineSpace1.AutoSize = true;
            this.lblHLineSpace1.BackColor = System.Drawing.Color.White;
            this.lblHLineSpace1.Location = new System.Drawing.Point(192, 0);
            this.lblHLineSpace1.Name = "lblHLineSpace1";
            this.lblHLineSpace1.Size = new System.Drawing.Size(78, 13);
            this.lblHLineSpace1.TabIndex = 2;
            this.lblHLineSpace1.Text = "Zeilenabstand:";
            // 
            // ddbLineSpaceRule
            // 
            this.ddbLineSpaceRule.AllowClearSelection = false;
            this.ddbLineSpaceRule.ApplyDefaultImage = false;
            this.ddbLineSpaceRule.BackColor = System.Drawing.Color.White;
            this.ddbLineSpaceRule.DropDownHeight = 104;
            this.cmEventNotifier.SetEventNotification(this.ddbLineSpaceRule, true);
            this.ddbLineSpaceRule.IntegralHeight = false;
            this.ddbLineSpaceRule.ListBoxDrawMode = CALNETEC.Windows.Forms.DropDowns.PELMETRAListBoxDrawMode.Advanced;
            this.ddbLineSpaceRule.ListBoxTextFormatTyp = CALNETEC.Common.PELMETRAListDataSourceFormatType.Name;
            this.ddbLineSpaceRule.Location = new System.Drawing.Point(188, 20);
            this.ddbLineSpaceRule.Name = "ddbLineSpaceRule";
            this.ddbLineSpaceRule.Size = new System.Drawing.Size(117, 21);
            this.ddbLineSpaceRule.TabIndex = 4;
            // 
            // spnLineSpacing
            // 
            this.spnLineSpacing.Location = new System.Drawing.Point(311, 20);
            this.spnLineSpacing.Name = "spnLineSpacing";
            this.spnLineSpacing.ReadOnly = true;
            this.spnLineSpacing.Size = new System.Drawing.Size(80, 21);
            this.spnLineSpacing.TabIndex = 5;
            this.spnLineSpacing.Value = 0F;
            // 
            // lblHLineSpace2
            // 
            this.lblHLineSpace2.AutoSize = true;
            this.lblHLineSpace2.BackColor = System.Drawing.Color.White;
            this.lblHLineSpace2.Location = new System.Drawing.Point(316, 0);
            this.lblHLineSpace2.Name = "lblHLineSpace2";
            this.lblHLineSpace2.Size = new System.Drawing.Size(29, 13);
            this.lblHLineSpace2.TabIndex = 3;
            this.lblHLineSpace2.Text = "von:";
            // 
            // spnSpaceBefore
            // 
            this.spnSpaceBefore.Location = new System.Drawing.Point(102, 20);
            this.spnSpaceBefore.Name = "spnSpaceBefore";
            this.spnSpaceBefore.Size = new System.Drawing.Size(80, 21);
            this.spnSpaceBefore.TabIndex = 1;
            this.spnSpaceBefore.Value = 0F;
            // 
            // lblHSpaceAfter
            // 
            this.lblHSpaceAfter.AutoSize = true;
            this.lblHSpaceAfter.Location = new System.Drawing.Point(20, 48);
            this.lblHSpaceAfter.Name = "lblHSpaceAfter";
            this.lblHSpaceAfter.Size = new System.Drawing.Size(51, 13);
            this.lblHSpaceAfter.TabIndex = 6;
            this.lblHSpaceAfter.Text = "Nachher:";
            // 
            // spnSpaceAfter
            // 
            this.spnSpaceAfter.Location = new System.Drawing.Point(102, 46);
            this.spnSpaceAfter.Name = "spnSpaceAfter";
            this.spnSpaceAfter.Size = new System.Drawing.Size(80, 21);
            this.spnSpaceAfter.TabIndex = 7;
            this.spnSpaceAfter.Value = 0F;
            // 
            // lblHSpaceBefore
            // 
            this.lblHSpaceBefore.AutoSize = true;
            this.lblHSpaceBefore.Location = new System.Drawing.Point(20, 22);
            this.lblHSpaceBefore.Name = "lblHSpaceBefore";
            this.lblHSpaceBefore.Size = new System.Drawing.Size(43, 13);
            this.lblHSpaceBefore.TabIndex = 0;
            this.lblHSpaceBefore.Text = "Vorher:";
            // 
            // grpEinzug
            // 
            this.grpEinzug.Controls.Add(this.pelmeTraLabel1);
            this.grpEinzug.Controls.Add(this.ddbIndentType);
            this.grpEinzug.Controls.Add(this.spnHanging);
            this.grpEinzug.Controls.Add(this.lblHanging);
            this.grpEinzug.Controls.Add(this.spnIndent);
            this.grpEinzug.Controls.Add(this.lblHIndentRight);
            this.grpEinzug.Controls.Add(this.spnIndentRight);
            this.grpEinzug.Controls.Add(this.lblHIndent);
            this.grpEinzug.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpEinzug.Location = new System.Drawing.Point(3, 62);
            this.grpEinzug.Name = "grpEinzug";
            this.grpEinzug.Size = new System.Drawing.Size(402, 78);
            this.grpEinzug.TabIndex = 1;
            this.grpEinzug.TabStop = false;
            this.grpEinzug.Text = "Einzug(mm): ";
            // 
            // pelmeTraLabel1
            // 
            this.pelmeTraLabel1.AutoSize = true;
            this.pelmeTraLabel1.BackColor = System.Drawing.Color.White;
            this.pelmeTraLabel1.Location = new System.Drawing.Point(192, 0);
            this.pelmeTraLabel1.Name = "pelmeTraLabel1";
            this.pelmeTraLabel1.Size = new System.Drawing.Size(76, 13);
            this.pelmeTraLabel1.TabIndex = 0;
            this.pelmeTraLabel1.Text = "Sondereinzug:";
            // 
            // ddbIndentType
            // 
            this.ddbIndentType.AllowClearSelection = false;
            this.ddbIndentType.ApplyDefaultImage = false;
            this.ddbIndentType.BackColor = System.Drawing.Color.White;
            this.ddbIndentType.DropDownHeight = 152;
            this.cmEventNotifier.SetEventNotification(this.ddbIndentType, true);
            this.ddbIndentType.IntegralHeight = false;
            this.ddbIndentType.ListBoxDrawMode = CALNETEC.Windows.Forms.DropDowns.PELMETRAListBoxDrawMode.Imaged;
            this.ddbIndentType.ListBoxTextFormatTyp = CALNETEC.Common.PELMETRAListDataSourceFormatType.Name;
            this.ddbIndentType.Location = new System.Drawing.Point(188, 20);
            this.ddbIndentType.Name = "ddbIndentType";
            this.ddbIndentType.Size = new System.Drawing.Size(117, 22);
            this.ddbIndentType.TabIndex = 4;
            // 
            // spnHanging
            // 
            this.spnHanging.Location = new System.Drawing.Point(311, 20);
            this.spnHanging.Name = "spnHanging";
            this.spnHanging.Size = new System.Drawing.Size(80, 21);
            this.spnHanging.TabIndex = 5;
            this.spnHanging.Value = 0F;
            // 
            // lblHanging
            // 
            this.lblHanging.AutoSize = true;
            this.lblHanging.BackColor = System.Drawing.Color.White;
            this.lblHanging.Location = new System.Drawing.Point(316, 0);
            this.lblHanging.Name = "lblHanging";
            this.lblHanging.Size = new System.Drawing.Size(25, 13);
            this.lblHanging.TabIndex = 1;
            this.lblHanging.Text = "um:";
            // 
            // spnIndent
            // 
            this.spnIndent.Location = new System.Drawing.Point(102, 20);
            this.spnIndent.Name = "spnIndent";
            this.spnIndent.Size = new System.Drawing.Size(80, 21);
            this.spnIndent.TabIndex = 3;
            this.spnIndent.Value = 0F;
            // 
            // lblHIndentRight
            // 
            this.lblHIndentRight.AutoSize = true;
            this.lblHIndentRight.Location = new System.Drawing.Point(20, 48);
            this.lblHIndentRight.Name = "lblHIndentRight";
            this.lblHIndentRight.Size = new System.Drawing.Size(44, 13);
            this.lblHIndentRight.TabIndex = 6;
            this.lblHIndentRight.Text = "Rechts:";
            // 
            // spnIndentRight
            // 
            this.spnIndentRight.Location = new System.Drawing.Point(102, 46);
            this.spnIndentRight.Name = "spnIndentRight";
            this.spnIndentRight.Size = new System.Drawing.Size(80, 21);
            this.spnIndentRight.TabIndex = 7;
            this.spnIndentRight.Value = 0F;
            // 
            // lblHIndent
            // 
            this.lblHIndent.AutoSize = true;
            this.lblHIndent.Location = new System.Drawing.Point(20, 22);
            this.lblHIndent.Name = "lblHIndent";
            this.lblHIndent.Size = new System.Drawing.Size(34, 13);
            this.lblHIndent.TabIndex = 2;
            this.lblHIndent.Text = "Links:";
            // 
            // grpAllgemein
            // 
            this.grpAllgemein.Controls.Add(this.lblHAlignment);
            this.grpAllgemein.Controls.Add(this.ddbAlignment);
            this.grpAllgemein.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpAllgemein.Location = new System.Drawing.Point(3, 3);
            this.grpAllgemein.Name = "grpAllgemein";
            this.grpAllgemein.Size = new System.Drawing.Size(402, 59);
            this.grpAllgemein.TabIndex = 0;
            this.grpAllgemein.TabStop = false;
            this.grpAllgemein.Text = "Allgemein: ";
            // 
            // lblHAlignment
            // 
            this.lblHAlignment.AutoSize = true;
            this.lblHAlignment.Location = new System.Drawing.Point(20, 24);
            this.lblHAlignment.Name = "lblHAlignment";
            this.lblHAlignment.Size = new System.Drawing.Size(68, 13);
            this.lblHAlignment.TabIndex = 0;
            this.lblHAlignment.Text = "Ausrichtung:";
            // 
            // ddbAlignment
            // 
            this.ddbAlignment.AllowClearSelection = false;
            this.ddbAlignment.ApplyDefaultImage = false;
            this.ddbAlignment.BackColor = System.Drawing.Color.White;
            this.ddbAlignment.DropDownHeight = 104;
            this.cmEventNotifier.SetEventNotification(this.ddbAlignment, true);
            this.ddbAlignment.IntegralHeight = false;
            this.ddbAlignment.ListBoxDrawMode = CALNETEC.Windows.Forms.DropDowns.PELMETRAListBoxDrawMode.Advanced;
            this.ddbAlignment.ListBoxTextFormatTyp = CALNETEC.Common.PELMETRAListDataSourceFormatType.Name;
            this.ddbAlignment.Location = new System.Drawing.Point(102, 21);
            this.ddbAlignment.Name = "ddbAlignment";
            this.ddbAlignment.Size = new System.Drawing.Size(80, 21);
            this.ddbAlignment.TabIndex = 1;
            // 
            // PELMETRADialogRTFParagraphFormat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(424, 401);
            this.Controls.Add(this.panelBase);
            this.MinimumSize = new System.Drawing.Size(440, 440);
            this.Name = "PELMETRADialogRTFParagraphFormat";
            this.Text = "PELMETRAFormRTFPageFormat";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.tabPageLayout.ResumeLayout(false);
            this.tpIndent.ResumeLayout(false);
            this.grpSpacing.ResumeLayout(false);
            this.grpSpacing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spnLineSpacing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnSpaceBefore)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnSpaceAfter)).EndInit();
            this.grpEinzug.ResumeLayout(false);
            this.grpEinzug.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spnHanging)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnIndent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnIndentRight)).EndInit();
            this.grpAllgemein.ResumeLayout(false);
            this.grpAllgemein.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panelBase;
        private System.Windows.Forms.TabControl tabPageLayout;
        private System.Windows.Forms.TabPage tpIndent;
        private System.Windows.Forms.GroupBox grpEinzug;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM spnHanging;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHanging;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM spnIndent;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHIndentRight;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM spnIndentRight;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHIndent;
        private System.Windows.Forms.GroupBox grpAllgemein;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHAlignment;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox ddbAlignment;
        private System.Windows.Forms.GroupBox grpSpacing;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox ddbIndentType;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel pelmeTraLabel1;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHLineSpace1;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox ddbLineSpaceRule;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatPts spnLineSpacing;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHLineSpace2;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatPts spnSpaceBefore;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHSpaceAfter;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatPts spnSpaceAfter;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHSpaceBefore;
        #endregion
    }
}

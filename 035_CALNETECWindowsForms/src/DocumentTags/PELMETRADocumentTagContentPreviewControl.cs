/*
 * A preview pane for the document tag selected in a list view. The load step looks up the tag's
 * merged content in E2KGUIManager.DocumentTags, keyed by the tag context ID taken from the parent
 * selection control, and stores it in the preview context. The show step reads that context back,
 * fills the help label, and renders the content as a document, RTF or plain text into a read-only
 * rich text box. SetDocumentTagContextParentControl must be called first, or the context ID stays
 * empty and no preview appears.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Document;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.Previews;

namespace CALNETEC.Windows.Forms.DocumentTags
{
	public class PELMETRADocumentTagContentPreviewControl : PELMETRAPreviewControlBase
	{
		/// <summary>
		/// Set only through SetDocumentTagContextParentControl and cleared in Dispose; while it is
		/// null, TagContextID yields Guid.Empty.
		/// </summary>
		private PELMETRADocumentTagContentSelectionControl _Parent;

		private System.ComponentModel.IContainer components;
		private PELMETRARichTextBox rtfXMLText;
		private PELMETRAAutoSizeLabel lblHelp;
		private PELMETRAPanel panelTop;
		private PELMETRACheckedLabel chkAlsText;
		private PELMETRALabel lblContentType;
		private PELMETRALabel lblCopy;

		/// <summary>
		/// Claims every item; the load and show steps do their own filtering by casting to
		/// PELMETRADocumentTagListViewItem and return false for anything else.
		/// </summary>
		protected override bool OnPELMETRAIsResponsible(PELMETRAListViewItemBase yItem)
		{
			return true;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid TagContextID
		{
			get
			{
				if(_Parent != null)
					return _Parent.TagContextID;
				return Guid.Empty;
			}
		}

		public void SetDocumentTagContextParentControl(PELMETRADocumentTagContentSelectionControl yParent)
		{
			_Parent = yParent;
		}
		

		public PELMETRADocumentTagContentPreviewControl()
		{
			this.InitializeComponent();

			bool bDesignMode = CALNETECRunMode.Active;

		}

		/// <summary>
		/// Bereinigt alle verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Dropped whether or not disposing is true, so the pane keeps no reference to the
			// selection control afterwards.
			_Parent = null; 
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		protected override void OnPELMETRAParentDockChanged(DockStyle yNewDock)
		{
			base.OnPELMETRAParentDockChanged (yNewDock);
		}
		
		/// <summary>
		/// Runs before OnPELMETRAShowPreview and stores "DESC" and "CONTENT" in the context; without
		/// a tag context ID nothing is stored and the show step returns false.
		/// </summary>
		protected override bool OnPELMETRALoadPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext)
		{
			// Any exception in the lookup, including one raised by ThrowIfHasCatchedExceptions, is
			// logged by the catch below, and the method then falls through to return false.
			ExceptionListener TH = new ExceptionListener("WCNTextvorlagePreviewControl.OnPELMETRALoadPreview");

			PELMETRADocumentTagListViewItem LItem = yItem as PELMETRADocumentTagListViewItem;

			if( LItem != null)
			{
				if(TagContextID != Guid.Empty)
				{
					yContext.HTValues["DESC"] = LItem.Descriptor;

					try
					{
						string sElement = LItem.Descriptor.TagNameHulled;

						// Inhalt ermitteln
						PELMETRADocumentTagContentDescriptor LContent =
							E2KGUIManager.DocumentTags[TagContextID].PELMETRAGetTagDescriptorMerged(sElement, chkAlsText.Checked, null);

						// Storing the bare tag name keeps the CONTENT key present, and the show
						// step needs that key before it returns true.
						if(LContent != null)
							yContext.HTValues["CONTENT"] = LContent;
						else
							yContext.HTValues["CONTENT"] = sElement;
					
                        TH.ThrowIfHasCatchedExceptions();
                        return true;
					}
					catch (Exception e)
					{
						DebugLogE.WriteLine(new ExceptionInfo (e));
					}

				}
			}
			return false;
		}


		protected override bool OnPELMETRAShowPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext)
		{
			// Cleared first so that no earlier tag's text remains when this call returns false.
			PELMETRAClearPreview();
            rtfXMLText.Clear();

			PELMETRADocumentTagListViewItem LItem = yItem as PELMETRADocumentTagListViewItem;
			if( LItem != null)
			{
				if(TagContextID != Guid.Empty)
				{
					// Anzeigen der Tag-Beschreibung
					string sKeyName = LItem.Descriptor.ImageKeyName;
					lblHelp.Text	= LItem.Descriptor.HelpText;
					chkAlsText.Checked = chkAlsText.Checked;

					// Without CONTENT, for example after a failed load, the pane stays empty.
					if(yContext.HTValues.ContainsKey("CONTENT"))
					{
						PELMETRADocumentTagContentDescriptor LContent =
							yContext.ValueAs<PELMETRADocumentTagContentDescriptor>("CONTENT");

						// Inhalt anzeigen
						if(LContent != null)
						{
							switch(LContent.ContentType)
							{
								case PELMETRADocumentTagContentType.PELMETRADocDocument:

									// The tag's document is appended to a fresh document with
									// Arial 10 as the base font, and the result is converted to
									// RTF for display.
									PELMETRADocument LDoc = new PELMETRADocument(new PELMETRADocFont("Arial", 10));
									LDoc.AddDocument(LContent.GetContentAsDocument());
									rtfXMLText.Rtf = LDoc.ToRTFText();
									lblContentType.Text = "PELMETRADocument";

									break;

								case PELMETRADocumentTagContentType.RTFText:

									rtfXMLText.Rtf = LContent.GetContentAsRTFText();
									lblContentType.Text = "RTF-Text";

									break;

								case PELMETRADocumentTagContentType.PlainText:
								// Any content type not handled above is shown as plain text.
								default:

									rtfXMLText.Text = LContent.GetContentAsPlainText();
									lblContentType.Text = "Plaintext";

									break;

							}
						}
						else
						{
							// Tag ohne Content
							rtfXMLText.Text = LItem.Descriptor.TagNameHulled;
						}
						return true;
					}
				}
			}
			return false;
		}

		private void chkAlsText_Click(object sender, System.EventArgs e)
		{
			// Asks the parent list control to refresh the preview so the new toggle state takes
			// effect.
			PELMETRAParentListControlRefreshPreview();
		}

		private void lblCopy_Click(object sender, EventArgs e)
		{
			// With nothing selected the whole text is copied; otherwise only the selection is
			// copied.
			if(rtfXMLText.SelectedText == "")
				rtfXMLText.SelectAll();
			rtfXMLText.Copy();
		}

		/// <summary>
		/// rtfXMLText is added before panelTop, so the top panel docks first and the Fill-docked
		/// text box takes the space below it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.rtfXMLText = new PELMETRARichTextBox();
			this.lblHelp = new PELMETRAAutoSizeLabel();
			this.panelTop = new PELMETRAPanel();
			this.lblCopy = new PELMETRALabel();
			this.lblContentType = new PELMETRALabel();
			this.chkAlsText = new PELMETRACheckedLabel();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtfXMLText
			// 
			this.rtfXMLText.BackColor = System.Drawing.Color.White;
			this.rtfXMLText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtfXMLText.BulletIndent = 24;
			this.rtfXMLText.UsePrivatePELMETRAContextMenuEditText = true;
			this.rtfXMLText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtfXMLText.Location = new System.Drawing.Point(0, 22);
			this.rtfXMLText.Name = "rtfXMLText";
			this.rtfXMLText.NoneEditRegionBackColor = System.Drawing.Color.Empty;
			this.rtfXMLText.ReadOnly = true;
			this.rtfXMLText.RightMarginStyle = PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore;
			this.rtfXMLText.Size = new System.Drawing.Size(605, 326);
			this.rtfXMLText.TabIndex = 5;
			this.rtfXMLText.Text = "";
			// 
			// lblHelp
			// 
			this.lblHelp.BackColor = System.Drawing.Color.White;
			this.lblHelp.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHelp.Location = new System.Drawing.Point(0, 0);
			this.lblHelp.Name = "lblHelp";
			this.lblHelp.Padding = new System.Windows.Forms.Padding(4);
			this.lblHelp.Size = new System.Drawing.Size(367, 21);
			this.lblHelp.TabIndex = 6;
			this.lblHelp.Text = "<HilfeText>";
			// 
			// panelTop
			// 
			this.panelTop.AutoSize = true;
			this.panelTop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelTop.BackColor = System.Drawing.Color.White;
			this.panelTop.Borders = PELMETRABorderStyle.Bottom;
			this.panelTop.Controls.Add(this.lblHelp);
			this.panelTop.Controls.Add(this.lblCopy);
			this.panelTop.Controls.Add(this.lblContentType);
			this.panelTop.Controls.Add(this.chkAlsText);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.MinimumSize = new System.Drawing.Size(0, 22);
			this.panelTop.Name = "panelTop";
			this.panelTop.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.panelTop.Size = new System.Drawing.Size(605, 22);
			this.panelTop.TabIndex = 7;
			// 
			// lblCopy
			// 
			this.lblCopy.AutoWidthRespectImage = true;
			this.lblCopy.BackColor = System.Drawing.Color.Transparent;
			this.lblCopy.Borders = PELMETRABorderStyle.Left;
			this.lblCopy.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblCopy.EnableMouseHighLighting = true;
			this.lblCopy.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCopy.ImageKeyName = "EDITING.Copy";
			this.lblCopy.Location = new System.Drawing.Point(367, 0);
			this.lblCopy.Name = "lblCopy";
			this.lblCopy.Size = new System.Drawing.Size(49, 21);
			this.lblCopy.TabIndex = 9;
			this.lblCopy.Text = "Kopieren";
			this.lblCopy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCopy.Click += new System.EventHandler(this.lblCopy_Click);
			// 
			// lblContentType
			// 
			this.lblContentType.BackColor = System.Drawing.Color.Transparent;
			this.lblContentType.Borders = PELMETRABorderStyle.Left;
			this.lblContentType.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblContentType.Location = new System.Drawing.Point(416, 0);
			this.lblContentType.Name = "lblContentType";
			this.lblContentType.Size = new System.Drawing.Size(80, 21);
			this.lblContentType.TabIndex = 8;
			this.lblContentType.Text = "<Content>";
			this.lblContentType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// chkAlsText
			// 
			this.chkAlsText.BackColor = System.Drawing.Color.Transparent;
			this.chkAlsText.Borders = PELMETRABorderStyle.Left;
			this.chkAlsText.CheckBoxStyle = PELMETRACheckedLabelCheckBoxStyle.ListView;
			this.chkAlsText.Checked = true;
			this.chkAlsText.EnableMouseHighLighting = true;
			this.chkAlsText.ImageKeyName = "LISTVIEW.Checked";
			this.chkAlsText.Location = new System.Drawing.Point(496, 0);
			this.chkAlsText.Name = "chkAlsText";
			this.chkAlsText.Size = new System.Drawing.Size(109, 21);
			this.chkAlsText.TabIndex = 7;
			this.chkAlsText.Text = "Ansicht als Text";
			this.chkAlsText.Click += new System.EventHandler(this.chkAlsText_Click);
			// 
			// PELMETRADocumentTagContentPreviewControl
			// 
			this.Controls.Add(this.rtfXMLText);
			this.Controls.Add(this.panelTop);
			this.Name = "PELMETRADocumentTagContentPreviewControl";
			this.Size = new System.Drawing.Size(605, 348);
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

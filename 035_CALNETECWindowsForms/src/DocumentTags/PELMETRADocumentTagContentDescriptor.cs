/*
 * Pairs a tag descriptor with the content a merger produced for it, sorts that content into a
 * type, and hands it out in the forms callers need. The copy constructor takes naming and display
 * fields from an existing descriptor. SetContentAndType records the content and derives both its
 * type and whether it still contains tag markers, while SetContent overwrites type and content
 * directly. GetDataObjectForDragDrop packs the content into clipboard formats according to the
 * stored type, using the typed getters.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Document;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.RTFTextBoxes;

namespace CALNETEC.Windows.Forms.DocumentTags
{
	[Serializable]
	public class PELMETRADocumentTagContentDescriptor :
		PELMETRADocumentTagDescriptor
	{
		#region Private variables
		PELMETRADocumentTagContentType _contentType;
		object _content;
		private bool _containsTags;
		#endregion
		#region Constructors
		/// <summary>
		/// Only SectionName, TagName, DisplayName, Path, HelpText and ImageKeyName are copied;
		/// Description, CategoryName, ToolTipText, ContentHint and Items keep their defaults, and
		/// IsSystem stays true.
		/// </summary>
		public PELMETRADocumentTagContentDescriptor(PELMETRADocumentTagDescriptor yBase)
			: base()
		{
			SectionName = yBase.SectionName;
			TagName = yBase.TagName;
			DisplayName = yBase.DisplayName;
			Path = yBase.Path;
			HelpText = yBase.HelpText;
			ImageKeyName = yBase.ImageKeyName;
		}
		#endregion
		/// <summary>
		/// .
		/// </summary>
		public PELMETRADocumentTagContentType ContentType
		{
			get { return _contentType; }
		}
		/// <summary>
		/// .
		/// </summary>
		public object Content
		{
			get { return _content; }
		}
		/// <summary>
		/// .
		/// </summary>
		public bool ContainsTags
		{
			get { return _containsTags; }
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yContent"></param>
		public void SetContentAndType(object yContent)
		{
			_content = yContent;
			// Checks run in order: null, document, paragraph, text run, then any other object by
			// its ToString text. For example "{\RTF1 ..." becomes RTFText because the prefix test
			// ignores case, while "Hallo «Name»" becomes PlainText.
			if (yContent == null)
				_contentType = PELMETRADocumentTagContentType.NoContent;
			else if (yContent is PELMETRADocument)
				_contentType = PELMETRADocumentTagContentType.PELMETRADocDocument;
			else if (yContent is PELMETRADocParagraph)
				_contentType = PELMETRADocumentTagContentType.PELMETRADocParagraph;
			else if (yContent is PELMETRADocTextRun)
				_contentType = PELMETRADocumentTagContentType.PELMETRADocTextRun;
			else
			{
				string content = yContent.ToString();
				if (content.StartsWith(@"{\rtf", StringComparison.InvariantCultureIgnoreCase))
					_contentType = PELMETRADocumentTagContentType.RTFText;
				else
					_contentType = PELMETRADocumentTagContentType.PlainText;
			}
			// For objects other than documents, paragraphs, text runs and strings this is false,
			// even when ToString gave them the type PlainText or RTFText.
			_containsTags = PELMETRADocumentTagDescriptor.ContainsTag(yContent);
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yContent"></param>
		public void SetContent(PELMETRADocumentTagContentType yContentType, object yContent)
		{
			// Leaves ContainsTags as the last SetContentAndType call computed it.
			_contentType = yContentType;
			_content = yContent;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		public System.Windows.Forms.DataObject GetDataObjectForDragDrop()
		{
			System.Windows.Forms.DataObject result = new System.Windows.Forms.DataObject();
			try
			{
				// Any exception while building the formats is logged, and the object filled so far
				// is returned.
				switch (ContentType)
				{
					case PELMETRADocumentTagContentType.NoContent:
						{
							string s = TagNameHulled;
							result.SetText(@"");
						}
						break;
					case PELMETRADocumentTagContentType.PlainText:
						{
							result.SetData(DataFormats.Text, GetContentAsPlainText());
						}
						break;
					case PELMETRADocumentTagContentType.RTFText:
						{
							// RTF content is offered twice: converted to plain text for
							// DataFormats.Text and unchanged for DataFormats.Rtf.
							string plain = PELMETRARichTextBoxHelper.PELMETRAConvertRTFToPlainText
									(GetContentAsRTFText());
							result.SetData(DataFormats.Text, plain);
							result.SetData(DataFormats.Rtf, GetContentAsRTFText());
						}
						break;
					case PELMETRADocumentTagContentType.PELMETRADocDocument:
						{
							string plain = "";
							string rft = "";
							// A null document yields empty strings for both formats instead of
							// failing.
							if (GetContentAsDocument() != null)
							{
								plain = GetContentAsDocument().ToPlainText();
								rft = GetContentAsDocument().ToRTFText();
							}
							result.SetData(DataFormats.Text, plain);
							result.SetData(DataFormats.Rtf, rft);
						}
						break;
					case PELMETRADocumentTagContentType.PELMETRADocParagraph:
						{

						}
						break;
					case PELMETRADocumentTagContentType.PELMETRADocTextRun:
						{

						}
						break;
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("FEHLER bei PastePELMETRADocumentTag:\r\n{0}",
					new Common.Exceptions.ExceptionInfo(ex));
			}
			return result;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		public string GetContentAsPlainText()
		{
			return _content != null ? _content.ToString() : "";
		}
		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		public string GetContentAsRTFText()
		{
			// Returns the same ToString text as GetContentAsPlainText and does no conversion.
			return _content != null ? _content.ToString() : "";
		}
		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		public PELMETRADocument GetContentAsDocument()
		{
			// Direct cast: null content returns null and any other content type throws
			// InvalidCastException, so check ContentType first; the paragraph and text-run getters
			// below behave the same.
			return (PELMETRADocument)_content;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		public PELMETRADocParagraph GetContentAsParagraph()
		{
			return (PELMETRADocParagraph)_content;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		public PELMETRADocTextRun GetContentAsTextRun()
		{
			return (PELMETRADocTextRun)_content;
		}
	}
}

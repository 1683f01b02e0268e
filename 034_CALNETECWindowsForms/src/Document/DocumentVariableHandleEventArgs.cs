/*
 * Carries the request for one document variable's content to a handler and brings back the answer.
 * A handler fills it either through one of the Set methods or through FillFromMerger, which turns
 * a merger tag's content into text, a text run, a paragraph or a document. Each Set method also
 * records ContentType, so readers use ContentType to pick the property that holds the current
 * value. Values stored earlier are not cleared, so the other properties can still hold stale
 * content. Handled is a flag for the handler to set; this class never reads it.
 */
using System;
using System.IO;
using CALNETEC.Common;
using CALNETEC.Common.Document;
namespace CALNETEC.Windows.Forms.Document
{
	/// <summary>
	/// Summary description for DocumentVariableHandleEventArgs.
	/// </summary>
	[Serializable()]
	public class DocumentVariableHandleEventArgs : System.EventArgs
	{
		private IDocumentVariableProvider _additionalVariableProvider = null;
    private PELMETRADocument _parentDocument = null;
    private bool _handled = false;
    private string _variableName = "";
    private string _plainText = "";
    private string _rtfText = "";
    private PELMETRADocument _document = null;
    private PELMETRADocParagraph _paragraph = null;
    private PELMETRADocTextRun _textRun = null;
    private DocumentVariableContentType _contentType = DocumentVariableContentType.PlainText;

    /// <summary>
    /// The parent document supplies DocumentInfo whenever FillFromMerger builds a new document from
    /// a paragraph collection.
    /// </summary>
    public DocumentVariableHandleEventArgs(PELMETRADocument yParentDocument)
    {
      this._parentDocument = yParentDocument;
    }

    public string VariableName
    {
      get { return this._variableName; }
      set { this._variableName = value; }
    }

    public IDocumentVariableProvider AdditionalVariableProvider
    {
      get { return this._additionalVariableProvider; }
      set { this._additionalVariableProvider = value; }
    }

    public string PlainText
    {
      get { return this._plainText; }
    }

    public string RTFText
    {
      get { return this._rtfText; }
    }

    public PELMETRADocument PELMETRADocDocument
    {
      get { return this._document; }
    }

    public PELMETRADocParagraph PELMETRADocParagraph
    {
      get { return this._paragraph; }
    }

    public PELMETRADocTextRun PELMETRADocTextRun
    {
      get { return this._textRun; }
    }

    public DocumentVariableContentType ContentType
    {
      get { return this._contentType; }
    }

    /// <summary>
    /// Marks plain text as the current content; fields from earlier calls keep their values.
    /// </summary>
    public void SetPlainText(string yText)
    {
      this._contentType = DocumentVariableContentType.PlainText;
      this._plainText = yText;
    }

    public void SetRTFText(string yRTFText)
    {
      this._contentType = DocumentVariableContentType.RTFText;
      this._rtfText = yRTFText;
    }

    public void SetPELMETRADocDocument(PELMETRADocument yDocument)
    {
      this._contentType = DocumentVariableContentType.PELMETRADocDocument;
      this._document = yDocument;
    }

    public void SetPELMETRADocParagraph(PELMETRADocParagraph yParagraph)
    {
      this._contentType = DocumentVariableContentType.PELMETRADocParagraph;
      this._paragraph = yParagraph;
    }

    public void SetPELMETRADocTextRun(PELMETRADocTextRun yTextRun)
    {
      this._contentType = DocumentVariableContentType.PELMETRADocTextRun;
      this._textRun = yTextRun;
    }

    public bool Handled
    {
      get { return this._handled; }
      set { this._handled = value; }
    }

    /// <summary>
    /// Returns false when StringHelpers.IsNullOrEmptyTrimmed rejects VariableName or the merger has
    /// no content for it; otherwise it stores the content and returns true.
    /// </summary>
    public bool FillFromMerger(PELMETRADocMerger yMerger)
    {
      bool returnValue = false;
      if (!StringHelpers.IsNullOrEmptyTrimmed(this.VariableName))
      {
        object content = yMerger.GetTagContent(this.VariableName);
        if (content != null)
        {
          if (content is PELMETRADocTextRun)
          {
            this.SetPELMETRADocTextRun(content as PELMETRADocTextRun);
          }
          else if (content is PELMETRADocTextRunCollection)
          {
            // A loose collection of runs is wrapped in a new paragraph, and each run is
            // deep-cloned so the result does not share objects with the merger's content.
            PELMETRADocParagraph para = new PELMETRADocParagraph();
            foreach (PELMETRADocTextRun textRun in (PELMETRADocTextRunCollection)content)
            {
              para.TextRuns.Add(DeepCloner.CloneWithSerialize<PELMETRADocTextRun>(textRun));
            }
            this.SetPELMETRADocParagraph(para);
          }
          else if (content is PELMETRADocParagraph)
          {
            this.SetPELMETRADocParagraph(content as PELMETRADocParagraph);
          }
          else if (content is PELMETRADocParagraphCollection)
          {
            // Assumes a non-null ParentDocument; the new document takes its DocumentInfo, and each
            // paragraph is deep-cloned.
            PELMETRADocument document = new PELMETRADocument(this.ParentDocument.DocumentInfo);
            foreach (PELMETRADocParagraph para in (PELMETRADocParagraphCollection)content)
            {
              document.Paragraphs.Add(DeepCloner.CloneWithSerialize<PELMETRADocParagraph>(para));
            }
            this.SetPELMETRADocDocument(document);
          }
          else if (content is PELMETRADocument)
          {
            this.SetPELMETRADocDocument(content as PELMETRADocument);
          }
          else if (content is string[])
          {
            using (StringWriter sw = new StringWriter())
            {
              foreach (string line in (string[])content)
              {
                // Each line, the last one included, ends with a line break; for example {"a","b"}
                // becomes "a" + NewLine + "b" + NewLine.
                sw.WriteLine(line);
              }
              sw.Flush();
              this.SetPlainText(sw.ToString());
            }
          }
          else
          {
            // Any other type is stored as plain text through its ToString result.
            this.SetPlainText(content.ToString());
          }
          returnValue = true;
        }
      }
      return returnValue;
    }

    public PELMETRADocument ParentDocument
    {
      get { return this._parentDocument; }
    }
	}
}

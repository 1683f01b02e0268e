using System;
using System.Collections.Generic;
using System.Drawing;
#if DOTNETCORE
using System.Reflection.Emit;
#endif
using CALNETEC.Common;
using CALNETEC.Common.Document;

namespace CALNETEC.Windows.Forms.TextBuilder
{
	#region PELMETRADocTextFormat

	[Serializable]
	public class PELMETRADocTextFormat
	{
		PELMETRADocFont _docFont = new PELMETRADocFont("Tahoma", 8);
		public PELMETRADocTextFormat()
		{
		}
        public void ImportFrom(PELMETRADocTextFormat other)
        {
            this.DocFont.Import(other.DocFont);
        }
        public PELMETRADocFont DocFont
        {
            get { return _docFont; }
            set { _docFont = value; }
        }

		static public PELMETRADocTextFormat Parse(string yFormatString, PELMETRADocTextFormat yTemplate = null)
		{
			var theRetval = new PELMETRADocTextFormat();
			theRetval.ParseFrom(yFormatString, yTemplate);
			return theRetval;
		}

        public void ParseFrom(string yFormatString, PELMETRADocTextFormat yTemplate = null)
        {
            if (yTemplate != null)
                this.ImportFrom(yTemplate);
            this.DocFont.NativeFontStyle = FontStyle.Regular;
            if (yFormatString.PELMETRAContainsCI("B"))
                this.DocFont.NativeFontStyle |= FontStyle.Bold;
            
			if (yFormatString.PELMETRAContainsCI("U"))
                this.DocFont.NativeFontStyle |= FontStyle.Underline;

			if (yFormatString.PELMETRAContainsCI("S"))
				this.DocFont.NativeFontStyle |= FontStyle.Strikeout;
        }

    }
    #endregion

    #region PELMETRADocParagraphFormat

    [Serializable]
	public class PELMETRADocParagraphFormat
	{
		private PELMETRADocTextFormat _textFormat = new PELMETRADocTextFormat();
		private PELMETRADocHorizontalAlignment _alignment;
		private int _leftIndentMM;
		private int _rightIndentMM;
        private List<PELMETRADocParagraphTabulator> _tabStops = new List<PELMETRADocParagraphTabulator>();

		static public PELMETRADocParagraphFormat Parse(string yFormatString, PELMETRADocParagraphFormat yTemplate = null)
		{
			var theRetval = new PELMETRADocParagraphFormat();
			theRetval.ParseFrom(yFormatString, yTemplate);
			return theRetval;
		}
		
        public void ParseFrom(string yFormatString, PELMETRADocParagraphFormat yTemplate = null)
        {
            if (yTemplate != null)
			{
				this.ImportFrom(yTemplate);
				this.TextFormat.ParseFrom(yFormatString);
			}
            if (yFormatString.PELMETRAContainsCI("R"))
                this.Alignment = PELMETRADocHorizontalAlignment.Right;
			else if (yFormatString.PELMETRAContainsCI("C"))
				this.Alignment = PELMETRADocHorizontalAlignment.Center;
			else if (yFormatString.PELMETRAContainsCI("J"))
				this.Alignment = PELMETRADocHorizontalAlignment.Justify;
            else
                this.Alignment = PELMETRADocHorizontalAlignment.Left;
		}
        public PELMETRADocParagraphFormat()
        {

        }
        public void AddTabStop(PELMETRADocParagraphTabulator yTab)
        {
            _tabStops.Add(yTab);
        }
        public void AddTabStop(float yPositionMM, PELMETRADocParagraphTabulatorType yTabType = PELMETRADocParagraphTabulatorType.Left)
        {
            var theParagraphTabulator = new PELMETRADocParagraphTabulator(yPositionMM, yTabType);
            this.TabStops.Add(theParagraphTabulator);
        }
        public void AddTabStop(int yPositionPix, PELMETRADocParagraphTabulatorType yTabType = PELMETRADocParagraphTabulatorType.Left)
        {
            var theParagraphTabulator = new PELMETRADocParagraphTabulator(((float)yPositionPix) / 96 * 25.4f, yTabType);
            this.TabStops.Add(theParagraphTabulator);
        }
        public void ImportFrom(PELMETRADocParagraphFormat other)
        {
            this.TextFormat.ImportFrom(other.TextFormat);
            this.Alignment = other.Alignment;
            this.LeftIndentMM = other.LeftIndentMM;
            this.RightIndentMM = other.RightIndentMM;
            TabStops.SetRange(other.CloneTabStops());
        }
        public PELMETRADocParagraphFormat(PELMETRADocument yPELMETRADocument) : this()
        {
            TextFormat.DocFont = yPELMETRADocument.DocumentInfo.DefaultFont;
        }
        public PELMETRADocTextFormat TextFormat
        {
            get { return _textFormat; }
            set { _textFormat = value; }
        }
        public PELMETRADocHorizontalAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }
        public int LeftIndentMM
        {
            get { return _leftIndentMM; }
            set { _leftIndentMM = value; }
        }
        public int RightIndentMM
        {
            get { return _rightIndentMM; }
            set { _rightIndentMM = value; }
        }

        public List<PELMETRADocParagraphTabulator> TabStops { get { return _tabStops; } }

        public PELMETRADocParagraphTabulator[] CloneTabStops()
        {
            var theRetval = new List<PELMETRADocParagraphTabulator>();
            foreach (var item in this.TabStops)
            {
                theRetval.Add(new PELMETRADocParagraphTabulator(item.PositionMM, item.Type));
            }
            return theRetval.ToArray();
        }
    }

    #endregion

    #region PELMETRADocumentBuilderExtensions

    public static class PELMETRADocumentBuilderExtensions
    {
        #region TabStops

        public static PELMETRADocParagraphTabulator NewTabStop(int yPositionPix, PELMETRADocParagraphTabulatorType yTabType = PELMETRADocParagraphTabulatorType.Left)
        {
            var theRetval = new PELMETRADocParagraphTabulator(((float)yPositionPix) / 96f * 25.4f, yTabType);
            return theRetval;
        }

        public static PELMETRADocParagraphTabulator NewTabStop(float yPositionMM, PELMETRADocParagraphTabulatorType yTabType = PELMETRADocParagraphTabulatorType.Left)
        {
            var theRetval = new PELMETRADocParagraphTabulator(yPositionMM, yTabType);
            return theRetval;
        }

        public static void AddTabStop(this PELMETRADocParagraph p, float yPositionMM, PELMETRADocParagraphTabulatorType yTabType = PELMETRADocParagraphTabulatorType.Left)
        {
            var theParagraphTabulator = NewTabStop(yPositionMM, yTabType);
            p.Tabulators.Add(theParagraphTabulator);
        }
        public static void AddTabStop(this PELMETRADocParagraph p, int yPositionPix, PELMETRADocParagraphTabulatorType yTabType = PELMETRADocParagraphTabulatorType.Left)
        {
            var theParagraphTabulator = NewTabStop(yPositionPix, yTabType);
            p.Tabulators.Add(theParagraphTabulator);
        }
        public static void AddTabStop(this PELMETRADocParagraph p, params PELMETRADocParagraphTabulator[] tabs)
        {
            foreach(var tab in tabs)
                p.Tabulators.Add(tab);
        }
        public static void AddTabStops(this IEnumerable<PELMETRADocParagraph> ps, params PELMETRADocParagraphTabulator[] tabs)
        {
            foreach (var p in ps)
            {
                foreach (var tab in tabs)
                    p.Tabulators.Add(tab);
            }
                
        }
        public static void AddTabStops(this PELMETRADocParagraphCollection ps, params PELMETRADocParagraphTabulator[] tabs)
        {
            foreach (PELMETRADocParagraph p in ps)
            {
                foreach (var tab in tabs)
                    p.Tabulators.Add(tab);
            }
        }
        public static void AddTabStops(this PELMETRADocument doc, params PELMETRADocParagraphTabulator[] tabs)
        {
            foreach (PELMETRADocParagraph p in doc.Paragraphs)
            {
                foreach (var tab in tabs)
                    p.Tabulators.Add(tab);
            }
        }
        public static void AddTabStop(this IEnumerable<PELMETRADocParagraph> ps, int yPositionPix, PELMETRADocParagraphTabulatorType yTabType = PELMETRADocParagraphTabulatorType.Left)
        {
            var theParagraphTabulator = new PELMETRADocParagraphTabulator((float)(1f * yPositionPix) / 96f * 25.4f, yTabType);
            foreach (var p in ps)
                p.Tabulators.Add(theParagraphTabulator);
        }
        #endregion

    }

    #endregion


    #region PELMETRADocumentBuilder

    /// <summary>
    /// Provides a PELMETRADocument.
    /// </summary>
    [Serializable]
	public class PELMETRADocumentBuilder
	{
		public const string DEFAULT_FONT = "Tahoma";
		protected PELMETRADocument _document = new PELMETRADocument(new PELMETRADocFont("Tahoma", 10));
		protected PELMETRADocMerger _docMerger;
		protected PELMETRADocParagraphFormat _paragraphFormat;

		public PELMETRADocument PELMETRADocument
        {
            get
            {
                if(_document == null)
                    _document = new PELMETRADocument(new PELMETRADocFont(DEFAULT_FONT, 10)); 
                return _document;
            }
        }
		public PELMETRADocParagraphFormat CurrentParagraphFormat
		{
			get
			{
				if(_paragraphFormat == null)
					_paragraphFormat = new PELMETRADocParagraphFormat(this.PELMETRADocument);
				return _paragraphFormat;
			}
		}

		public PELMETRADocumentBuilder()
		{
		}
		/// <summary>
		/// Erstellt einen PELMETRADocumentBuilder mit einem Vorhandenen PELMETRADocument.
		/// </summary>
		public PELMETRADocumentBuilder(PELMETRADocument yPELMETRADocument)
		{
			this.PELMETRASetDocument(yPELMETRADocument);
		}
        public void PELMETRASetDocument(PELMETRADocument yPELMETRADocument)
        {
            _document = yPELMETRADocument;
        }

        #region TextRuns
        /// <summary>
        /// Concats addition texts into the builder.
        /// </summary>
        public void Add(string yText, string yFormatString)
		{
			var theTextRun = this.ToTextRun(yText, yFormatString);
			_document.AddTextRunAtEndOfText(theTextRun);
		}
		/// <summary>
		/// Concats addition texts into the builder.
		/// </summary>
		public void Add(string yText, PELMETRADocTextFormat yFormat = null)
		{
			PELMETRADocTextFormat theFormat = CurrentParagraphFormat.TextFormat;
			if (yFormat != null)
				theFormat = yFormat;

			var theTextRun = this.ToTextRun(yText, theFormat);
			_document.AddTextRunAtEndOfText(theTextRun);
		}
        public PELMETRADocTextRun ToTextRun(string yText, PELMETRADocTextFormat format)
        {
			return new PELMETRADocTextRun(format.DocFont, yText);
        }

		public PELMETRADocTextRun ToTextRun(string yText, string yFormatString)
        {
            var theFormat = PELMETRADocTextFormat.Parse(yFormatString, CurrentParagraphFormat.TextFormat);
            return this.ToTextRun(yText, theFormat);
        }
		#endregion
		#region PARAGRAPHS
		/// <summary>
		/// Adds addition lines into the builder.
		/// </summary>
		/// <param name="yText">Text source to add.</param>
		public void AddLine(string yText, string yFormatString)
		{
            _document.AddParagraph(this.ToParagraph(yText, yFormatString));
        }
		/// <summary>
		/// Adds addition lines into the builder.
		/// </summary>
		/// <param name="yText">Text source to add.</param>
		public void AddLine(string yText, PELMETRADocParagraphFormat yFormat = null)
		{
			var theParagraph = new PELMETRADocParagraph();
			PELMETRADocParagraphFormat theFormat = CurrentParagraphFormat;
			if (yFormat != null)
				theFormat = yFormat;
			_document.AddParagraph(this.ToParagraph(yText, theFormat));
		}

		public PELMETRADocParagraph ToParagraph(string yText, PELMETRADocParagraphFormat yFormat)
		{
			var theRetval = new PELMETRADocParagraph();
			theRetval.HAlign = yFormat.Alignment;
			theRetval.LeftIndentMM = yFormat.LeftIndentMM;

			foreach(var theTab in yFormat.TabStops)
			{
				theRetval.Tabulators.Add(theTab);
			}
            PELMETRADocTextRun theTextRun;
			switch(yFormat.Alignment)
			{
				case PELMETRADocHorizontalAlignment.Left:
				case PELMETRADocHorizontalAlignment.Right:
				case PELMETRADocHorizontalAlignment.Center:
				case PELMETRADocHorizontalAlignment.Justify:
				default:
					theTextRun = this.ToTextRun(yText, yFormat.TextFormat);
					theRetval.TextRuns.Add(theTextRun);
					break;
			}
			return theRetval;
		}

		public PELMETRADocParagraph ToParagraph(string yText, string yFormatString)
        {
            var theFormat = PELMETRADocParagraphFormat.Parse(yFormatString, CurrentParagraphFormat);
            return this.ToParagraph(yText, theFormat);
        }

        #endregion

        public override string ToString()
        {
            return this.PELMETRADocument.ToPlainText();
        }
        public string ToPlainText()
        {
            return this.PELMETRADocument.ToPlainText();
        }
        public string ToRTFText()
        {
			return this.PELMETRADocument.ToRTFText();
        }
    }
    #endregion
}

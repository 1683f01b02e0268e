/*
 * Holds the settings for converting a document and saves them to and loads them from XML nodes
 * through IXmlNodeSaveable. The conversion arguments own an array of page settings. Each page
 * setting owns header and footer settings, which in turn own two labelling settings, each with a
 * left, a middle and a right PELMETRADocument area. Every ReadFromXmlNode builds fresh nested
 * objects before filling them, so references taken from the getters before a read go stale. The
 * internal CheckAlignments chain, from header and footer down to each area, forces each
 * paragraph's alignment to match the side of its area.
 */
using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;

namespace CALNETEC.Common.Document
{
	/// <summary>
	/// Only Name, Author, Creator, ConvertType and the page settings go through the XML methods.
	/// Silent, the export file name, the invoke context, the dialog handle, the mergers and the
	/// documents exist only at runtime.
	/// </summary>
	[Serializable]
	public class PELMETRADocumentConvertArgs : IXmlNodeSaveable
	{
		#region · private Datafields ·

		private string _name = "";
		private string _author = "";
		private string _creator = "";
		private PELMETRADocMerger _metaMerger;
		private PELMETRADocMerger _preExportMerger;

		/// <summary>
		/// Starts as an empty array, so WriteToXmlNode writes no PageSettings children until
		/// FirstPageSettings or the PageSettings setter adds one.
		/// </summary>
		private PELMETRADocumentConvertPageSettings[] _pageSettings = new PELMETRADocumentConvertPageSettings[0];
		private PELMETRAConvertedDocument _convertedDocument;

		private string _exportFileName = "";
		private bool _silent;
		private bool _askForExportFileName;
		private XMLBoolean _showDocumentAfterConvert;
		private Control _invokeContext;
		private PELMETRADocument _preExportMergedDocument;
		private PELMETRADocumentConvertType _convertType;
		/// <summary>
		/// IntPtr.Zero means "not set yet". The InvokeContext setter fills this only while it is
		/// still zero.
		/// </summary>
		private IntPtr _dialogParentHandle = IntPtr.Zero;

		#endregion

		public PELMETRADocumentConvertArgs()
		{
		}

		#region ¶ public Properties ¶

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Author
		{
			get { return _author; }
			set { _author = value; }
		}

		public string Creator
		{
			get { return _creator; }
			set { _creator = value; }
		}

		public bool Silent
		{
			get { return _silent; }
			set { _silent = value; }
		}

		public bool AskForExportFileName
		{
			get { return _askForExportFileName; }
			set { _askForExportFileName = value; }
		}

		public XMLBoolean ShowDocumentAfterConvert
		{
			get { return _showDocumentAfterConvert; }
			set { _showDocumentAfterConvert = value; }
		}

		public string ExportFileName
		{
			get { return _exportFileName; }
			set { _exportFileName = value; }
		}

		public Control InvokeContext
		{
			get { return _invokeContext; }
			set 
			{
				_invokeContext = value;
				// Only the first control assigned supplies the handle, and a DialogParentHandle
				// set explicitly beforehand is kept. While the handle is zero, value must not be
				// null, because its Handle is read. Reading Control.Handle also forces the
				// control's window handle to be created.
				if(_dialogParentHandle == IntPtr.Zero)
				{
					_dialogParentHandle = _invokeContext.Handle;
				}
			}
		}

		public IntPtr DialogParentHandle
		{
			get { return _dialogParentHandle; }
			set { _dialogParentHandle = value; }
		}

		/// <summary>
		/// Created lazily. Assigning null makes the next read create a fresh default merger, which
		/// uses « and » as tag delimiters, knows no tag names and returns null for every tag.
		/// </summary>
		public PELMETRADocMerger MetaMerger
		{
			get 
			{
				if(_metaMerger == null)
				{
					_metaMerger = new PELMETRADocumentConverterMerger();
				}
				return _metaMerger;
			}
			set { _metaMerger = value; }
		}

		public PELMETRADocMerger PreExportMerger
		{
			get { return _preExportMerger; }
			set { _preExportMerger = value; }
		}

		public PELMETRADocument PreExportMergedDocument
		{
			get { return _preExportMergedDocument; }
			set { _preExportMergedDocument = value; }
		}

		/// <summary>
		/// Reading this can change PageSettings. An empty array is replaced by a one-element array
		/// holding a default setting of 210 × 297 mm (A4) with 20 mm margins, and that element is
		/// returned. A non-empty array is left as it is, and its element 0 is returned.
		/// </summary>
		public PELMETRADocumentConvertPageSettings FirstPageSettings
		{
			get 
			{
				if(_pageSettings.Length == 0)
				{
					_pageSettings = new PELMETRADocumentConvertPageSettings[]
						{
							new PELMETRADocumentConvertPageSettings(),
						};
				}
				return _pageSettings[0];
			}
		}

		/// <summary>
		/// The array must not be null, because FirstPageSettings reads its Length and
		/// WriteToXmlNode iterates it.
		/// </summary>
		public PELMETRADocumentConvertPageSettings[] PageSettings
		{
			get { return _pageSettings; }
			set { _pageSettings = value; }
		}

		public PELMETRAConvertedDocument ConvertedDocument
		{
			get { return _convertedDocument; }
			set	{ _convertedDocument = value; }
		}

		public PELMETRADocumentConvertType ConvertType
		{
			get { return _convertType; }
			set { _convertType = value; }
		}

		#endregion

		#region ¶ public Methods ¶

		/// <summary>
		/// Missing attributes fall back to an empty string and to PDF. Page settings are rebuilt
		/// from the direct children named PageSettings, in document order. Other children are
		/// ignored, and the runtime-only fields are not touched.
		/// </summary>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			_name = XmlHelper.GetAttributeValue("Name", "", yNode);
			_author = XmlHelper.GetAttributeValue("Author", "", yNode);
			_creator = XmlHelper.GetAttributeValue("Creator", "", yNode);

			// The cast to Enum selects the Enum overload of GetAttributeValue, and its result is
			// cast back to the enum type.
			_convertType = (PELMETRADocumentConvertType)XmlHelper.GetAttributeValue("ConvertType", (Enum)PELMETRADocumentConvertType.PDF, yNode);

			ArrayList pageSettings = new ArrayList();
			foreach(XmlNode child in yNode)
			{
				// LocalName ignores any namespace prefix on the child element.
				if(child.LocalName == "PageSettings")
				{
					PELMETRADocumentConvertPageSettings pageSetting = new PELMETRADocumentConvertPageSettings();
					pageSetting.ReadFromXmlNode(child);
					pageSettings.Add(pageSetting);
				}
			}
			// All collected items are of this type, so the as-cast succeeds. No matching children
			// yields an empty array, not null.
			_pageSettings = pageSettings.ToArray(typeof(PELMETRADocumentConvertPageSettings)) as PELMETRADocumentConvertPageSettings[];
		}

		/// <summary>
		/// Writes the four attributes, then one PageSettings child per array element in order, so a
		/// later read restores the same sequence.
		/// </summary>
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
			XmlHelper.SetAttributeValue("Author", _author, yNode, yDocument);
			XmlHelper.SetAttributeValue("Creator", _creator, yNode, yDocument);
			XmlHelper.SetAttributeValue("ConvertType", _convertType, yNode, yDocument);

			foreach(PELMETRADocumentConvertPageSettings pageSetting in _pageSettings)
			{
				XmlNode child = XmlHelper.CreateSubNode("PageSettings", yNode, yDocument);
				pageSetting.WriteToXmlNode(child, yDocument);
			}
		}

		/// <summary>
		/// Default merger used by MetaMerger when none has been assigned.
		/// </summary>
		private class PELMETRADocumentConverterMerger : PELMETRADocMerger
		{
			public PELMETRADocumentConverterMerger()
			{
			}

			public override string TagNamePostFix
			{
				get { return "»"; }
			}

			public override string TagNamePrefix
			{
				get { return "«"; }
			}

			/// <summary>
			/// An empty list means this merger offers no tag names.
			/// </summary>
			protected override string[] InternGetAllPossibleTagNames()
			{
				return new string[0];
			}

			/// <summary>
			/// Every tag name, known or not, gets null content.
			/// </summary>
			protected override object InternGetTagContent(string yTagName)
			{
				return null;
			}
		}

		#endregion
	}

	/// <summary>
	/// Page geometry in millimetres. The field defaults here and the fallbacks in ReadFromXmlNode
	/// are the same values, so a node missing an attribute restores that default.
	/// </summary>
	[Serializable]
	public class PELMETRADocumentConvertPageSettings : IXmlNodeSaveable
	{
		private float _pageWidthMM = 210;
		private float _pageHeightMM = 297;

		private float _leftMM = 20;
		private float _topMM = 20;
		private float _rightMM = 20;
		private float _bottomMM = 20;

		private float _headerLineMM = 10;
		private float _footerLineMM = 10;

		/// <summary>
		/// Exposed read-only, but ReadFromXmlNode swaps in a new instance, so callers must fetch it
		/// again after a read.
		/// </summary>
		private PELMETRADocumentKopfFussZeileSettings _kopfFussZeileSettings = new PELMETRADocumentKopfFussZeileSettings();

		public PELMETRADocumentConvertPageSettings()
		{
		}

		#region ¶ public Properties ¶

		public float LeftMM
		{
			get { return _leftMM; }
			set { _leftMM = value; }
		}

		public float TopMM
		{
			get { return _topMM; }
			set	{ _topMM = value; }
		}

		public float RightMM
		{
			get { return _rightMM; }
			set { _rightMM = value; }
		}

		public float BottomMM
		{
			get { return _bottomMM; }
			set { _bottomMM = value; }
		}

		public float HeaderLineMM
		{
			get { return _headerLineMM; }
			set { _headerLineMM = value; }
		}

		public float FooterLineMM
		{
			get { return _footerLineMM; }
			set { _footerLineMM = value; }
		}

		public float PageWidthMM
		{
			get { return _pageWidthMM; }
			set { _pageWidthMM = value; }
		}

		public float PageHeightMM
		{
			get { return _pageHeightMM; }
			set { _pageHeightMM = value; }
		}

		public PELMETRADocumentKopfFussZeileSettings KopfFussZeileSettings
		{
			get { return _kopfFussZeileSettings; }
		}


		#endregion

		#region ¶ public Methods ¶

		public void ReadFromXmlNode(XmlNode yNode)
		{
			_pageWidthMM = XmlHelper.GetAttributeValue("PageWidthMM", 210f, yNode);
			_pageHeightMM = XmlHelper.GetAttributeValue("PageHeightMM", 297f, yNode);

			_leftMM = XmlHelper.GetAttributeValue("LeftMM", 20f, yNode);
			_rightMM = XmlHelper.GetAttributeValue("RightMM", 20f, yNode);
			_topMM = XmlHelper.GetAttributeValue("TopMM", 20f, yNode);
			_bottomMM = XmlHelper.GetAttributeValue("BottomMM", 20f, yNode);

			_headerLineMM = XmlHelper.GetAttributeValue("HeaderLineMM", 10f, yNode);
			_footerLineMM = XmlHelper.GetAttributeValue("FooterLineMM", 10f, yNode);

			// A new instance starts from the constructor's default header and footer paragraphs
			// before FillFromSubNode applies the KopfFussZeileSettings child node.
			_kopfFussZeileSettings = new PELMETRADocumentKopfFussZeileSettings();
			XmlHelper.FillFromSubNode(_kopfFussZeileSettings, "KopfFussZeileSettings", yNode);
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("PageWidthMM", _pageWidthMM, yNode, yDocument);
			XmlHelper.SetAttributeValue("PageHeightMM", _pageHeightMM, yNode, yDocument);

			XmlHelper.SetAttributeValue("LeftMM", _leftMM, yNode, yDocument);
			XmlHelper.SetAttributeValue("TopMM", _topMM, yNode, yDocument);
			XmlHelper.SetAttributeValue("RightMM", _rightMM, yNode, yDocument);
			XmlHelper.SetAttributeValue("BottomMM", _bottomMM, yNode, yDocument);

			// The attribute order differs from the read order. Lookup is by name, so this has no
			// effect on round-tripping.
			XmlHelper.SetAttributeValue("FooterLineMM", _footerLineMM, yNode, yDocument);
			XmlHelper.SetAttributeValue("HeaderLineMM", _headerLineMM, yNode, yDocument);

			XmlHelper.WriteToSubNode(_kopfFussZeileSettings, "KopfFussZeileSettings", yNode, yDocument);
		}
		#endregion

	}

	/// <summary>
	/// Three text areas of a header or footer line, each created with an Arial 10 default font.
	/// </summary>
	[Serializable]
	public class PELMETRADocumentBeschriftungSettings : IXmlNodeSaveable
	{
		private PELMETRADocument _leftArea = new PELMETRADocument();
		private PELMETRADocument _middleArea = new PELMETRADocument();
		private PELMETRADocument _rightArea = new PELMETRADocument();

		public PELMETRADocumentBeschriftungSettings()
		{
			_leftArea.DocumentInfo.DefaultFont = new PELMETRADocFont("Arial", 10);
			_middleArea.DocumentInfo.DefaultFont = new PELMETRADocFont("Arial", 10);
			_rightArea.DocumentInfo.DefaultFont = new PELMETRADocFont("Arial", 10);
		}

		#region ¶ public Properties ¶

		public PELMETRADocument LeftArea
		{
			get { return _leftArea; }
			set { _leftArea = value; }
		}

		public PELMETRADocument MiddleArea
		{
			get { return _middleArea; }
			set { _middleArea = value; }
		}

		public PELMETRADocument RightArea
		{
			get { return _rightArea; }
			set { _rightArea = value; }
		}


		#endregion

		#region ¶ internal Methods ¶

		/// <summary>
		/// Left area paragraphs become Left, right area paragraphs Right, and middle area
		/// paragraphs Center.
		/// </summary>
		internal void CheckAlignments()
		{
			CheckAlignment(_leftArea, PELMETRADocHorizontalAlignment.Left);
			CheckAlignment(_rightArea, PELMETRADocHorizontalAlignment.Right);
			CheckAlignment(_middleArea, PELMETRADocHorizontalAlignment.Center);
		}

		private void CheckAlignment(PELMETRADocument yDocument, PELMETRADocHorizontalAlignment yHAlign)
		{
			// A document without any text is skipped entirely, so its paragraphs keep whatever
			// alignment they have.
			if(yDocument.ContainsAnyText())
			{
				foreach(PELMETRADocParagraph p in yDocument.Paragraphs)
				{
					if(p.HAlign != yHAlign)
					{
						p.HAlign = yHAlign;
					}
				}
			}
		}

		#endregion

		#region ¶ public Methods ¶

		public void ReadFromXmlNode(XmlNode yNode)
		{
			// These replacements do not get the Arial 10 default font that the constructor sets,
			// so their font comes only from the XML that FillFromSubNode applies.
			_leftArea = new PELMETRADocument();
			_middleArea = new PELMETRADocument();
			_rightArea = new PELMETRADocument();

			XmlHelper.FillFromSubNode(_leftArea, "LeftArea", yNode);
			XmlHelper.FillFromSubNode(_rightArea, "RightArea", yNode);
			XmlHelper.FillFromSubNode(_middleArea, "MiddleArea", yNode);
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.WriteToSubNode(_leftArea, "LeftArea", yNode, yDocument);
			XmlHelper.WriteToSubNode(_rightArea, "RightArea", yNode, yDocument);
			XmlHelper.WriteToSubNode(_middleArea, "MiddleArea", yNode, yDocument);
		}

		#endregion
	}

	/// <summary>
	/// Header (KopfZeile) and footer (FussZeile) labelling. The constructor fills in the default
	/// content that a new page setting starts with.
	/// </summary>
	[Serializable]
	public class PELMETRADocumentKopfFussZeileSettings : IXmlNodeSaveable
	{
		private PELMETRADocumentBeschriftungSettings _kopfZeile = new PELMETRADocumentBeschriftungSettings();
		private PELMETRADocumentBeschriftungSettings _fussZeile = new PELMETRADocumentBeschriftungSettings();

		public PELMETRADocumentKopfFussZeileSettings()
		{
			// Default header: one centred paragraph in the middle area holding a single tag run,
			// "Titel".
			PELMETRADocParagraph para = new PELMETRADocParagraph();
			para.HAlign = PELMETRADocHorizontalAlignment.Center;
			PELMETRADocTextRun run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = true;
			run.Text = "Titel";
			para.TextRuns.Add(run);
			_kopfZeile.MiddleArea.AddParagraph(para);

			//
			// Fußzeile
			//

			para = new PELMETRADocParagraph();
			// Default footer right area, right-aligned with these runs in order: literal "Seite",
			// space, tag "Seite", space, literal "von", space, tag "Seiten". IsTag marks which
			// runs are tags and which are literal text.
			para.HAlign = PELMETRADocHorizontalAlignment.Right;
			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = false;
			run.Text = "Seite";
			para.TextRuns.Add(run);

			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = false;
			run.Text = " ";
			para.TextRuns.Add(run);

			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = true;
			run.Text = "Seite";
			para.TextRuns.Add(run);

			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = false;
			run.Text = " ";
			para.TextRuns.Add(run);

			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = false;
			run.Text = "von";
			para.TextRuns.Add(run);

			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = false;
			run.Text = " ";
			para.TextRuns.Add(run);

			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = true;
			run.Text = "Seiten";
			para.TextRuns.Add(run);

			_fussZeile.RightArea.AddParagraph(para);

			para = new PELMETRADocParagraph();
			// Default footer left area: tag "Datum", a literal space, then tag "Uhrzeit".
			para.HAlign = PELMETRADocHorizontalAlignment.Left;
			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = true;
			run.Text = "Datum";
			para.TextRuns.Add(run);

			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = false;
			run.Text = " ";
			para.TextRuns.Add(run);

			run = new PELMETRADocTextRun();
			run.Font = new PELMETRADocFont("Arial", 10);
			run.IsTag = true;
			run.Text = "Uhrzeit";
			para.TextRuns.Add(run);

			_fussZeile.LeftArea.AddParagraph(para);
		}

		#region ¶ public Properties ¶

		public PELMETRADocumentBeschriftungSettings KopfZeile
		{
			get { return _kopfZeile; }
		}

		public PELMETRADocumentBeschriftungSettings FussZeile
		{
			get { return _fussZeile; }
		}

		#endregion

		#region ¶ internal Methods ¶

		/// <summary>
		/// Applies the per-area alignment rule to both header and footer. Empty areas are left
		/// alone.
		/// </summary>
		internal void CheckAlignments()
		{
			_kopfZeile.CheckAlignments();
			_fussZeile.CheckAlignments();
		}

		#endregion

		#region ¶ public Methods ¶

		/// <summary>
		/// The replacement objects carry none of the constructor's default paragraphs, so after a
		/// read the header and footer hold only what the KopfZeile and FussZeile child nodes
		/// supply.
		/// </summary>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			_kopfZeile = new PELMETRADocumentBeschriftungSettings();
			_fussZeile = new PELMETRADocumentBeschriftungSettings();

			XmlHelper.FillFromSubNode(_kopfZeile, "KopfZeile", yNode);
			XmlHelper.FillFromSubNode(_fussZeile, "FussZeile", yNode);
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.WriteToSubNode(_kopfZeile, "KopfZeile", yNode, yDocument);
			XmlHelper.WriteToSubNode(_fussZeile, "FussZeile", yNode, yDocument);
		}

		#endregion
	}
}

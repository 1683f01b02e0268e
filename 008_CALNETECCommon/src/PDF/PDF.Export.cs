/*
 * Builds a PDF file from an object model of a catalog, a page tree, pages holding text and
 * rectangle objects, per-page content streams and an info dictionary. Each PDFObject writes
 * header, body and footer strings through a PDFWriteContext. The context gives each object GUID a
 * sequential object number the first time it is asked for, so an object can reference another that
 * has not been written yet. A page writes its own dictionary first and then renders its page
 * objects into a separate content stream object. Positions are held internally in 72nds of an
 * inch, with millimetre conversion done by PDFHelpers; page Y values count down from the top and
 * are flipped to PDF's bottom-up coordinates when text is emitted.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Web;
using CALNETEC.Common.Document;

namespace CALNETEC.Common.PDF
{
	/// <summary>
	/// Eine allgemeine Klasse für Rechteck-Parameter. Sie wird u.a. bei PDFPageObjects verwendet.
	/// </summary>
	[Serializable]
	public class PDFRectangle
	{
		// Intern werden die Werte immer in 72en pro Zoll festgehalten.
		// Über Property-Interfaces für mm können diese auch abgeholt bzw. gesetzt werden
		// und werden auf die 72en Zoll umgerechnet.

		private float _x=0f;
		private float _y=0f;
		private float _width=0f;
		private float _height=0f;

		public PDFRectangle()
		{
		}

		/// <summary>
		/// The accessors are virtual, and the mm properties go through X72, Y72, Width72 and
		/// Height72 rather than the fields. A subclass that overrides the 72 properties, as PDFText
		/// does, therefore also controls what the mm path reads and writes.
		/// </summary>
		public virtual float X72 {get{return _x;} set{_x=(float)value;}}
		public virtual float Y72 {get{return _y;} set{_y=(float)value;}}
		public virtual float X_MM {get{return PDFHelpers.ConvertToMM(this.X72);} set{this.X72=PDFHelpers.ConvertTo72Zoll(value);}}
		public virtual float Y_MM {get{return PDFHelpers.ConvertToMM(this.Y72);} set{this.Y72=PDFHelpers.ConvertTo72Zoll(value);}}

		public virtual float Width72 {get{return _width;} set{_width=(float)value;}}
		public virtual float Height72 {get{return _height;} set{_height=(float)value;}}
		public virtual float WidthMM {get{return PDFHelpers.ConvertToMM(this.Width72);} set{this.Width72=PDFHelpers.ConvertTo72Zoll(value);}}
		public virtual float HeightMM {get{return PDFHelpers.ConvertToMM(this.Height72);} set{this.Height72=PDFHelpers.ConvertTo72Zoll(value);}}
	}

	/// <summary>
	/// Grösse eines PDFPage-Objekts bzw. der Seitenränder
	/// </summary>
	[Serializable]
	public class PDFPageSize
	{
		// Auch hier werden die Werte intern in 72er-Zoll-Einheiten festgehalten.
		// Über die Property-Styles kann aber in mm zugegriffen werden. Die Umrechnung
		// wird automatisch durchgeführt.

		private float _width=0f;
		private float _height=0f;
		private float _leftMargin=10f;
		private float _rightMargin=10f;
		private float _topMargin=10f;
		private float _bottomMargin=10f;

		/// <summary>
		/// The default page is 210 by 297 mm with 10 mm on every margin. The field initialisers are
		/// overwritten here with converted values.
		/// </summary>
		public PDFPageSize()
		{
			_width = PDFHelpers.ConvertTo72Zoll(210f);
			_height = PDFHelpers.ConvertTo72Zoll(297f);

			_leftMargin = PDFHelpers.ConvertTo72Zoll(10f);
			_rightMargin = PDFHelpers.ConvertTo72Zoll(10f);
			_topMargin = PDFHelpers.ConvertTo72Zoll(10f);
			_bottomMargin = PDFHelpers.ConvertTo72Zoll(10f);
		}

		/// <summary>
		/// Runs the default constructor first, so the 10 mm margins are kept and only width and
		/// height are replaced.
		/// </summary>
		public PDFPageSize(float yWidthMM, float yHeightMM):this()
		{
			_width = PDFHelpers.ConvertTo72Zoll(yWidthMM);
			_height = PDFHelpers.ConvertTo72Zoll(yHeightMM);
		}

		public float Width72 {get{return _width;} set{_width=value;}}
		public float Height72 {get{return _height;} set{_height=value;}}
		public float LeftMargin72 {get{return _leftMargin;} set{_leftMargin=value;}}
		public float RightMargin72 {get{return _rightMargin;} set{_rightMargin=value;}}
		public float TopMargin72 {get{return _topMargin;} set{_topMargin=value;}}
		public float BottomMargin72 {get{return _bottomMargin;} set{_bottomMargin=value;}}

		public float WidthMM {get{return PDFHelpers.ConvertToMM(_width);} set{_width=PDFHelpers.ConvertTo72Zoll(value);}}
		public float HeightMM {get{return PDFHelpers.ConvertToMM(_height);} set{_height=PDFHelpers.ConvertTo72Zoll(value);}}
		public float LeftMarginMM {get{return PDFHelpers.ConvertToMM(_leftMargin);} set{_leftMargin=PDFHelpers.ConvertTo72Zoll(value);}}
		public float RightMarginMM {get{return PDFHelpers.ConvertToMM(_rightMargin);} set{_rightMargin=PDFHelpers.ConvertTo72Zoll(value);}}
		public float TopMarginMM {get{return PDFHelpers.ConvertToMM(_topMargin);} set{_topMargin=PDFHelpers.ConvertTo72Zoll(value);}}
		public float BottomMarginMM {get{return PDFHelpers.ConvertToMM(_bottomMargin);} set{_bottomMargin=PDFHelpers.ConvertTo72Zoll(value);}}
	}

	/// <summary>
	/// Element des PDFWriteContent-Objects
	/// </summary>
	[Serializable]
	internal class PDFObjectListItem : IComparable
	{
		private long _offset;
		private int _objNum;

		/// <summary>
		/// Pairs an object number with the byte position where that object's header starts.
		/// GetOffsetList builds one for every recorded offset.
		/// </summary>
		internal PDFObjectListItem(int objectNum, long fileOffset)
		{
			_offset = fileOffset;
			_objNum = objectNum;
		}

		/// <summary>
		/// Orders items by object number only, so ArrayList.Sort in GetOffsetList yields ascending
		/// object numbers. The argument must be a PDFObjectListItem, or the cast throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			return _objNum.CompareTo(((PDFObjectListItem) obj)._objNum);
		}

		public long Offset{get{return _offset;}}
		public int ObjNum{get{return _objNum;}}
	}

	/// <summary>
	/// Abstrakte Klasse für PDF-Objekte
	/// </summary>
	[Serializable]
	public abstract class PDFObject
	{
		/// <summary>
		/// Each instance gets a fresh GUID. PDFWriteContext maps it to the number used in "n 0 obj"
		/// and "n 0 R", so two objects never share a number within one context.
		/// </summary>
		private readonly Guid _id=Guid.NewGuid();
		private readonly PDFDocument _document;
		
		public abstract string GetObjectHeader(PDFWriteContext yContext);
		public abstract string GetObjectFooter(PDFWriteContext yContext);
		public abstract string GetObjectBody(PDFWriteContext yContext);

		protected PDFObject(PDFDocument yParent)
		{
			_document = yParent;
		}

		/// <summary>
		/// GetNumericID is called before the header is built so this object receives its number
		/// before any object it references. PDFPage builds its font references before formatting
		/// its own ID, so without this call its fonts would be numbered first.
		/// </summary>
		public virtual void WriteToContext(PDFWriteContext yContext)
		{
			yContext.GetNumericID(this.ID);
			yContext.WriteObjectHeader(this);
			yContext.WriteObjectBody(this);
			yContext.WriteObjectFooter(this);
		}

		public PDFDocument Document{get{return _document;}}

		public Guid ID{get{return _id;}}
	}

	/// <summary>
	/// Klasse des Document Catalog
	/// </summary>
	[Serializable]
	public class PDFCatalogDict:PDFObject
	{
		public PDFCatalogDict(PDFDocument yParent):base(yParent)
		{
		}

		public override string GetObjectHeader(PDFWriteContext yContext)
		{
			// The whole catalog is emitted as the header. Body and footer return null, which
			// WriteToStream skips. The /Pages reference numbers the page tree on demand even if
			// the tree is written later.
			return string.Format(CultureInfo.InvariantCulture, "{0} 0 obj<</Type /Catalog/Lang(EN-US)/Pages {1} 0 R>>\rendobj\r", yContext.GetNumericID(this.ID), yContext.GetNumericID(this.Document.PageTreeDict.ID));
		}

		public override string GetObjectBody(PDFWriteContext yContext)
		{
			return null;
		}

		public override string GetObjectFooter(PDFWriteContext yContext)
		{
			return null;
		}
	}

	/// <summary>
	/// Page Tree Dict. In diesem seitenweise /Parent-Eintrag werden alle einzelnen
	/// Seiten des Dokuments aufgelistet.
	/// </summary>
	[Serializable]
	public class PDFPageTreeDict:PDFObject
	{
		/// <summary>
		/// Incremented once per AddPage, so it always equals the number of entries in _alPages and
		/// is written as /Count.
		/// </summary>
		private int _maxPages=0;
		private readonly ArrayList _alPages=new ArrayList();

		public PDFPageTreeDict(PDFDocument yDocument):base(yDocument)
		{
		}

		public void AddPage(PDFPage yPage)
		{
			_alPages.Add(yPage);
			_maxPages++;
		}

		public override string GetObjectHeader(PDFWriteContext yContext)
		{
			StringBuilder sbPageIDs=new StringBuilder();
			foreach(PDFPage curPage in _alPages)
			{
				sbPageIDs.AppendFormat(CultureInfo.InvariantCulture, "{0} 0 R ", yContext.GetNumericID(curPage.ID));
			}

			// /Kids lists "n 0 R " for each page in the order they were added. Argument {2} is the
			// list and {1} the count; for two pages the result is "/Kids [ 4 0 R 7 0 R ] /Count 2"
			// with whatever numbers the context assigns.
			return string.Format(CultureInfo.InvariantCulture, "{0} 0 obj<</Type /Pages /Kids [ {2}] /Count {1}>>\rendobj\r", 
				yContext.GetNumericID(this.ID), _maxPages, sbPageIDs.ToString());
		}

		public override string GetObjectBody(PDFWriteContext yContext)
		{
			return null;
		}

		public override string GetObjectFooter(PDFWriteContext yContext)
		{
			return null;
		}
	}

	/// <summary>
	/// Richtige PDF-Seiten (Page Objects)
	/// </summary>
	[Serializable]
	public class PDFPage:PDFObject, IE2KConvertedDocumentPage
	{
		private readonly PDFPageObjectCollection _objects;
		private PDFPageSize _pageSize=new PDFPageSize();
		private readonly PDFContentDict _content;
		private readonly Guid _refParent=Guid.Empty;
		private int _pageNumber;

		/// <summary>
		/// The content dictionary is created here but only filled when the page is written. The
		/// parent GUID is kept only to format the /Parent reference.
		/// </summary>
		public PDFPage(Guid yRefParent, PDFDocument yParent, int yPageNumber):base(yParent)
		{
			_refParent = yRefParent;
			_objects = new PDFPageObjectCollection(this);
			_content = new PDFContentDict(this.Document);
			_pageNumber = yPageNumber;
		}

		public PDFPageObjectCollection Objects{get{return _objects;}}
		public PDFPageSize PageSize{get{return _pageSize;}}

		public override string GetObjectHeader(PDFWriteContext yContext)
		{
			System.Text.StringBuilder sbFonts=new StringBuilder();
			// Each used font contributes "/name n 0 R" with no separator, which the dictionary
			// syntax accepts because every entry starts with a slash.
			foreach(PDFFont curFont in this.GetUsedFonts())
			{
				sbFonts.AppendFormat(CultureInfo.InvariantCulture, "/{0} {1} 0 R", this.Document.FontTable.GetFontNameInDocument(curFont), yContext.GetNumericID(curFont.ID));
			}

			string strMediaBox=string.Format(CultureInfo.InvariantCulture, "[0 0 {0:F3} {1:F3}]", _pageSize.Width72, _pageSize.Height72);
			string strResources=string.Format("/Resources<</Font<<{0}>>/ProcSet[/PDF/Text]>>", sbFonts.ToString());
			string strContent=string.Format(CultureInfo.InvariantCulture, "/Contents {0} 0 R", yContext.GetNumericID(_content.ID));
			// MediaBox and CropBox get the same box, from the origin to the page size in 72nds of
			// an inch with three decimals. /Parent uses the number assigned to the GUID passed to
			// the constructor.
			return string.Format(CultureInfo.InvariantCulture, "{0} 0 obj<</Type /Page/Parent {1} 0 R/Rotate 0/MediaBox {2}/CropBox {2}{3}{4}>>\rendobj\r",
				yContext.GetNumericID(this.ID), yContext.GetNumericID(_refParent), strMediaBox, strResources, strContent);
		}

		public override string GetObjectBody(PDFWriteContext yContext)
		{
			return null;
		}

		public override string GetObjectFooter(PDFWriteContext yContext)
		{
			return null;
		}

		/// <summary>
		/// The page dictionary is written first and has already numbered the content object through
		/// /Contents. The page objects are then rendered into one string and written as the
		/// following object.
		/// </summary>
		public override void WriteToContext(PDFWriteContext yContext)
		{
			base.WriteToContext(yContext);

			// Content des Page-Objects holen
			_content.SetContent(_objects.GetPageObjectStream(yContext));
			_content.WriteToContext(yContext);
		}

		/// <summary>
		/// Collects the fonts of the text objects, keyed by Font.Key so each key appears once; the
		/// order follows the Hashtable and is not defined. Reading curText.Font registers the
		/// default font for a text that has none.
		/// </summary>
		internal PDFFont[] GetUsedFonts()
		{
			Hashtable ht=new Hashtable();
			foreach(PDFPageObject curPO in _objects)
			{
				PDFText curText=curPO as PDFText;
				if(curText!=null)
				{
					ht[curText.Font.Key]=curText.Font; // Font muss zuvor dem Document hinzugefügt worden sein
				}
			}

			return new ArrayList(ht.Values).ToArray(typeof(PDFFont)) as PDFFont[];
		}

		#region Implementierung von IE2KConvertedDocumentPage
		int IE2KConvertedDocumentPage.PageNumber{get{return this.PageNumber;}}

		PELMETRADocumentGraphicsBase IE2KConvertedDocumentPage.CreateGraphics()
		{
			return new PELMETRADocumentPDFGraphics(this);
		}

		/// <summary>
		/// Sets the size through the mm properties, so the values are stored converted into 72nds
		/// of an inch.
		/// </summary>
		void IE2KConvertedDocumentPage.SetPageSize(float yWidthMM, float yHeightMM)
		{
			_pageSize.WidthMM=yWidthMM;
			_pageSize.HeightMM=yHeightMM;
		}
		public int PageNumber
		{
			get
			{
				return _pageNumber;
			}
			set
			{
				_pageNumber = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Obligatorischer Inhalt des PDF-Dokuments
	/// </summary>
	[Serializable]
	internal class PDFContentDict:PDFObject
	{
		private string _contentStream="";

		public PDFContentDict(PDFDocument yDocument):base(yDocument)
		{
		}

		public void SetContent(string yContentStream)
		{
			_contentStream=yContentStream;
		}

		public override string GetObjectHeader(PDFWriteContext yContext)
		{
			// The stream data starts with a comment line. /Length is the character count of that
			// combined string, and the whole object, including its data, is returned as the
			// header.
			string strData=string.Format("%stream\r{0}", _contentStream);
			return string.Format(CultureInfo.InvariantCulture, "{0} 0 obj<</Length {1}>>stream\r\n{2}\nendstream\rendobj\r", yContext.GetNumericID(this.ID), strData.Length, strData);
		}

		public override string GetObjectBody(PDFWriteContext yContext)
		{
			return null;
		}

		public override string GetObjectFooter(PDFWriteContext yContext)
		{
			return null;
		}
	}

	/// <summary>
	/// Dokumentinformationen
	/// </summary>
	[Serializable]
	public class PDFInfoDict:PDFObject
	{
		private string _title="";
		private string _author="";
		private string _company="";
		private string _subject = "";
		private string _creator="CALNETEC PDF Engine";
		private string _producer="";

		public PDFInfoDict(PDFDocument yDocument):base(yDocument)
		{
		}

		public string Title{get{return _title;}set{_title=value;}}
		public string Author{get{return _author;}set{_author=value;}}
		public string Company{get{return _company;}set{_company=value;}}
		public string Creator{get{return _creator;}set{_creator=value;}}
		public string Producer{get{return _producer;}set{_producer=value;}}

		public override string GetObjectHeader(PDFWriteContext yContext)
		{
			// Creation and modification date both come from a single FormatDateTime value. Every
			// text value goes through FormatTextForPDF before it is placed inside the parentheses.
			return string.Format(CultureInfo.InvariantCulture, "{0} 0 obj<</ModDate({1})/CreationDate({1})/Title({2})/Creator({3})/Author({4})/Producer({5})/Company({6})/Subject({7})>>\rendobj\r",
				yContext.GetNumericID(this.ID), 
				PDFHelpers.FormatDateTime(),
				PDFHelpers.FormatTextForPDF(_title),
				PDFHelpers.FormatTextForPDF(_creator),
				PDFHelpers.FormatTextForPDF(_author),
				PDFHelpers.FormatTextForPDF(_producer),
				PDFHelpers.FormatTextForPDF(_company),
				PDFHelpers.FormatTextForPDF(_subject));
		}

		public override string GetObjectBody(PDFWriteContext yContext)
		{
			return null;
		}

		public override string GetObjectFooter(PDFWriteContext yContext)
		{
			return null;
		}
		public string Subject
		{
			get
			{
				return _subject;
			}
			set
			{
				_subject = value;
			}
		}
	}

	/// <summary>
	/// Container für die einzelnen Elemente, die auf einer Seite angezeigt werden (also z.B.
	/// Texte, Linien, etc...)
	/// </summary>
	[Serializable]
	public class PDFPageObjectCollection:CollectionBase
	{
		private readonly PDFPage _page;

		public PDFPageObjectCollection(PDFPage yPage) 
		{
			_page=yPage;
		}

		/// <summary>
		/// Stellt sicher, dass ein PDFPageObject zum bestehenden PDFPage-Objekt gehört (und fügt
		/// es hinzu, falls noch nicht)
		/// </summary>
		internal void EnsureContaining(PDFPageObject yPageObject)
		{
			// Called from the PDFPageObject constructor, so each page object registers itself
			// once. The Contains check keeps a second call from adding a duplicate.
			if(!base.List.Contains(yPageObject))
			{
				base.List.Add(yPageObject);
			}
		}

		/// <summary>
		/// Nothing is added explicitly here; the PDFText constructor registers the new object in
		/// this collection through EnsureContaining.
		/// </summary>
		public PDFText AddNewText()
		{
			return new PDFText(_page);
		}

		public PDFText AddNewText(string yText)
		{
			PDFText newText=this.AddNewText();
			newText.Text=yText;
			return newText;
		}

		/// <summary>
		/// Created already registered on the page by its base constructor; the mm values are
		/// converted into 72nds of an inch through the rectangle properties.
		/// </summary>
		public PDFDrawRectangle DrawRectangle(float yXmm, float yYmm, float yWidthMM, float yHeightMM)
		{
			PDFDrawRectangle newRectangle = new PDFDrawRectangle(_page);
			newRectangle.X_MM=yXmm;
			newRectangle.Y_MM=yYmm;
			newRectangle.WidthMM=yWidthMM;
			newRectangle.HeightMM=yHeightMM;
			return newRectangle;
		}

		/// <summary>
		/// Expresses a line as a rectangle spanning both end points, with only one edge or one
		/// diagonal enabled. The top-left to bottom-right diagonal is the default.
		/// </summary>
		public PDFDrawRectangle DrawLine(float yX1mm, float yY1mm, float yX2mm, float yY2mm)
		{
			
			PDFDrawRectangle newRectangle = new PDFDrawRectangle(_page);
			
			float fX1 = yX1mm;
			float fY1 = yY1mm;
			float fX2 = yX2mm;
			float fY2 = yY2mm;
			//Standardzeichnung wir zuerst vorgegeben
			newRectangle.Drawbottom=false;
			newRectangle.DrawLeft=false;
			newRectangle.DrawRight=false;
			newRectangle.DrawTop=false;
			newRectangle.DrawDiagBLRT=false;
			newRectangle.DrawDiagTLRB=true;
			bool bInvertDiagTLRBX=false;
			bool bInvertDiagTLRBY=false;

			// Example: (50,10) to (20,40) gives a width of -30, so the X values swap to 20 and 50
			// and the width becomes 30. The height is 30 with no swap, and exactly one axis is
			// inverted, so the bottom-left to top-right diagonal is drawn in a 30 by 30 box at
			// (20,10).
			float fWidth = fX2-fX1;
			if (fWidth<0)
			{
				//X-Koordinarten sind vertauscht
				float fXtmp = fX2;
				fX2 = fX1;
				
				fX1 = fXtmp;
				bInvertDiagTLRBX=true;
				fWidth=-fWidth;
			}
			float fHeight = fY2-fY1;
			if (fHeight<0)
			{
				//Y-Koordinarten sind vertauscht
				float fYtmp = fY2;
				fY2 = fY1;
				fY1 = fYtmp;
				bInvertDiagTLRBY=true;
				fHeight=-fHeight;
			}
			// If exactly one axis was swapped the line runs the other way; if both were swapped
			// the direction is the same as before and the diagonal is kept.
			if(bInvertDiagTLRBX^bInvertDiagTLRBY)
			{
				newRectangle.DrawDiagTLRB=false;
				newRectangle.DrawDiagBLRT=true;
			}
			// A horizontal line has no diagonal and is drawn as the bottom edge. When both width
			// and height are zero, the bottom and left flags are both left set.
			if (fHeight==0)
			{
                newRectangle.DrawDiagTLRB=false;
					newRectangle.DrawDiagBLRT=false;
				newRectangle.Drawbottom=true;
			}
			// A vertical line is drawn as the left edge of a zero-width box.
			if (fWidth==0)
			{
                newRectangle.DrawDiagTLRB=false;
					newRectangle.DrawDiagBLRT=false;
				newRectangle.DrawLeft=true;
			}
			
			newRectangle.X_MM=fX1;
			newRectangle.Y_MM=fY1;
			newRectangle.WidthMM=fWidth;
			newRectangle.HeightMM=fHeight;
			return newRectangle;
		}

		/// <summary>
		/// Concatenates the PDF operators of all page objects in insertion order, so later objects
		/// are painted over earlier ones.
		/// </summary>
		internal string GetPageObjectStream(PDFWriteContext yContext)
		{
			StringBuilder sbContent=new StringBuilder();

			foreach(PDFPageObject curPO in this.List)
			{
				sbContent.Append(curPO.GetPDFString(yContext));
			}

			return sbContent.ToString();
		}

		public PDFPage Page{get{return _page;}}
	}

	/// <summary>
	/// Abstrakte Basisklasse für alle Objekte, die sich auf einer Page (PDFPage) befinden
	/// </summary>
	[Serializable]
	public abstract class PDFPageObject:PDFRectangle
	{
		private readonly PDFPage _page;
		private Color _color=Color.Black;

		/// <summary>
		/// Registering in the page's collection here means every page object created for a page is
		/// rendered when that page is written.
		/// </summary>
		public PDFPageObject(PDFPage yPage)
		{
			_page=yPage;
			_page.Objects.EnsureContaining(this);
		}

		public PDFPage Page{get{return _page;}}

		public Color Color{get{return _color;}set{_color=value;}}

		/// <summary>
		/// The base object emits nothing; subclasses return their own content stream operators.
		/// </summary>
		public virtual string GetPDFString(PDFWriteContext yContext)
		{
			return "";
		}
	}

	/// <summary>
	/// Klasse aller Texte, die auf einer PDFPage platziert werden können
	/// </summary>
	[Serializable]
	public class PDFText:PDFPageObject
	{
		private string _text="";
		/// <summary>
		/// False whenever text or position changes or an automatic size is requested. The Width72
		/// and Height72 getters then remeasure lazily.
		/// </summary>
		private bool _extendsCalculated=false;
		private PDFFont _pdfFont;
		private float _fontSize72 = 10.0f;
		private float _hScale = 1.0f;
		private bool _widthFixed = false;
		private bool _heightFixed = false;
		/// <summary>
		/// Re-entrance guard for RecalculateExtend. Measuring reads size properties, which can call
		/// the recalculation again.
		/// </summary>
		private int _recalcStackOverflowLock=0;
		private bool _drawBlackBox;
		private bool _drawBorder;
		private ContentAlignment _alignment=ContentAlignment.TopLeft;

		public PDFText(PDFPage yPage):base(yPage){}

		/// <summary>
		/// Only a real change clears the cached extents, so assigning the same X does not force a
		/// remeasurement.
		/// </summary>
		public override float X72
		{
			get
			{
				return base.X72;
			}
			set
			{
				if(base.X72 != value)
				{
					base.X72 = value;
					_extendsCalculated = false;
				}
			}
		}
		/// <summary>
		/// Only the setter is overridden; reading Y72 uses the base field directly.
		/// </summary>
		public override float Y72
		{
			set
			{
				if(base.Y72 != value)
				{
					base.Y72 = value;
					_extendsCalculated = false;
				}
			}
		}
		public override float X_MM {get{return PDFHelpers.ConvertToMM(this.X72);} set{this.X72=PDFHelpers.ConvertTo72Zoll(value);}}
		public override float Y_MM {get{return PDFHelpers.ConvertToMM(this.Y72);} set{this.Y72=PDFHelpers.ConvertTo72Zoll(value);}}

		/// <summary>
		/// Width is measured only when it is not fixed and the cache is stale. Setting a width
		/// greater than zero through WidthMM stops this automatic measurement.
		/// </summary>
		public override float Width72
		{
			get
			{
				if(!_extendsCalculated && !_widthFixed)
				{
					this.RecalculateExtend();
				}
				return base.Width72;
			}
		}

		public override float Height72
		{
			get
			{
				if(!_extendsCalculated && !_heightFixed)
				{
					this.RecalculateExtend();
				}
				return base.Height72;
			}
		}

		public override float WidthMM
		{
			get{return base.WidthMM;}
			// A value of zero or less switches back to automatic width, which is measured on the
			// next read. A positive value fixes the width and stores it in 72nds of an inch.
			set
			{
				if(value <= 0)
				{
					_widthFixed = false;
					_extendsCalculated = false;
				}
				else
				{
					_widthFixed = true;
					base.WidthMM = value;
				}
			}
		}

		public override float HeightMM
		{
			get{return base.HeightMM;}
			set
			{
				if(value <= 0)
				{
					_heightFixed = false;
					_extendsCalculated = false;
				}
				else
				{
					_heightFixed = true;
					base.HeightMM = value;
				}
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				// Normalises all line endings to CR LF. For example, "a\nb\r\nc" becomes "a\rb\rc"
				// and then "a\r\nb\r\nc".
				if(_text != value)
				{
					_extendsCalculated = false;
					_text = value.Replace("\r\n", "\r");
					_text = _text.Replace("\n", "\r");
					_text = _text.Replace("\r", "\r\n");
				}
			}
		}
		public ContentAlignment Alignment
		{
			get
			{
				return _alignment;
			}
			set
			{
				_alignment = value;
			}
		}
		public float FontSize72
		{
			get
			{
				return _fontSize72;
			}
			set
			{
				_fontSize72 = (float)value;
			}
		}
		public float FontSizeMM
		{
			get
			{
				return PDFHelpers.ConvertToMM(this.FontSize72);
			}
			set
			{
				this.FontSize72=PDFHelpers.ConvertTo72Zoll(value);
			}
		}

		public PDFFont Font
		{
			get
			{
				// Without an explicit font, Times Roman is created and registered in the
				// document's font table on first access. The setter also stores whatever
				// FontTable.Add returns.
				if(_pdfFont==null)
				{
					_pdfFont = this.Page.Document.FontTable.Add(PDFFont.CreateFont(this.Page.Document, PDFSimpleFontType.TimesRoman));
				}
				return _pdfFont;
			}
			set
			{
				_pdfFont = this.Page.Document.FontTable.Add(value);
			}
		}

		public bool DrawBlackBox
		{
			get{return _drawBlackBox;}
			set{_drawBlackBox=value;}
		}
		public bool DrawBorder
		{
			get{return _drawBorder;}
			set{_drawBorder=value;}
		}

		public float HScale
		{
			get
			{
				return _hScale;
			}
			set
			{
				_hScale = (float)value;
			}
		}


		/// <summary>
		/// Measures the text and stores the measured size only for dimensions that are not fixed.
		/// The stores go through the base setters, since the overrides define only getters. The
		/// cache is then marked as valid.
		/// </summary>
		private void RecalculateExtend()
		{
			if(_recalcStackOverflowLock > 0)
			{
				return;
			}
			_recalcStackOverflowLock++;
			SizeF measuredSize = this.GetTextExtends72();
			if(!_widthFixed)
			{
				this.Width72 = measuredSize.Width;
			}
			if(!_heightFixed)
			{
				this.Height72 = measuredSize.Height;
			}
			_extendsCalculated = true;
			_recalcStackOverflowLock--;
		}

		/// <summary>
		/// The width is the widest line and the height is the sum of all line heights. For example,
		/// lines of 30 and 50 wide, each 12 high, give 50 by 24.
		/// </summary>
		private SizeF GetTextExtends72()
		{
			float fMaxWidth=0.0f;
			float fTotalHeight=0.0f;

			foreach(string curLine in this.GetMyLines())
			{
				SizeF mSize=PDFHelpers.MeasureString72(curLine, this.Font, _fontSize72);
				RectangleF mmSize=PDFHelpers.MeasureCharRange72(curLine, this.Font, _fontSize72, mSize);
				if(mSize.Width > fMaxWidth)
				{
					fMaxWidth=mSize.Width;
				}
				fTotalHeight+=mSize.Height;
			}

			return new SizeF(fMaxWidth, fTotalHeight);
		}

		/// <summary>
		/// Wrapping applies only if width or height is fixed; otherwise the text is returned as it
		/// is. A missing limit is taken as the space from the object's position to the page's right
		/// or bottom margin, in mm.
		/// </summary>
		private string PerformWrapping(string yText)
		{
			if(!_widthFixed && !_heightFixed)
			{
				return yText;
			}

			int maxCharLen=0;
			int firstUnprintedChar=0;
			float maxWidth = 0f;
			if(_widthFixed)
			{
				maxWidth = (float)this.WidthMM;
			}
			else
			{
				maxWidth = this.Page.PageSize.WidthMM - this.Page.PageSize.RightMarginMM - this.X_MM;
			}
			float maxHeight = 0f;
			if(_heightFixed)
			{
				maxHeight = (float)this.HeightMM;
			}
			else
			{
				maxHeight = this.Page.PageSize.HeightMM - this.Page.PageSize.BottomMarginMM - this.Y_MM;
			}

			using(StringFormat sf=new StringFormat())
			{
				string wrappedContent;
				PDFHelpers.MeasureString(yText, out wrappedContent, this.Font, _fontSize72, new SizeF(maxWidth, maxHeight), sf, out maxCharLen, out firstUnprintedChar);

				return wrappedContent;
			}
		}

		/// <summary>
		/// Applies wrapping and then splits the result into lines on CR; "a\r\nb" yields "a" and
		/// "b".
		/// </summary>
		private string[] GetMyLines()
		{
			string wrappedText=this.PerformWrapping(this.Text);

			wrappedText = wrappedText.Replace("\r\n", "\r");
			ArrayList list=new ArrayList();
			list.AddRange(wrappedText.Split('\r'));
			if(wrappedText.EndsWith("\r"))
			{
				list.Add("");
			}
			return list.ToArray(typeof(string)) as string[];
		}


		/// <summary>
		/// Emits one text block per line, plus optional box, strikeout, underline and border paths,
		/// in PDF coordinates with the origin at the bottom left of the page.
		/// </summary>
		public override string GetPDFString(PDFWriteContext yContext)
		{
			StringBuilder sb=new StringBuilder();
			string resFontName = this.Page.Document.FontTable.GetFontNameInDocument(this.Font);

			// extends ermitteln für diverse Berechnungen
			SizeF textExtends72=this.GetTextExtends72();

			// wantedSize ist die effektive Größe unter Berücksichtigung von Alignment, etc.

			// Y-Pos ist die obere Kante des Objekts
			float wantedSizeY = this.Page.PageSize.Height72 - this.Y72; 
			// wantedSizeY starts at the top edge in PDF coordinates. With a box 100 high and text
			// 40 high, bottom alignment adds -60 and middle alignment adds 20-50=-30, so the text
			// block moves down inside the box.
			switch(_alignment)
			{
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					wantedSizeY += textExtends72.Height - this.Height72;
					break;
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					wantedSizeY += textExtends72.Height / 2 - this.Height72 / 2;
					break;
			}

			// Each line's baseline sits this far below its top. The text therefore hangs from the
			// top edge instead of sitting on it.
			float coreHeight = PDFHelpers.GetCoreHeight(this.Font, _fontSize72);
			foreach(string curLine in this.GetMyLines())
			{
				SizeF mSize=PDFHelpers.MeasureString72(curLine, this.Font, _fontSize72);
				RectangleF mmSize=PDFHelpers.MeasureCharRange72(curLine, this.Font, _fontSize72, mSize);
				float wantedSizeX=mmSize.X;

				// Y-Pos der aktuellen Linie: Die obere Kante des Textes + der Höhe der Core-Box (ohne Ascender und Descender) wegen Alignment nach unten hin
				float currentLineWantedPosY=wantedSizeY-coreHeight;
				
				// Left alignment shifts by the measured character-range offset. Center alignment
				// places the line's measured width around the box middle. Right alignment puts the
				// line's end at the box's right edge, corrected by the same offset.
				switch(_alignment)
				{
					case ContentAlignment.TopLeft:
					case ContentAlignment.MiddleLeft:
					case ContentAlignment.BottomLeft:
						wantedSizeX += this.X72;
						break;
					case ContentAlignment.TopCenter:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.BottomCenter:
						wantedSizeX = this.X72 + this.Width72 / 2 - mSize.Width / 2;
						break;
					case ContentAlignment.TopRight:
					case ContentAlignment.MiddleRight:
					case ContentAlignment.BottomRight:
						wantedSizeX = this.X72 + this.Width72 - mSize.Width + mmSize.X;
						break;
				}
			
				// Both coordinates are clamped to zero, so a line that would start left of or
				// below the page is placed at the page edge.
				if(wantedSizeX < 0)
				{
					wantedSizeX = 0;
				}

				if(currentLineWantedPosY < 0)
				{
					currentLineWantedPosY = 0;
				}

				// BT and ET bracket the text object. Tz sets horizontal scaling in percent, so an
				// HScale of 1.0 gives 100. Tf selects the font resource name and size, Td moves to
				// the baseline, and Tj shows the escaped string.
				sb.AppendFormat(CultureInfo.InvariantCulture, "\rBT\r{0:F3} Tz\r/{1} {2:F3} Tf\r{3:F3} {4:F3} Td\r({5}) Tj\rET\r",
					(_hScale * 100f), resFontName, _fontSize72, wantedSizeX, currentLineWantedPosY, 
					PDFHelpers.FormatTextForPDF(curLine));

				// The box starts at the line top, one core height above the baseline. Its height
				// is negated so that Bottom, which is Y plus Height, lies below Top in the
				// bottom-up page coordinates.
				RectangleF textBox = new RectangleF(wantedSizeX, currentLineWantedPosY + coreHeight, mmSize.Width, mmSize.Height);
				textBox.Height = - textBox.Height;

				if(_drawBlackBox)
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "\r{0:F3} {1:F3} m\r{2:F3} {3:F3} l\r",
						textBox.Left, textBox.Bottom, textBox.Left, textBox.Top);
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} l\r", textBox.Right, textBox.Top);
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} l\r", textBox.Right, textBox.Bottom);
					sb.AppendFormat("\rh\rS\r");
				}
				
				// With the negative height, Bottom minus half the height is the vertical middle of
				// the line box, where the strike line is stroked.
				if((this.Font.Style & FontStyle.Strikeout) == FontStyle.Strikeout)
				{
					float midY=textBox.Bottom - textBox.Height / 2;
					sb.AppendFormat(CultureInfo.InvariantCulture, "\r{0:F3} {1:F3} m\r{2:F3} {3:F3} l\rS\r", 
						textBox.Left, midY, textBox.Right, midY);
				}

				if((this.Font.Style & FontStyle.Underline) == FontStyle.Underline)
				{
					float midY=textBox.Bottom;
					sb.AppendFormat(CultureInfo.InvariantCulture, "\r{0:F3} {1:F3} m\r{2:F3} {3:F3} l\rS\r", 
						textBox.Left, midY, textBox.Right, midY);
				}
				
				// Moves the top edge down by the measured line height, so the next line starts
				// directly below this one.
				wantedSizeY-=mSize.Height;
			}

			// Den äußereren Rahmen zeichnen, falls das Objekt Grenzen zum Umgebungstext haben soll
			if(_drawBorder)
			{
				// The object box is flipped the same way as the lines: the offset by the page
				// height puts Top at the page height minus Y72, and Bottom one object height
				// lower.
				RectangleF scaleBox=new RectangleF(this.X72, - this.Y72, this.Width72, - this.Height72);
				scaleBox.Offset(0, this.Page.PageSize.Height72);
				
				sb.AppendFormat(CultureInfo.InvariantCulture, "\r{0:F3} {1:F3} m\r{2:F3} {3:F3} l\r",
					scaleBox.Left, scaleBox.Bottom, scaleBox.Left, scaleBox.Top);
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} l\r", scaleBox.Right, scaleBox.Top);
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} l\r", scaleBox.Right, scaleBox.Bottom);
				sb.AppendFormat("\rh\rS\r");
			}

			return sb.ToString();
		}
	}

	/// <summary>
	/// PDF-Context. Dient zur Verwaltung der Object-Offsets, die beim Schreiben der einzelnen PDF-
	/// Elemente in den Dokument-Stream notiert werden müssen.
	/// </summary>
	public class PDFWriteContext
	{
		/// <summary>
		/// Counts every byte written through this context; it is the offset recorded for each
		/// object header and for the cross-reference start.
		/// </summary>
		private long _filePos;
		private readonly Hashtable _htNumericIDsByGuids=new Hashtable();
		private readonly Hashtable _htOffsetsByID=new Hashtable();
		private int _highestNumericID=0;
		private Stream _stream;

		/// <summary>
		/// A fixed GUID under which SetXRefMainOffset records a position with object number 0, so
		/// it sorts before all real objects.
		/// </summary>
		public static Guid MainOffsetObjectID=new Guid("{C13B6F40-36FD-4b9f-AEB2-92FE2B8A5AA2}");

		#region Konvertierung in das Windows-1252-Format für den PDF-Stream
		/* Anhang D.2 auf Seite 952 ff. der Adobe PDF-Referenz v1.3 beschreibt:
		 *..PDF readers must be able to read the PDFDocEncoding
		 * character set and the Windows code page 1252 encoding character set.
		 */
		public static byte[] GetWindows1252Bytes(string str, out int size)
		{
			// Da Encoding PDFDocEncoding nicht verfügbar ist, wird hier 
			// Windows 1252 verwendet, welches lt. Referenz auch verarbeitet wird.
			byte[] bytes =StringHelpers.UnserEncoding.GetBytes(str);
			size = bytes.Length;
			return bytes;
		}
		#endregion

		/// <summary>
		/// The context does not take a position from the stream; offsets count from zero at
		/// construction.
		/// </summary>
		public PDFWriteContext(Stream yStream)
		{
			_stream = yStream;
		}

		/// <summary>
		/// The first request for a GUID assigns the next number starting at 1; later requests
		/// return the same number. Objects therefore get numbers in the order they are first
		/// referenced, not the order they are written.
		/// </summary>
		public int GetNumericID(Guid yObjectID)
		{
			if(!_htNumericIDsByGuids.ContainsKey(yObjectID))
			{
				_highestNumericID++;
				_htNumericIDsByGuids[yObjectID]=_highestNumericID;
				return _highestNumericID;
			}
			else
			{
				return (int) _htNumericIDsByGuids[yObjectID];
			}
		}


		public void SetOffset(Guid yObjectID, long yOffset)
		{
			_htOffsetsByID[yObjectID]=yOffset;
		}

		public void WriteObjectHeader(PDFObject yObject)
		{
			// The offset is recorded before the header bytes are written, so it points at the
			// start of "n 0 obj".
			this.SetOffset(yObject.ID, _filePos);
			string header=yObject.GetObjectHeader(this);
			this.WriteToStream(header);
		}

		public void WriteObjectBody(PDFObject yObject)
		{
			string body=yObject.GetObjectBody(this);
			this.WriteToStream(body);
		}

		public void WriteObjectFooter(PDFObject yObject)
		{
			string footer=yObject.GetObjectFooter(this);
			this.WriteToStream(footer);
		}

		/// <summary>
		/// Records the current byte position and forces its number to 0 without touching the
		/// counter, so later GetNumericID calls keep counting from the highest number assigned so
		/// far.
		/// </summary>
		public void SetXRefMainOffset()
		{
			_htOffsetsByID[MainOffsetObjectID]=_filePos;
			_htNumericIDsByGuids[MainOffsetObjectID]=0;
		}
 
		/// <summary>
		/// Null strings, as returned by empty bodies and footers, are skipped. Other text is
		/// encoded with StringHelpers.UnserEncoding before writing, so _filePos counts encoded
		/// bytes rather than characters.
		/// </summary>
		public void WriteToStream(string yContent)
		{
			if(yContent==null)
			{
				return;
			}

			int size;
			byte[] bytes=GetWindows1252Bytes(yContent, out size);
			this.WriteToStream(bytes);
		}

		/// <summary>
		/// Writes the whole array and advances the position by its byte length, keeping recorded
		/// offsets in step with the stream.
		/// </summary>
		public void WriteToStream(byte[] yContent)
		{
			if(yContent==null)
			{
				return;
			}

			int cbyte=yContent.Length;
			_stream.Write(yContent, 0, cbyte);
			_filePos+=cbyte;
		}

		/// <summary>
		/// Numbers every GUID that has an offset, so each offset entry can be turned into an item.
		/// GUIDs that were numbered but never written have no offset and do not appear.
		/// </summary>
		internal PDFObjectListItem[] GetOffsetList()
		{
			// Nach dem Schreiben des PDF. Dateien nachschlagen und die 
			// interne Offset-Liste konsolidieren.
			foreach(Guid curGuid in _htOffsetsByID.Keys)
			{
				if(!_htNumericIDsByGuids.ContainsKey(curGuid))
				{
					this.GetNumericID(curGuid);
				}
			}

			// Generierung der Offset-Struktur
			ArrayList tmpOffsetList=new ArrayList();
			foreach(DictionaryEntry curEntry in _htOffsetsByID)
			{
				long offset=(long) curEntry.Value;
				Guid uid=(Guid) curEntry.Key;
				PDFObjectListItem PDFObj=new PDFObjectListItem((int) _htNumericIDsByGuids[uid], offset);
				tmpOffsetList.Add(PDFObj);
			}
			// Sorting uses PDFObjectListItem.CompareTo, so the array is ascending by object
			// number, with the entry numbered 0 first when SetXRefMainOffset was called.
			tmpOffsetList.Sort();
			return tmpOffsetList.ToArray(typeof(PDFObjectListItem)) as PDFObjectListItem[];
		}
	}
}

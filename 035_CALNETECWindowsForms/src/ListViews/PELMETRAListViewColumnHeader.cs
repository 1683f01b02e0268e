/*
 * Holds the settings for one list view column (texts, width limits, autosize mode and percent,
 * sort settings, data and checkbox types, image keys and category info) and turns some of them
 * into drawing and image choices. ColumnHeaderEffective builds a WinForms ColumnHeader from Name,
 * Text, TextAlign and Width on its first read; from then on DisplayIndexEffective and the Text
 * setter's notification go through that header. ImportFrom copies settings field by field and
 * GetClone is built on it. The image-name methods map the data type and a check state to image
 * keys, and DrawHeaderOwnerDraw paints the header with an optional image.
 */
using System;
using System.ComponentModel;

using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.IO;
using CALNETEC.Windows.Forms.Images;


namespace CALNETEC.Windows.Forms.ListViews
{
    /// <summary>
    /// Userdefined Configuration Class for Columns of PELMETRAListViews
    /// </summary>
	public class PELMETRAListViewColumnHeader
	{
		private string _name = "";
		private string _text = "";
		private string _toolTipText = "";
		private string _description = "";
		private int _index;
		private int _displayIndex;
		private int _width;
		private bool _visible = true;
		private PELMETRAListAutoSizeType _autoSize;
		private int _autoSizePercent;
		private int _minimumWidth;
		private int _maximumWidth;
		/// <summary>
		/// Stays null until ColumnHeaderEffective is first read; whether it is null decides what
		/// DisplayIndexEffective returns and whether the Text setter notifies anything.
		/// </summary>
		private ColumnHeader _columnHeaderEffective;
		private HorizontalAlignment _textAlign;
		/// <summary>
		/// Created once and never reassigned in this class; ImportFrom copies values into this same
		/// instance instead of replacing it.
		/// </summary>
		private PELMETRAListViewCategoryColumnInfo _categoryColumn = new PELMETRAListViewCategoryColumnInfo();

		private PELMETRAListSortType _sortType;
		private ListViewExUserDefinedSort _userDefinedSorter;
		private bool _sortable;
		private SortOrder _sortOrder;

		private PELMETRAListViewColumnType _columnTyp;
		private PELMETRAListViewColumnCheckBoxType _columnCheckBoxTyp;
		private PELMETRAListViewImageColumnClickType _columClickType;

		private Color _backColor = System.Drawing.Color.Empty;
		private bool _searchAble = true;

		private bool _readOnly;
		private PELMETRAListViewColumnDataType _columnDataTyp;
		/// <summary>
		/// Maps an int value to a state image key; filled by AddStateImageKey and read by
		/// GetStateImageKey.
		/// </summary>
		private HashtableEx<int, string> _htxStateImageKeys = new HashtableEx<int, string>();

		private string _imageKeyName = "";
		private HorizontalAlignment _imageAlign;
		private object _tag;
		private PELMETRAHashTableContext _context = new PELMETRAHashTableContext();
		#region Constructor
		public PELMETRAListViewColumnHeader()
		{
		}
		#endregion Constructor

		#region ColumnHeaderEffective
		/// <summary>
		/// Property   ColumnHeaderEffective
		/// </summary>
		public ColumnHeader ColumnHeaderEffective
		{

			get
			{
				// The values are copied only at creation; the setters in this class do not push
				// later changes of Name, Width or TextAlign into the created header.
				if (_columnHeaderEffective == null)
				{
					_columnHeaderEffective = new ColumnHeader();
					_columnHeaderEffective.Name = this.Name;
					_columnHeaderEffective.Text = this.Text;
					_columnHeaderEffective.TextAlign = this.TextAlign;
					_columnHeaderEffective.Width = this.Width;


				}
				return _columnHeaderEffective;
			}
		}
		/// <summary>
		/// Property   DisplayIndexEffective
		/// </summary>
		public int DisplayIndexEffective
		{

			get
			{
				// After the header exists, its DisplayIndex (which the ListView can change) is
				// used instead of the stored DisplayIndex.
				if (_columnHeaderEffective != null)
				{
					return _columnHeaderEffective.DisplayIndex;
				}
				return this.DisplayIndex;
			}
		}
		#endregion ColumnHeaderEffective


		#region GetClone
		/// <summary>
		/// Method   PELMETRAListViewColumnHeader   GetClone
		/// </summary>
		/// <returns>PELMETRAListViewColumnHeader</returns>
		public PELMETRAListViewColumnHeader GetClone()
		{
			// The clone comes from ImportFrom, so it gets no effective header and keeps its own
			// fresh Tag, HTContext, BackColor, SearchAble, ReadOnly and ColumnDataTyp, because
			// ImportFrom copies none of these.
			PELMETRAListViewColumnHeader eHeader = new PELMETRAListViewColumnHeader();
			eHeader.ImportFrom(this);
			return eHeader;
		}
		#endregion GetClone


		#region GetColumnDataTypeImageKeyPath
		/// <summary>
		/// Methode   GetColumnDataTypeImageKeyPath
		/// </summary>
		/// <param name="yColumnDataTyp"></param>
		/// <returns></returns>
		public static string GetColumnDataTypeImageKeyPath(PELMETRAListViewColumnDataType yColumnDataTyp)
		{
			// Only the five listed data types get a control-specific image; any other value falls
			// back to the generic column image.
			switch (yColumnDataTyp)
			{
				case PELMETRAListViewColumnDataType.Text:
					return Images.PELMETRAImageNames.CONTROLS.TextBox;
				case PELMETRAListViewColumnDataType.Integer:
					return Images.PELMETRAImageNames.CONTROLS.IntegerTextBox;
				case PELMETRAListViewColumnDataType.Decimal:
					return Images.PELMETRAImageNames.CONTROLS.DecimalTextBox;
				case PELMETRAListViewColumnDataType.DateTime:
					return Images.PELMETRAImageNames.CONTROLS.DateDropDown;
				case PELMETRAListViewColumnDataType.Timespan:
					return Images.PELMETRAImageNames.CONTROLS.TimeDropDown;

				default:
					return Images.PELMETRAImageNames.LISTVIEW.Column;
			}
		}
		/// <summary>
		/// One context per instance; ImportFrom does not copy it, so a clone starts with its own.
		/// </summary>
		public PELMETRAHashTableContext HTContext
		{
			get
			{
				return _context;
			}

		}
		#endregion
		#region Tag
		/// <summary>
		/// Property
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
		/// <summary>
		/// Methode
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T GetTagAs<T>()
		{
			T eVal = default(T);
			// The is-test is false for a null Tag and for any other type, so the result is
			// default(T) then; for example Tag = 5 gives 5 for GetTagAs<int>() and null for
			// GetTagAs<string>().
			if (this.Tag is T)
			{
				eVal = (T)Tag;
			}
			return eVal;
		}
		/// <summary>
		/// Methode
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="yDefault"></param>
		/// <returns></returns>
		public T GetTagAs<T>(T yDefault)
		{

			T eVal = yDefault;
			// Same test as above, but the caller's fallback is returned instead of default(T).
			if (this.Tag is T)
			{
				eVal = (T)Tag;
			}
			return eVal;
		}
		#endregion Tag

		#region TextOrName
		/// <summary>
		/// Property
		/// </summary>
		public string TextOrName
		{
			get
			{
				// An empty Text falls back to Name, so a column named "colA" with no Text shows
				// "colA".
				return (this.Text != "") ? this.Text : this.Name;
			}
		}
		#endregion TextOrName
		#region TextOrNameTechnically
		/// <summary>
		/// TextOrNameTechnically
		/// </summary>
		public string TextOrNameTechnically
		{
			get
			{
				// Example: Text "Price" with Index 3 gives "Price[3.3]"; the index is written
				// twice as the format stands.
				return $"{TextOrName}[{Index}.{Index}]";
			}
		}

		#endregion TextOrNameTechnically

		#region ToolTipTextEnsured
		public string ToolTipTextEnsured
		{
			get
			{
				// An empty tooltip falls back to the technical label, so a tooltip is always a
				// non-empty string when Text or Name is set.
				return (this.ToolTipText != "") ? this.ToolTipText : this.TextOrNameTechnically;
			}
		}
		#endregion ToolTipTextEnsured

		#region CheckMinMaxWidth
		/// <summary>
		/// Methode CheckMinMaxWidth
		/// </summary>
		/// <param name="yWidth"></param>
		/// <returns></returns>
		public bool CheckMinMaxWidth(int yWidth)
		{
			// Only tests, never changes Width; a MaximumWidth of 0 or less means no upper bound,
			// while the lower bound is always tested. Example: min 20, max 0 gives false for 15
			// and true for 5000.
			if (yWidth < this.MinimumWidth) { return false; }
			if (this.MaximumWidth > 0 && yWidth > this.MaximumWidth) { return false; }
			return true;
		}
		/// <summary>
		/// Methode
		/// </summary>
		/// <param name="yWidth"></param>
		/// <returns></returns>
		public bool SetWidthCheckMinMax(int yWidth)
		{
			// Rejects out-of-range widths instead of clamping them, leaving Width unchanged when
			// it returns false.
			if (yWidth < this.MinimumWidth) { return false; }
			if (this.MaximumWidth > 0 && yWidth > this.MaximumWidth) { return false; }
			this.Width = yWidth;
			return true;
		}
		/// <summary>
		/// Property IsAutoSize
		/// </summary>
		public bool IsAutoSize
		{
			get
			{
				// Only the ListView mode counts as autosize here.
				return this.AutoSize == PELMETRAListAutoSizeType.ListView;
			}
		}
		#endregion CheckMinMaxWidth

		#region GetTextFormatted
		/// <summary>
		/// Methode   GetTextFormatted
		/// </summary>
		/// <returns>String</returns>
		public string GetTextFormatted()
		{
			if (this.Text != "")
			{
				// Trim drops the trailing space when ToolTipText is empty, so "Price: " becomes
				// "Price:"; the Name branch quotes the name, as in "'colA': tip".
				return String.Format("{0}: {1}", this.Text, this.ToolTipText).Trim();
			}
			return String.Format("'{0}': {1}", this.Name, this.ToolTipText).Trim();
		}
		#endregion GetTextFormatted

		#region Properties

		#region Name
		/// <summary>
		/// Property
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		#endregion Name
		#region Text
		/// <summary>
		/// Property Text
		/// </summary>
		public string Text
		{
			get { return _text; }
			// The field is stored before the notification, so OnSetSetText sees the new value in
			// Text as well.
			set { _text = value; this.OnSetSetTextSafe(value); }
		}

		/// <summary>
		/// Method  OnSetSetTextSafe
		/// </summary>
		/// <param name="yText"></param>
		protected virtual void OnSetSetTextSafe(string yText)
		{
			// Nothing is notified until the effective header exists and belongs to a ListView; a
			// call from another thread is marshalled with the synchronous Invoke so the virtual
			// hook runs on the list view's thread.
			if (_columnHeaderEffective != null && _columnHeaderEffective.ListView != null)
			{
				if (this.ColumnHeaderEffective.ListView.InvokeRequired)
				{
					this.ColumnHeaderEffective.ListView.Invoke(new CALNETEC.Common.Delegates.StringTellerDelegate(OnSetSetText), new object[] { yText });
				}
				else
				{
					OnSetSetText(yText);
				}
			}
		}

		/// <summary>
		/// Methode   OnSetSetText
		/// </summary>
		/// <param name="yText"></param>
		protected virtual void OnSetSetText(string yText)
		{


		}
		#endregion Text

		#region ToolTipText
		/// <summary>
		/// Property
		/// </summary>
		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}
		#endregion ToolTipText
		#region Description
		/// <summary>
		/// Property
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		#endregion Description

		#region Index
		/// <summary>
		/// Property Index
		/// </summary>
		public int Index
		{
			// Read-only from outside; only SetIndexInternal and ImportFrom change it, and
			// TextOrNameTechnically shows it.
			get { return _index; }
		}
		/// <summary>
		///     Internaler Set
		/// </summary>
		/// <param name="yIndex"></param>
		public void SetIndexInternal(int yIndex)
		{
			// Stored as given, with no range check.
			_index = yIndex;

		}


		#endregion
		#region DisplayIndex
		/// <summary>
		/// Property DisplayIndex
		/// </summary>
		public int DisplayIndex
		{
			get { return _displayIndex; }
			set { _displayIndex = value; }
		}
		#endregion

		#region Width
		/// <summary>
		/// Property Width
		/// </summary>
		public int Width
		{
			get { return _width; }
			set
			{
				_width = value;
				// The stored value is clamped right away; with min 30 and max 200, setting 10
				// stores 30 and setting 500 stores 200.
				this.CheckMinMaxWidth();
			}
		}
		#endregion

		#region TextAlign
		public HorizontalAlignment TextAlign
		{
			get { return _textAlign; }
			set { _textAlign = value; }
		}
		#endregion TextAlign
		#region Visible
		/// <summary>
		/// Property Visible
		/// </summary>
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
		#endregion

		#region AutoSize
		public PELMETRAListAutoSizeType AutoSize
		{
			get { return _autoSize; }
		}
		/// <summary>
		/// Methode
		/// </summary>
		public void ToggleAutoSize()
		{
			// None switches to ListView and any other mode switches to None; min, max and percent
			// are passed on unchanged.
			if (this.AutoSize == PELMETRAListAutoSizeType.None)
			{
				this.SetAutoSize(PELMETRAListAutoSizeType.ListView, this.MinimumWidth, this.MaximumWidth, this.AutoSizePercent);
			}
			else
			{
				this.SetAutoSize(PELMETRAListAutoSizeType.None, this.MinimumWidth, this.MaximumWidth, this.AutoSizePercent);
			}
		}
		/// <summary>
		/// Method
		/// </summary>
		/// <param name="yAutoSize"></param>
		public void SetAutoSize(PELMETRAListAutoSizeType yAutoSize)
		{
			this.SetAutoSize(yAutoSize, this.MinimumWidth, this.MaximumWidth, this.AutoSizePercent);
		}
		/// <summary>
		/// Methode   SetAutoSize
		/// </summary>
		/// <param name="yAutoSize"></param>
		/// <param name="yMinimumWidth"></param>
		/// <param name="yMaximumWidth"></param>
		/// <param name="yPercent"></param>
		public void SetAutoSize(PELMETRAListAutoSizeType yAutoSize, int yMinimumWidth, int yMaximumWidth, int yPercent)
		{

			// MinimumWidth and MaximumWidth are set through plain setters that do not re-clamp
			// Width, so the current width stays as is until Width is set again or
			// CheckMinMaxWidth() runs.
			_autoSize = yAutoSize;
			this.MinimumWidth = yMinimumWidth;
			this.MaximumWidth = yMaximumWidth;
			this.SetAutoSizePercent(yPercent);


		}
		#region AutoSizePercent
		/// <summary>
		/// Property
		/// </summary>
		public int AutoSizePercent
		{
			get { return _autoSizePercent; }
		}
		/// <summary>
		/// Methode SetAutoSizePercent
		/// </summary>
		/// <param name="yPercent"></param>
		private void SetAutoSizePercent(int yPercent)
		{
			// 0 and 100 are both stored as 0; every other value is clamped to 10..90, so 5 gives
			// 10, 50 stays 50, 95 gives 90, -20 gives 10 and 150 gives 90.
			switch (yPercent)
			{
				case 0:
				case 100:
					_autoSizePercent = 0;
					break;
				default:
					_autoSizePercent = Math.Max(yPercent, 10);
					_autoSizePercent = Math.Min(_autoSizePercent, 90);
					break;
			}
		}
		#endregion AutoSizePercent
		#endregion AutoSize

		/// <summary>
		/// Methode
		/// </summary>
		public void CheckMinMaxWidth()
		{
			// Bounds of 0 or less are skipped. The minimum is applied before the maximum, so if
			// min exceeds max the maximum wins: min 100, max 50, width 70 becomes 100 and then 50.
			if (_minimumWidth > 0)
			{
				_width = Math.Max(_minimumWidth, _width);
			}
			if (_maximumWidth > 0)
			{
				_width = Math.Min(_maximumWidth, _width);
			}
		}
		#region MinimumWidth
		/// <summary>
		/// Property
		/// </summary>
		public int MinimumWidth
		{
			get { return _minimumWidth; }
			set { _minimumWidth = value; }
		}
		#endregion MinimumWidth
		#region MaximumWidth
		/// <summary>
		/// Property
		/// </summary>
		public int MaximumWidth
		{
			get { return _maximumWidth; }
			set { _maximumWidth = value; }
		}
		#endregion MaximumWidth

		#region Sortable
		#region SortType
		/// <summary>
		/// Property SortType
		/// </summary>
		public PELMETRAListSortType SortType
		{
			get { return _sortType; }
			set { _sortType = value; }
		}
		/// <summary>
		/// Property  UserDefinedSorter
		/// </summary>
		public ListViewExUserDefinedSort UserDefinedSorter
		{
			get { return _userDefinedSorter; }
			set { _userDefinedSorter = value; }
		}
		/// <summary>
		/// Methode   SetSortType
		/// </summary>
		/// <param name="ySortType"></param>
		public void SetSortType(PELMETRAListSortType ySortType)
		{
			this.SortType = ySortType;
			// Sortable follows SortType here, but it has its own setter and can be changed later
			// without touching SortType.
			this.Sortable = (ySortType != PELMETRAListSortType.None);
		}
		/// <summary>
		/// Methode   SetSortType
		/// </summary>
		/// <param name="ySortType"></param>
		/// <param name="ySortOrder"></param>
		public void SetSortType(PELMETRAListSortType ySortType, SortOrder ySortOrder)
		{
			this.SetSortType(ySortType);
			// SetSortOrder is internal, so this overload is the public way to set the order
			// together with the type.
			this.SetSortOrder(ySortOrder);

		}
		/// <summary>
		/// Property Sortable
		/// </summary>
		public bool Sortable
		{
			get { return _sortable; }
			set { _sortable = value; }
		}
		/// <summary>
		/// Property SortOrder
		/// </summary>
		public SortOrder SortOrder
		{
			get { return _sortOrder; }

		}
		/// <summary>
		/// Methode   SetSortOrder
		/// </summary>
		/// <param name="ySortOrder"></param>
		internal void SetSortOrder(SortOrder ySortOrder)
		{
			// SortOrder has no public setter; it changes only here and in ImportFrom.
			_sortOrder = ySortOrder;
		}
		#endregion Sortable
		#endregion Sortable
		#region ColumnTyp
		/// <summary>
		/// Property
		/// </summary>
		public PELMETRAListViewColumnType ColumnTyp
		{
			get { return _columnTyp; }
			set { _columnTyp = value; }
		}
		/// <summary>
		/// Property
		/// </summary>
		public PELMETRAListViewImageColumnClickType ColumClickType
		{
			get { return _columClickType; }
			set { _columClickType = value; }
		}
		public HashtableEx<int, string> HTXStateImageKeys
		{
			get { return _htxStateImageKeys; ; }
		}
		/// <summary>
		/// Property
		/// </summary>
		public string ImageKeyName
		{
			get { return _imageKeyName; }
			set { _imageKeyName = value; }
		}
		/// <summary>
		/// Property
		/// </summary>
		public HorizontalAlignment ImageAlign
		{
			get { return _imageAlign; }
			set { _imageAlign = value; }
		}
		#endregion ColumnTyp
		#endregion Properties

		#region ImportFrom
		/// <summary>
		///     Methode   ImportFrom
		/// </summary>
		/// <param name="yHeader"></param>
		public virtual void ImportFrom(PELMETRAListViewColumnHeader yHeader)
		{
			// Writes the fields directly, so the Width setter's clamp and the Text setter's
			// notification are both bypassed; Tag, HTContext, BackColor, SearchAble, ReadOnly and
			// ColumnDataTyp are not copied.
			this._name = yHeader.Name;
			this._text = yHeader.Text;
			this._toolTipText = yHeader.ToolTipText;
			this._description = yHeader.Description;
			this._index = yHeader.Index;
			this._displayIndex = yHeader.DisplayIndex;
			this._width = yHeader.Width;
			this._autoSize = yHeader.AutoSize;
			this._autoSizePercent = yHeader.AutoSizePercent;
			this._visible = yHeader.Visible;
			this._minimumWidth = yHeader.MinimumWidth;
			this._maximumWidth = yHeader.MaximumWidth;
			this._textAlign = yHeader.TextAlign;
			this._sortType = yHeader.SortType;
			// The sorter and, further down, the state image key table are passed through
			// DeepCloner.CloneWithSerialize rather than assigned by reference.
			this._userDefinedSorter = DeepCloner.CloneWithSerialize<ListViewExUserDefinedSort>(yHeader.UserDefinedSorter);
			this._sortable = yHeader.Sortable;
			this._sortOrder = yHeader.SortOrder;
			this._columnTyp = yHeader.ColumnTyp;
			this._columClickType = yHeader.ColumClickType;
			this._columnCheckBoxTyp = yHeader._columnCheckBoxTyp;

			// Only these five category settings are carried over, into the existing CategoryColumn
			// instance.
			this._categoryColumn.ClipInflate = yHeader.CategoryColumn.ClipInflate;
			this._categoryColumn.ItemWidth = yHeader.CategoryColumn.ItemWidth;
			this._categoryColumn.TextStyle = yHeader.CategoryColumn.TextStyle;
			this._categoryColumn.ShowNoCategory = yHeader.CategoryColumn.ShowNoCategory;
			this._categoryColumn.Delimiter = yHeader.CategoryColumn.Delimiter;

			this._htxStateImageKeys = DeepCloner.CloneWithSerialize<HashtableEx<int, string>>(yHeader.HTXStateImageKeys);
			this._imageKeyName = yHeader.ImageKeyName;
			this._imageAlign = yHeader.ImageAlign;

		}
		public void AddStateImageKey(int yValue, string yStateImageKey)
		{
			// The int value is the lookup key that GetStateImageKey uses later.
			_htxStateImageKeys[yValue] = yStateImageKey;
		}

		public string GetStateImageKey(int yValue)
		{
			return _htxStateImageKeys[yValue, ""];
		}





		#endregion ImportFrom

		#region Category

		public PELMETRAListViewCategoryColumnInfo CategoryColumn { get { return _categoryColumn; } }

		#endregion


		#region ReadOnly
		public bool ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; }
		}
		#endregion ReadOnly
		#region BackColor
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}
		#endregion BackColor
		#region SearchAble
		public bool SearchAble
		{
			get { return _searchAble; }
			set { _searchAble = value; }
		}
		#endregion SearchAble
		#region ColumnDataTyp
		public PELMETRAListViewColumnDataType ColumnDataTyp
		{
			get { return _columnDataTyp; }
			set { _columnDataTyp = value; }
		}
		/// <summary>
		/// Methode   GetColumnDataTypeImageKeyPath
		/// </summary>
		/// <returns>String</returns>
		public string GetColumnDataTypeImageKeyPath()
		{
			// Instance shortcut to the static mapping, using this column's ColumnDataTyp.
			return GetColumnDataTypeImageKeyPath(this.ColumnDataTyp);
		}
		#endregion ColumnDataTyp
		#region ColumnCheckBoxTyp
		public PELMETRAListViewColumnCheckBoxType ColumnCheckBoxTyp
		{
			get { return _columnCheckBoxTyp; }
			set { _columnCheckBoxTyp = value; }
		}
		/// <summary>
		/// Methode   GetCheckBoxImageName
		/// </summary>
		/// <param name="yChecked"></param>
		/// <returns>String</returns>
		public string GetCheckBoxImageName(bool yChecked)
		{
			// A bool maps only to Checked or Unchecked, so this overload never yields an
			// indeterminate image.
			return GetCheckBoxImageName((yChecked) ? CheckState.Checked : CheckState.Unchecked);
		}
		/// <summary>
		/// Methode   GetCheckBoxImageName
		/// </summary>
		/// <param name="yCheckState"></param>
		public string GetCheckBoxImageName(CheckState yCheckState)
		{
			// Checked and Unchecked have their own branches and any other state, such as
			// Indeterminate, takes the last one; in each branch Readonly picks the CHECKBOX
			// read-only image, Light the light list view image, and every other type the standard
			// list view image.
			if (yCheckState == CheckState.Checked)
			{
				switch (this._columnCheckBoxTyp)
				{
					case PELMETRAListViewColumnCheckBoxType.Readonly:
						return PELMETRAImageNames.CHECKBOX.CheckedRo;
					case PELMETRAListViewColumnCheckBoxType.Light:
						return PELMETRAImageNames.LISTVIEW.CheckedLight;
					default:
						return PELMETRAImageNames.LISTVIEW.Checked;

				}
			}
			else if (yCheckState == CheckState.Unchecked)
			{
				switch (this._columnCheckBoxTyp)
				{
					case PELMETRAListViewColumnCheckBoxType.Readonly:
						return PELMETRAImageNames.CHECKBOX.UncheckedRo;
					case PELMETRAListViewColumnCheckBoxType.Light:
						return PELMETRAImageNames.LISTVIEW.UncheckedLight;
					default:
						return PELMETRAImageNames.LISTVIEW.Unchecked;

				}

			}
			else
			{
				switch (this._columnCheckBoxTyp)
				{
					case PELMETRAListViewColumnCheckBoxType.Readonly:
						return PELMETRAImageNames.CHECKBOX.IndeterminateRo;
					case PELMETRAListViewColumnCheckBoxType.Light:
						return PELMETRAImageNames.LISTVIEW.IndeterminateLight;
					default:
						return PELMETRAImageNames.LISTVIEW.Indeterminate;

				}
			}
		}

		/// <param name="yListView"></param>
		/// <param name="e"></param>
		public void DrawHeaderOwnerDraw(ListView yListView, DrawListViewColumnHeaderEventArgs e)
		{
			// With an empty ImageKeyName no image is looked up and the plain text branch below
			// draws the header.
			Image eImage = null;
			if (ImageKeyName != "")
			{
				eImage = ImageListStatifier.GetEnsuredImage(ImageKeyName);
			}
			// Turning off default drawing makes this method responsible for the whole header; the
			// background is painted first so the highlight, image and text go on top.
			e.DrawDefault = false;
			e.DrawBackground();
			// The mouse position is converted into the list view's client coordinates so it can be
			// compared with the header bounds, giving a hover highlight.
			if(e.Bounds.Contains(yListView.PointToClient(Control.MousePosition)))
			{
				PELMETRAGraphics.FillRectangle(e.Graphics, Color.LightSteelBlue, e.Bounds.Shrink(1));
			}
			if (eImage != null)
			{
				Rectangle eHeaderTextRect = e.Bounds.Implode(1, 0);
				// Sortable columns give up an extra Shrink(12, 1) of the text rectangle before the
				// image slot is placed.
				if (Sortable)
				{
					eHeaderTextRect = eHeaderTextRect.Shrink(12, 1);
				}
				switch(ImageAlign)
				{
					case System.Windows.Forms.HorizontalAlignment.Left:
						// Left: an 18-pixel-wide slot at the left edge holds the centred image,
						// then the text area is moved past that slot.
						Rectangle eRect1 = new Rectangle(eHeaderTextRect.Location, new Size(18, eHeaderTextRect.Height));
						e.Graphics.DrawImageUnscaled(eImage, PELMETRAGraphics.CenterInRectangle(eImage.Size, eRect1));
						eHeaderTextRect = eHeaderTextRect.ShiftShrink(18, 0);
						break;
					case System.Windows.Forms.HorizontalAlignment.Center:
						// Center: the image is centred on the whole text rectangle, which is not
						// reduced, so any text is drawn over the same area.
						e.Graphics.DrawImageUnscaled(eImage, PELMETRAGraphics.CenterInRectangle(eImage.Size, eHeaderTextRect));
						break;
					case System.Windows.Forms.HorizontalAlignment.Right:

						// Right: the 18-pixel slot is shifted by Width - 18, so for a 100-pixel
						// rectangle the slot starts 82 pixels in.
						Rectangle eRect3 = new Rectangle(eHeaderTextRect.Location, new Size(18, eHeaderTextRect.Height)).Shift(eHeaderTextRect.Width - 18, 0);

						e.Graphics.DrawImageUnscaled(eImage, PELMETRAGraphics.CenterInRectangle(eImage.Size, eRect3));
						eHeaderTextRect = eHeaderTextRect.Shrink(18, 0);

						break;
				}
				// Text is drawn only when non-empty; Left adds TextFormatFlags.Default, which sets
				// no bit, so left alignment comes from the flags' default.
				if (Text != "")
				{
					Rectangle eHeaderTextRect2 = eHeaderTextRect;
					TextFormatFlags eFlags2 = TextFormatFlags.VerticalCenter;
					switch (TextAlign)
					{
						case HorizontalAlignment.Left:
							eFlags2 |= TextFormatFlags.Default;
							break;
						case HorizontalAlignment.Center:
							eFlags2 |= TextFormatFlags.HorizontalCenter;
							break;
						case HorizontalAlignment.Right:
							eFlags2 |= TextFormatFlags.Right;
							break;
					}
					PELMETRAGraphics.DrawText(e.Graphics, Text, yListView.Font, e.ForeColor, eHeaderTextRect2, eFlags2);
				}
			}
			else
			{
				// Without an image the event's own text drawing is used, centred vertically.
				e.DrawText(TextFormatFlags.VerticalCenter);
			}
			// Drawn in both branches, on the bounds moved up by one pixel.
			PELMETRAGraphics.PELMETRADrawLineBottom(e.Graphics, Color.WhiteSmoke, e.Bounds.Shift(0, -1));
		}
		#endregion #region CheckBoxTyp

	}
}

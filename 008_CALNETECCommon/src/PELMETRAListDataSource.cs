using System;
using System.ComponentModel;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Linq;
using System.Data;

namespace CALNETEC.Common
{
    // ################################################
    // ### C O N V E R S I O N S
    // ################################################
    /// <summary> Extensions for PELMETRAListDataSource / Conversions from / to PELMETRAListDataSource </summary>
    public static class PELMETRAListDataSourceExtensions

    {
        /// <summary> convert to AnnotatedList </summary>
        /// <param name="yDS"></param>
        /// <returns></returns>
        public static AnnotatedList ToAnnotatedList(this PELMETRAListDataSource yDS)
        {
            AnnotatedList ret = new AnnotatedList();

            // Image key, key and checked state are not carried over to the annotated list; only
            // name, description and tag survive.
            foreach (PELMETRAListDataItem item in yDS)
                ret.Add(new AnnotatedListItem(item.Name, item.Description, item.Tag));
            return ret;
        }
        /// <summary> convert to PELMETRAListDataSource </summary>
        /// <param name="yAnnotatedList"></param>
        /// <param name="yImageKeyName"></param>
        /// <returns></returns>
        public static PELMETRAListDataSource ToPELMETRAListDataSource(this AnnotatedList yAnnotatedList, string yImageKeyName = "")
        {
            return new PELMETRAListDataSource(yAnnotatedList, yImageKeyName);
        }
        /// <summary> convert IE2KListDataItem to IAnnotatedListItem </summary>
        /// <param name="yItem"></param>
        /// <returns></returns>
        public static AnnotatedListItem ToAnnotatedListItem(this IE2KListDataItem yItem)
        {
            return new AnnotatedListItem(yItem.Name, yItem.Description, yItem.Tag);
        }
        public static Guid[] ExtractIDs(this PELMETRAListDataSource yDS)
        {
            List<Guid> ret = new List<Guid>();

            foreach (PELMETRAListDataItem item in yDS)
            {
                // Only Guid tags are collected; items with other or null tags are skipped, so the
                // result can be shorter than the list.
                if (item.Tag is Guid)
                {
                    Guid id = (Guid)item.Tag;
                    ret.Add(id);
                }
            }
            return ret.ToArray();
        }
    }

    // ################################################
    // ### S E L E C T I O N   L I S T   C O N F I G
    // ################################################
    /// <summary> Selection list configuration for dialogs </summary>
    [Serializable]
    public class PELMETRAListDataSource : System.Collections.Generic.List<PELMETRAListDataItem>


    {
        // ------------------------------------------------
        // --- S E L E C T I O N   L I S T   C O N F I G
        // ------------------------------------------------
        // backing field
        // ------------------------------------------------
        // service class for managing the format of the item dropdown text
        private PELMETRAListDataSourceFormat _formatDropDownText;
        private PELMETRAListDataSourceFormat _formatListBoxText;


        // ------------------------------------------------
        /// <summary>
        /// Selection list configuration for dialogs
        /// </summary>
        [Serializable]
        public class PELMETRASelectionListConfig
        {
            private int _columnNameDefaultWidth = 150;
            private int _columnImageDefaultWidth = 30;
            private int _columnDescriptionDefaultWidth = 150;
            private bool _gridLines = true;
            private bool _useImageColumn = true;
            private bool _useDescriptionColumn = true;

            /// <summary>
            /// default width of the name column
            /// </summary>
            public int ColumnNameDefaultWidth { get => _columnNameDefaultWidth; set => _columnNameDefaultWidth = value; }

            /// <summary>
            /// default width of the image column
            /// </summary>
            public int ColumnImageDefaultWidth { get => _columnImageDefaultWidth; set => _columnImageDefaultWidth = value; }

            /// <summary>
            /// default width of the description column
            /// </summary>
            public int ColumnDescriptionDefaultWidth { get => _columnDescriptionDefaultWidth; set => _columnDescriptionDefaultWidth = value; }

            /// <summary>
            /// show grid lines in listview
            /// </summary>
            public bool GridLines { get => _gridLines; set => _gridLines = value; }

            /// <summary>
            /// show image column in listview
            /// </summary>
            public bool UseImageColumn { get => _useImageColumn; set => _useImageColumn = value; }

            /// <summary>
            /// show description column in listview
            /// </summary>
            public bool UseDescriptionColumn { get => _useDescriptionColumn; set => _useDescriptionColumn = value; }
        }

        // ------------------------------------------------
        // --- S T A T I C   F R O M 
        // ------------------------------------------------
        /// <summary> Static method for create a filled PELMETRAListDataSource from PELMETRANameValuePairs, the name is used as name and tag, the value as image key name
        /// This method add all elements to list
        /// </summary>
        /// <param name="yNVPs"></param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromStringAndImageKeyList(params PELMETRANameValuePair[] yNVPs)

        {
            var ret = new PELMETRAListDataSource();

            foreach (var item in yNVPs)

                ret.AddItem(item.Name, "", item.Name,  item.Value);

            return ret;
        }
        /// <summary>
        /// Static method for create and fill a new instance of PELMETRAListDataSource from strings
        /// This method add all elements to list
        /// </summary>
        /// <param name="yStrings"></param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromStringList(params string[] yStrings)

        {
            var ret = new PELMETRAListDataSource();

            ret. LoadFromStringList(yStrings);
            return ret;
        }
        /// <summary>
        /// Static method for create and fill a new instance of PELMETRAListDataSource from strings, the tag is the index
        /// This method add all elements to list
        /// </summary>
        /// <param name="yStrings"></param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromStringListIndexed(params string[] yStrings)

        {
            var ret = new PELMETRAListDataSource();

            ret.LoadFromStringListIndexed(yStrings);
            return ret;
        }

        /// <summary>
        /// Static method for create and fill a new instance of PELMETRAListDataSource from tags
        /// This method add all elements to list
        /// </summary>
        /// <param name="yTags"></param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromTagsList(params object[] yTags)

        {
            var ret = new PELMETRAListDataSource();

            ret.LoadFromTagsList(yTags);
            return ret;
        }
        /// <summary> convert all or partial entries of an enumerable to an PELMETRAListDataSource</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ySkip">enumerable entries to skip</param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromEnum <T> (params T[] ySkip)
        {
            var ret = new PELMETRAListDataSource();

            ret.LoadFromEnum(ySkip);
            return ret;
        }
        public static PELMETRAListDataSource FromEnum(Enum yEnum, params int[] ySkip)
        {
            var ret = new PELMETRAListDataSource();

            ret.LoadFromEnum(yEnum, ySkip);
            return ret;
        }



        // --- From NOP (name, object/tag pair) or NVP (name, value/description pair)

        /// <summary>Static method for create and fill a new instance of PELMETRAListDataSource from member PelmetraNameObjectPairs </summary>
        /// <param name="yNOPs">Source items comes from list of PelmetraNameObjectPairs</param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromPELMETRANameObjectPairs(params PELMETRANameObjectPair[] yNOPs)
        {
            var ret = new PELMETRAListDataSource();

            foreach (var item in yNOPs)
                ret.AddItem(item.Name, "", item);

            return ret;
        }
        /// <summary> Static method for create and fill a new instance of PELMETRAListDataSource from member PelmetraNameObjectPairs </summary>
        /// <param name="yNOPs">Source items comes from list of PelmetraNameObjectPairs</param>
        /// <param name="yImageKeyName"></param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromPELMETRANameObjectPairs(PELMETRANameObjectPair[] yNOPs, string yImageKeyName = "")
        {
            var ret = new PELMETRAListDataSource();

            foreach (var item in yNOPs)
                ret.AddItem(item.Name, "", item, yImageKeyName);

            return ret;
        }
        /// <summary> Static method for create and fill a new instance of PELMETRAListDataSource from member PelmetraNameObjectPairs </summary>
        /// <param name="yNOPs">Source items comes from list of PelmetraNameObjectPairs</param>
        /// <param name="yImageKeyName"></param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromPELMETRANameObjectPairs(PELMETRANameObjectPairCollection yNOPs, string yImageKeyName = "")
        {
            var ret = new PELMETRAListDataSource();

            foreach (var item in yNOPs.GetElements())
                ret.AddItem(item.Name, "", item, yImageKeyName);

            return ret;
        }

        // --- From PELMETRANameValuePair

        /// <summary> Static method for create and fill a new instance of PELMETRAListDataSource from member PelmetraNameValuePairs </summary>
        /// <param name="yNVPs">Source items comes from list of PelmetraNameValuePairs</param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromPELMETRANameValuePairs(params PELMETRANameValuePair[] yNVPs)
        {
            var ret = new PELMETRAListDataSource();

            foreach (var item in yNVPs)
                ret.AddItem(item.Name, "", item);

            return ret;
        }
        /// <summary> Static method for create and fill a new instance of PELMETRAListDataSource from member PelmetraNameValuePairs</summary>
        /// <param name="yNVPs">Source items comes from list of PelmetraNameValuePairs</param>
        /// <param name="yImageKeyName">Set the image key name for all items</param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromPELMETRANameValuePairs(PELMETRANameValuePair[] yNVPs, string yImageKeyName = "")
        {
            var ret = new PELMETRAListDataSource();

            foreach (var item in yNVPs)
                ret.AddItem(item.Name, "", item, yImageKeyName);

            return ret;
        }
        /// <summary> Static method for create and fill a new instance of PELMETRAListDataSource from member PelmetraNameValuePairs</summary>
        /// <param name="yNVPs">Source items comes from list of PelmetraNameValuePairs</param>
        /// <param name="yImageKeyName">Set the image key name for all items</param>
        /// <returns></returns>
        public static PELMETRAListDataSource FromPELMETRANameValuePairs(PELMETRANameValuePairCollection yNVPs, string yImageKeyName = "")
        {
            var ret = new PELMETRAListDataSource();

            foreach (var item in yNVPs.GetElements())
                ret.AddItem(item.Name, "", item, yImageKeyName);

            return ret;
        }

        /// <summary> Service class containing configuration for dialogs </summary>
        public PELMETRASelectionListConfig ConfigJIT
        {
            // The config is created on first read, so merely reading ConfigJIT makes HasConfig
            // return true; check HasConfig first when the default should be told apart from an
            // explicit setting.
            get
            {
                if (_config == null)
                    _config = new PELMETRASelectionListConfig();

                return _config;
            }
        }

        /// <summary> Get true, if config(JIT) is used </summary>
        public bool HasConfig
        {
            get => _config != null;
        }

        // backing field for JIT
        private PELMETRASelectionListConfig _config;

        /// <summary> Service class for managing the format of the item dropdown text </summary>
        public PELMETRAListDataSourceFormat FormatDropDownText { get => _formatDropDownText; set => _formatDropDownText = value; }
        /// <summary> Service class for managing the format of the item listbox text </summary>
        public PELMETRAListDataSourceFormat FormatListBoxText { get => _formatListBoxText; set => _formatListBoxText = value; }

        /// <summary> return true, if any items has an image key </summary>
        /// <returns></returns>
        public bool HasAnyImagesDefined()
        {
            foreach (var item in this)
            {
                // Compares with "" only, so a null image key counts as defined.
                if (item.ImageKeyName != "")
                    return true;
            }
            return false;
        }
        public bool HasAnyDescriptions => this.Any(item => item.Description != "");
        public bool HasAnyImageKeyNames => this.Any(item => item.ImageKeyName != "");

        public void SetAllImageKeyNames(string yImagKeyName)
        {
            foreach (var item in this)
            {
                item.ImageKeyName = yImagKeyName;
            }
        }
        public void SetAllChecked(bool yChecked)
        {
            foreach (var item in this)
            {
                item.Checked = yChecked;
            }
        }

        /// <summary> Check if yIndex is greater or equal 0 and smaller as Count</summary>
        /// <param name="yIndex"></param>
        /// <returns></returns>
        public bool ContainsIndex(int yIndex)
        {
            if (yIndex >= 0  && yIndex < Count)
                return true;

            return false;
        }


        /// <summary>
        /// find index of element by tag which is type of T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="yValue"></param>
        public int IndexOfTag<T>(T yValue)
        {
            for (int i = 0; i < Count; i++)
            {
                // Only items whose tag is a T are compared; an item with a mismatched or null tag
                // never matches.
                if (this[i].Tag is T && object.Equals(this[i].Tag, yValue))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// find the item with the name
        /// </summary>
        /// <param name="yName">the name of the item</param>
        public int IndexOfName(string yName)

        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == yName)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// find the item with the description
        /// </summary>
        /// <param name="yDescription">the description of the item</param>
        public int IndexOfDescription(string yDescription)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Description == yDescription)
                    return i;
            }
            return -1;
        }

        /// <summary>Fluent gettetr for a deep cloned object of PELMETRAListDataSource</summary>
        /// <returns></returns>
        public PELMETRAListDataSource GetDeepClone()
        {
            // Cloning goes through serialization, so every tag stored in an item must be
            // serializable or the clone fails; this is also why the item, format and config types
            // carry [Serializable].
            return DeepCloner.CloneWithSerialize(this);
        }
        /// <summary> Handler / Event Handler for get image for an item in listview which has german name -> do this 
        /// for the formsdesigner help. this function is overwritanle by this->base
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnGetImageForListDataItem(PELMETRAListDataItemEventArgs e)
        {
        }
        /// <summary> Constructor </summary>
        public PELMETRAListDataSource()
        {
        }
        /// <summary> Constructor from annotated list </summary>
        /// <param name="yAnnotatedList"></param>
        /// <param name="yImageKeyName"></param>
        public PELMETRAListDataSource(IAnnotatedList yAnnotatedList, string yImageKeyName = "") : this()

        {
            this.LoadFromAnnotatedList(yAnnotatedList, yImageKeyName);
        }


        /// <summary> Constructor from annotated list </summary>
        /// <param name="yAnnotatedList"></param>
        /// <param name="yImageKeyName"></param>
        public PELMETRAListDataSource(AnnotatedList yAnnotatedList, string yImageKeyName = "") : this()

        {
            this.LoadFromAnnotatedList(yAnnotatedList, yImageKeyName);
        }
        /// <summary>
        /// Constructor with any array with special datastructure, see LoadFromArray for more details
        /// </summary>
        /// <param name="array"></param>
        public PELMETRAListDataSource(System.Array array)
            : this()
        {
            LoadFromArray(array);
        }
        /// <summary>     
        /// Add def annotated list to list data source.
        /// </summary>
        /// <param name="yIAnnotatedList"></param>
        /// <param name="yImageKeyName"></param>
        public void LoadFromAnnotatedList(IAnnotatedList yIAnnotatedList, string yImageKeyName = "")
        {
            this.Clear();
            foreach (IAnnotatedListItem item in yIAnnotatedList)
                AddALI(item, yImageKeyName);

        }
        /// <summary>     
        /// Add def annotated list to list data source.
        /// </summary>
        /// <param name="yAnnotatedList"></param>
        /// <param name="yImageKeyName"></param>
        public void LoadFromAnnotatedList(AnnotatedList yAnnotatedList, string yImageKeyName = "")
        {
            this.Clear();
            foreach (IAnnotatedListItem item in yAnnotatedList)
                AddALI(item, yImageKeyName);

        }
        /// <summary>     
        /// Fill list data source with any array.
        /// Inner data structure:
        /// 2-dimensional array like 
        /// </summary>
        /// <remarks>
        /// new object[,] { { "Name1", "Des1" }, { "Name2", "Des2" }, ... )
        /// new object[,] { { "Name1", "Des1", "Tag1" }, { "Name2", "Des2", "Tag2" }, ... )
        /// </remarks>
        public void LoadFromArray(System.Array yArray)
        {
            // Loading replaces the content; all Load methods clear first, so calling one twice
            // never duplicates entries.
            this.Clear();
            // GetUpperBound(0) is inclusive, hence "<="; an empty array leaves the list cleared
            // and empty. ToString on a null cell throws a NullReferenceException.
            for (int i = 0; i <= yArray.GetUpperBound(0); i++)
            {
                // Rank is tested on every row; a one-dimensional array gives one item per element
                // with the element text as name and no tag. Arrays of rank 3 or more go to the
                // two-dimensional branch and GetValue(i, n) throws for them.
                if (yArray.Rank == 1)
                    // 1-dimensional
                    this.Add(new PELMETRAListDataItem(yArray.GetValue(i).ToString(), "" , null ));
                else
                {
                    // Column count decides the constructor: upper bound 3 or more means name,
                    // description, tag and image key (extra columns are ignored); exactly 2 means
                    // name, description, tag; otherwise only columns 0 and 1 are read. A
                    // two-dimensional array with a single column has upper bound 0 and still reads
                    // column 1, which throws.
                    if (yArray.GetUpperBound(1) >= 3)
                        this.Add(new PELMETRAListDataItem(yArray.GetValue(i, 0).ToString(), yArray.GetValue(i, 1).ToString(), yArray.GetValue(i, 2), yArray.GetValue(i, 3).ToString()));
                    else if(yArray.GetUpperBound(1) == 2)
                        this.Add(new PELMETRAListDataItem(yArray.GetValue(i, 0).ToString(), yArray.GetValue(i, 1).ToString(), yArray.GetValue(i, 2) ));
                    else
                        this.Add(new PELMETRAListDataItem(yArray.GetValue(i, 0).ToString(), yArray.GetValue(i, 1).ToString(), null));
                }
            }
        }

        /// <summary> Add items from list of strings as name -> name / tag</summary>
        /// <param name="yStrings"></param>
        public void LoadFromStringList(params string[] yStrings)
        {
            this.Clear();
            foreach (string item in yStrings)
                AddItem(item, "", item);
        }
        /// <summary> Add items from list of strings as name -> name / index as tag</summary>
        /// <param name="yStrings"></param>
        public void LoadFromStringListIndexed(params string[] yStrings)
        {
            this.Clear();
            int i = 0;
            // Tags are the zero-based positions 0, 1, 2, ... boxed as int, so IndexOfTag<int> or
            // GetNameByTag(2) find the third string.
            foreach (string item in yStrings)
                AddItem(item, "", i++);
        }
        /// <summary>
        /// Add items from list of tags -> name / tag
        /// </summary>
        /// <param name="yTags"></param>
        public void LoadFromTagsList(params object[] yTags)
        {
            this.Clear();
            foreach (object item in yTags)
                AddItem(item.ToString(), "", item);
        }


        /// <summary> load items from any enumerable </summary>
        /// <typeparam name="T">TIP: call with LoadFromEnum(*,val1, val2,etc.) for skip values</typeparam>
        /// <param name="ySkip">enum values to skip</param>
        public void LoadFromEnum<T>(params T[] ySkip)
        {
            this.Clear();
            // Enum.GetValues returns values sorted by their underlying number, so items appear in
            // numeric order, not declaration order; aliases with the same number each produce an
            // item, all named by the first matching name from ToString.
            foreach (T t in Enum.GetValues(typeof(T)))
            {
                bool found = true;
                foreach (T skip in ySkip)
                {
                    // Skip values are compared with Equals, so they must be of the same enum type
                    // T; each candidate scans the whole skip array, which is fine for the short
                    // lists passed here.
                    if (t.Equals(skip))
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                    this.AddItem(t.ToString(), typeof(T).Name + "." + t.ToString(), t);
            }
        }

        /// <summary> load items from any enumerable in object form </summary>
        /// <param name="yEnum">The enmerable</param>
        /// <param name="ySkip">Values to skip in Int format</param>
        public void LoadFromEnum(Enum yEnum, params int[] ySkip)
        {
            this.Clear();
            // Only the runtime type of yEnum matters here; its own value is not used, so any
            // member of the enum can be passed in.
            foreach (Enum t in Enum.GetValues(yEnum.GetType()))
            {
                bool found = true;
                foreach (int skip in ySkip)
                {
                    // Convert.ToInt32 throws OverflowException for enums whose underlying type
                    // holds values outside the int range, e.g. a large ulong-based enum.
                    if (Convert.ToInt32(t) == skip)
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                    this.AddItem(t.ToString(), yEnum.GetType().Name + "." + t.ToString(), t);
            }
        }
        /// <summary> Add one item and return the def item by name, description and tag
        /// </summary>
        /// <param name="yName">item name</param>
        /// <param name="yDescription">item Description</param>
        /// <param name="yTag">associated tag</param>
        /// <param name="yImageKeyName"></param>
        /// <returns></returns>
        public PELMETRAListDataItem AddItem(string yName, string yDescription, object yTag, string yImageKeyName = "")
        {
            PELMETRAListDataItem item = new PELMETRAListDataItem(yName, yDescription, yTag, yImageKeyName);
            Add(item);
            return item;
        }
        public PELMETRAListDataItem AddALI(IAnnotatedListItem yALI, string yImageKeyName = "")
        {
            PELMETRAListDataItem item = new PELMETRAListDataItem(yALI.Name, yALI.Description, yALI.Tag, yImageKeyName);
            Add(item);
            return item;
        }

        /// <summary> Add one item and return the def item
        /// </summary>
        /// <param name="yLDI">the item</param>
        /// <returns></returns>
        public PELMETRAListDataItem AddItem(PELMETRAListDataItem yLDI)
        {
            // The parameter already has this type, so the cast always yields the same reference;
            // the caller's item is added, not a copy.
            PELMETRAListDataItem item = yLDI;

            Add(item);
            return item;
        }

        /// <summary> Add one item and return the def item, a new item is created if yLDI is no PELMETRAListDataItem
        /// </summary>
        /// <param name="yLDI">the item</param>
        /// <returns></returns>
        public PELMETRAListDataItem AddItem(IE2KListDataItem yLDI)
        {
            // An existing PELMETRAListDataItem is added by reference, so later changes through
            // either reference affect the list; other implementations are copied into a new item
            // and lose key and checked state.
            PELMETRAListDataItem item = yLDI as PELMETRAListDataItem;
            if (item == null)
                item = new PELMETRAListDataItem(yLDI.Name, yLDI.Description, yLDI.Tag, yLDI.ImageKeyName);
            Add(item);
            return item;
        }

        /// <summary> Get a item by a value comparison with its tag member</summary>
        /// <param name="yTag"></param>
        /// <returns></returns>
        public PELMETRAListDataItem GetItemByTag(object yTag)
        {
            // Tags are compared with object.Equals, so items with a null tag (as created by
            // LoadFromArray or GetCheckedDataItemShort) are handled; the first
            // matching item in list order wins.
            var find = this.Find(x => object.Equals(x.Tag, yTag));
            // Find already returns null when nothing matches, so both branches return the same
            // value as Find.
            if (find != null)
                return find;
            else
                return null;
        }
        /// <summary> Get a item by a string comparison by its Name member</summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public PELMETRAListDataItem GetItemByName(string yName)
        {
            var find = this.Find(x => x.Name == yName);
            if (find != null)
                return find;
            else
                return null;
        }
        /// <summary> Get the tag of a item by a string comparison by its Name member</summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public T GetTagByName<T>(string yName)
        {
            // Returns default(T) both when no item has the name and when the tag is not a T;
            // callers cannot tell these apart.
            T ret = default(T);
            var find = this.Find(x => x.Name == yName);
            if (find != null)
                ret = find.GetTagAs<T>();

            return ret;
        }
        /// <summary> Get a item name by tag value comparison</summary>
        /// <param name="yTag"></param>
        /// <returns></returns>
        public string GetNameByTag (object yTag)
        {
            var find = this.Find(x => object.Equals(x.Tag, yTag));
            if (find != null)
                return find.Name;
            else
                return "";
        }
        /// <summary> Get a item description by tag value comparison </summary>
        /// <param name="yTag"></param>
        /// <returns></returns>
        public string GetDescriptionByTag(object yTag)
        {
            var find = this.Find(x => object.Equals(x.Tag, yTag));
            if (find != null)
                return find.Description;
            else
                return "";
        }

        /// <summary> Get a item by name / description combination by tag value comparison </summary>
        /// <param name="yTag"></param>
        /// <returns></returns>
        public string GetNameDescriptionByTag(object yTag)
        {
            var find = this.Find(x => object.Equals(x.Tag, yTag));
            if (find != null)
                return find.NameDescription;
            else
                return "";
        }
        /// <summary> Get a item by name property</summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public PELMETRAListDataItem GetByName(string yName)
        {
            return this.Find(x => x.Name == yName);
        }
        /// <summary> Get a item by description property</summary>
        /// <param name="yDescription"></param>
        /// <returns></returns>
        public PELMETRAListDataItem GetByDescription(string yDescription)
        {
            return this.Find(x => x.Description == yDescription);
        }
        /// <summary> Get all names as string array </summary>
        /// <param name="yDistinct"></param>
        /// <returns></returns>
        public string[] GetListNames(bool yDistinct = false)
        {
            if (yDistinct)
            {
                // Uses PELMETRADistinctList to drop repeated names; the non-distinct branch keeps
                // duplicates in list order.
                PELMETRADistinctList<string> ScopeList = new PELMETRADistinctList<string>();
                foreach (var item in this)
                    ScopeList.Add(item.Name);

                return ScopeList.ToArray();
            }
            else
            {
                List<string> ScopeList = new List<string>();
                foreach (var item in this)
                    ScopeList.Add(item.Name);
                return ScopeList.ToArray();
            }

        }


        /// <summary> Get all descriptions as string array </summary>
        /// <param name="yDistinct"></param>
        /// <returns></returns>
        public string[] GetListDescription(bool yDistinct = false)
        {
            if (yDistinct)
            {
                PELMETRADistinctList<string> ret = new PELMETRADistinctList<string>();
                foreach (var item in this)
                    ret.Add(item.Description);

                return ret.ToArray();
            }
            else
            {
                List<string> ret = new List<string>();
                foreach (var item in this)
                    ret.Add(item.Description);
                return ret.ToArray();
            }

        }
    } // class


    // ################################################
    /// <summary> SelectionListDataItem représente un item essentiel, tag contient le type de variable nécessaire </summary>
    [Serializable]
    public class PELMETRAListDataItem : IE2KListDataItem, IComparable, IE2KSelectionListDataItem, IE2KCheckedListDataItem


    {
        /// <summary> Override to string member returns name</summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _name;
        }

        // variables
        private string _name = "";
        private string _description = "";
        private object _tag;
        private string _imageKeyName = "";
        /// <summary>
        /// The default single space gives "Name Description" from NameDescription.
        /// </summary>
        private string _separator = " ";
        /// <summary>
        /// Use for dictionaries
        /// </summary>
        private string _key = "";
        private bool _checked;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yDescription"></param>
        /// <param name="yTag"></param>
        /// <param name="yImageKeyName"></param>
        public PELMETRAListDataItem(string yName, string yDescription, object yTag, string yImageKeyName = "")
        {
            _name = yName;
            _description = yDescription;
            _tag = yTag;
            _imageKeyName = yImageKeyName;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="yKey"></param>
        /// <param name="yName"></param>
        /// <param name="yDescription"></param>
        /// <param name="yImageKeyName"></param>
        /// <param name="yTag"></param>
        /// <param name="yChecked"></param>
        public PELMETRAListDataItem(string yKey, string yName, string yDescription, string yImageKeyName, object yTag, bool yChecked = false )
            {
            _name = yName;
            _description = yDescription;
            _tag = yTag;
            _imageKeyName = yImageKeyName;
            _key = yKey;
            _checked = yChecked;
        }

        /// <summary> Get a e2klistdatasourceitem for checked lists, all fields are preserved except tag and description
        /// </summary>
        /// <param name="yKey"></param>
        /// <param name="yName"></param>
        /// <param name="yChecked"></param>
        /// <returns></returns>
        public static PELMETRAListDataItem GetCheckedDataItemShort(string yKey, string yName, bool yChecked)
        {
            // Description and image key are empty and the tag is null.
            return new PELMETRAListDataItem(yKey, yName, "", "", null, yChecked );
        }
        /// <summary> get a empty PELMETRAListDataItem</summary>
        public static PELMETRAListDataItem Empty
        {
            get
            {
                // A new instance is returned on every read, so changes to one Empty result never
                // affect another.
                return new PELMETRAListDataItem("", "", null, "");
            }
        }

        /// <summary> name of the item</summary>
        public string Name { get => _name; set => _name = value; }
        /// <summary> description of the item </summary>
        public string Description { get => _description; set => _description = value; }
        /// <summary> separator beetween name and description when get name description is called </summary>
        public string Separator { get => _separator; set => _separator = value; }
        /// <summary> returns a string which consists of name concat separator concat description </summary>
        public string NameDescription { get => StringHelpers.Concat(_name, _description, _separator); }
        /// <summary> gets/sets the object to use as tag, type is variable, tag can be null, no check - no copy</summary>
        public object Tag { get => _tag; set => _tag = value; }
        /// <summary>
        /// Imagesoverlay index for image key
        /// </summary>
        public string ImageKeyName { get => _imageKeyName; set => _imageKeyName = value; }

        /// <summary> Item key, normally used for listbox keys </summary>
        public string Key { get => _key; set => _key = value; }

        /// <summary> Is the item checked or not</summary>
        public bool Checked { get => _checked; set => _checked = value; }

        /// <summary> get the value of the tag. The value is converted from object with casting</summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetTagAs <T>()
        {
            T ret = default(T); ;

            // The "is" test makes a null tag or a tag of another type return default(T) instead of
            // throwing an InvalidCastException.
            if (this.Tag is T)
            {
                ret = (T)this.Tag;
            }
            return ret;
        }
        /// <summary> get the value of the tag. The value is converted from object with casting</summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetTagAs<T>(T yDefault)
        {
            // Like the other overload, but the caller chooses the fallback for a missing or
            // mismatched tag.
            T ret = yDefault;

            if (this.Tag is T)
            {
                ret = (T)this.Tag;
            }
            return ret;
        }

        /// <summary> returns the guid value of the tag, convenience function for DD guid values</summary>
        public Guid TagAsID
        {
            get
            {
                if (this.Tag is Guid)
                {
                    return (Guid)this.Tag;
                }
                else
                    return Guid.Empty;
            }
        }

        /// <summary> returns the string value of the tag, convenience function for string values</summary>
        public string TagAsString
        {
            get
            {
                if (this.Tag is String)
                {
                    return (String)this.Tag;
                }
                else
                    return "";
            }
        }

        // implement IComparable
        /// <summary> compare by name, then by description </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public virtual int CompareTo(object obj)
        {
            // Any non-item argument, including null, sorts this item after it by returning 1.
            if (obj is PELMETRAListDataItem item)

            {
                // Name.CompareTo is culture-sensitive and throws when this item's name is null;
                // ties on name fall through to the description.
                int ret = this.Name.CompareTo(item.Name);

                if (ret == 0)
                {
                    ret = this.Description.CompareTo(item.Description);
                }
                return ret;
            }
            return 1;

        }

    }

    // ################################################
    // L I S T
    // ################################################
    /// <summary> EventArgs, can be used for changed item events and overload in subclasses of SelectionListDataSource</summary>
    [Serializable]
    public class PELMETRAListDataItemEventArgs : HandledEventArgs

    {
        private PELMETRAListDataItem _item;
        private int _index;
        private string _imageKeyName = "";

        /// <summary> Constructor for the event argument </summary>
        /// <param name="yItem">A full SelectionListDataItem</param>
        /// <param name="yIndex">The zero based index position in the SellectionListDataSource</param>
        public PELMETRAListDataItemEventArgs(PELMETRAListDataItem yItem, int yIndex)
        {
            _item = yItem;
            _index = yIndex;
        }

        /// <summary> Full item with containing name description and tag members</summary>
        public PELMETRAListDataItem Item
        {
            get
            {
                return _item;
            }
        }

        /// <summary> The index position is zero based</summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary> The image name of an image control which is set on each single item</summary>
        public string ImageKeyName { get => _imageKeyName; set => _imageKeyName = value; }
    }

    /// <summary> Helper class for format the item ddtext or listbox text </summary>
    [Serializable]
    public class PELMETRAListDataSourceFormat

    {
        private PELMETRAListDataSourceFormatType _format;
        private string _separator = " ";
        private string _userDefinedFormatString = "";
        /// <summary> Constructor for a standard format type </summary>
        /// <param name="yStandard"></param>
        public PELMETRAListDataSourceFormat(PELMETRAListDataSourceFormatType yStandard)
        {
            _format = yStandard;
        }

        /// <summary> get the format for the item text including the name description and seperator parts</summary>
        /// <returns></returns>
        public string GetFormatted(PELMETRAListDataItem yItem)
        {
            switch (_format)
            {
                case PELMETRAListDataSourceFormatType.Name:
                    return yItem.Name;

                case PELMETRAListDataSourceFormatType.Description:
                    return yItem.Description;


                case PELMETRAListDataSourceFormatType.NameDescription:
                    return StringHelpers.Concat(yItem.Name, yItem.Description, Separator);


                case PELMETRAListDataSourceFormatType.UserDefined:
                    string tmp;
                    // Placeholders are matched case-insensitively by folding the uppercase form
                    // first, then mapping to positional indexes: "{N}", "{n}" become {0} (name),
                    // "{D}", "{d}" become {1} (description), "{S}", "{s}" become {2} (separator).
                    // Example: "{N}{S}({d})" turns into "{0}{2}({1})" and yields "Red (warm
                    // colour)" for name "Red", description "warm colour" and separator " ".
                    tmp = _userDefinedFormatString.Replace("{N", "{n").Replace("{n", "{0");
                    // This replacement runs after the name mapping, so a "{d" produced by the
                    // earlier step cannot exist; the three letters do not overlap, which keeps the
                    // order of these steps free of interference.
                    tmp = tmp.Replace("{D", "{d").Replace("{d", "{1");
                    tmp = tmp.Replace("{S", "{s").Replace("{s", "{2");
                    // string.Format throws a FormatException on an unbalanced brace or an index
                    // above 2; the catch turns that into a readable message in the list text
                    // instead of an exception during painting or binding.
                    try
                    {
                        return string.Format(tmp, yItem.Name, yItem.Description, Separator);
                    }
                    catch (Exception)
                    {
                        // The returned text shows the already rewritten pattern, so a user sees
                        // {0}/{1}/{2} rather than the letters they typed.
                        return "Fehler in Formatexpression: " + tmp;
                    }

                // Any format value outside the handled cases falls back to the plain name, so an
                // unset or unknown format still produces visible text.
                default:
                    return yItem.Name;
            }
        }


        /// <summary> The format type </summary>
        /// <returns></returns>
        public PELMETRAListDataSourceFormatType Format { get => _format; set => _format = value; }
        /// <summary> the string beetween name and description </summary>
        /// <returns></returns>
        public string Separator { get => _separator; set => _separator = value; }
        /// <summary> user defined format string </summary>
        /// <returns></returns>
        public string UserDefinedFormatString { get => _userDefinedFormatString; set => _userDefinedFormatString = value; }
    }
}

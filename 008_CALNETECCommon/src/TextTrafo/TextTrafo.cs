/*
 * Keeps an ordered list of text substitution rows, each pairing an import text with the text that
 * replaces it, and finds rows by import text while ignoring case and surrounding spaces.
 * TextTrafoTable builds on CollectionBase, so changes made through List pass through its
 * On...Complete hooks. Those hooks keep three hashtables in step with the list and raise the
 * table's events. A row attached to a table reports its own edits back through HandleZeileChanged,
 * which re-keys it under its new import text. Tables and rows can be written to and read from CSV
 * text and XML nodes.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using CALNETEC.Common;

namespace CALNETEC.Common.TextTrafo
{
    #region class TextTrafoZeile
    /// <summary>
    /// One substitution row. While it is attached to a table (its _parent is set by that table's
    /// HandleAdd), any change to either text is reported to the table; a detached row only stores
    /// its values.
    /// </summary>
    [Serializable]
    public sealed class TextTrafoZeile : IXmlNodeSaveable
    {
        private TextTrafoTable _parent = null;
        private string _importText = "";
        private string _trafoText = "";

        #region Konstruktoren
        public TextTrafoZeile()
        {
        }

        public TextTrafoZeile(string yImportText) : this()
        {
            _importText = yImportText;
        }

        public TextTrafoZeile(string yImportText, string yTrafoText) : this(yImportText)
        {
            _trafoText = yTrafoText;
        }
        #endregion Konstruktoren

        #region Objektzugriffsmethoden
        public string ImportText
        {
            get
            {
                return _importText;
            }
            set
            {
                // An unchanged value skips the notification, so assigning the same text neither
                // re-keys the row nor raises ZeileChanged.
                if (_importText != value)
                {
                    _importText = value;
                    OnPropertyChanged("ImportText");
                }
            }
        }

        public string TrafoText
        {
            get
            {
                return _trafoText;
            }
            set
            {
                // Changing only the replacement text also goes through HandleZeileChanged, which
                // re-registers the row under its unchanged key and raises ZeileChanged.
                if (_trafoText != value)
                {
                    _trafoText = value;
                    OnPropertyChanged("TrafoText");
                }
            }
        }

        internal TextTrafoTable Parent
        {
            get
            {
                return _parent;
            }
        }
        #endregion Objektzugriffsmethoden

        #region Private Ctrl-Support-Methoden
        /// <summary>
        /// The property name is not passed on, so the table handles every change the same way. Rows
        /// without a parent, such as new rows or clones, notify no one.
        /// </summary>
        private void OnPropertyChanged(string yPropertyName)
        {
            if (_parent != null)
            {
                _parent.HandleZeileChanged(this);
            }
        }

        /// <summary>
        /// Called by the table on attach and detach, and by HandleZeileChanged to silence
        /// notifications while it temporarily rewrites ImportText.
        /// </summary>
        internal void SetParent(TextTrafoTable yParent)
        {
            _parent = yParent;
        }
        #endregion Private Ctrl-Support-Methoden
 
        #region Export/Import-Methoden
        /// <summary>
        /// Writes one line with the import text and then the replacement text, each followed by a
        /// semicolon. For example, ImportText "Herr" and TrafoText "Mr" give "Herr;Mr;". Values are
        /// written exactly as they are.
        /// </summary>
        public void WriteToCSV(TextWriter yWriter)
        {
            yWriter.WriteLine("{0};{1};", _importText, _trafoText);
        }

        /// <summary>
        /// Assigns the fields directly, so a row that is already in a table is neither re-keyed nor
        /// reported; the table calls this only on fresh rows before adding them. When there is a
        /// single column, the replacement text keeps its previous value, which is "" for a new row.
        /// </summary>
        public void ReadFromCSV(CSVParser yReader)
        {
            _importText = yReader[0];
            if (yReader.ColumnCount > 1)
            {
                //we wan\u2019t deal with comments here
                _trafoText = yReader[1];
            }
        }

        /// <summary>
        /// Reads only the ImportText and TrafoText attributes and ignores any others. A missing
        /// attribute leaves the current value. Like ReadFromCSV, it writes the fields directly
        /// without notifying a parent.
        /// </summary>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            foreach(XmlAttribute yAttr in yNode.Attributes)
            {
                switch(yAttr.LocalName)
                {
                    case "ImportText":
                        _importText = XmlHelper.GetAttributeValue("", yAttr);
                        break;
                    case "TrafoText":
                        _trafoText = XmlHelper.GetAttributeValue("", yAttr);
                        break;
                }
            }
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValueEN("ImportText", _importText, yNode, yDocument);
            XmlHelper.SetAttributeValueEN("TrafoText", _trafoText, yNode, yDocument);
        }
        #endregion Export/Import-Methoden

        #region Interne Methoden
        /// <summary>
        /// The copy has no parent, so assigning its properties here notifies no table. It must be
        /// added to a table before it can be looked up there.
        /// </summary>
        public TextTrafoZeile Clone()
        {
            TextTrafoZeile zeile = new TextTrafoZeile();
            zeile.ImportText = this.ImportText;
            zeile.TrafoText = this.TrafoText;
            return zeile;
        }
        #endregion
    }
    #endregion class

    #region class TextTrafoTable
    /// <summary>
    /// The list order is the order used when writing CSV and XML. The hashtables serve lookups:
    /// _htZeileByUpperImportText maps trimmed, upper-cased import text to a row,
    /// _htImportTextByZeile remembers the import text each row was registered under, and
    /// _htZeilenIndexByZeile holds the list index a row had at insert or set. Rows are keyed by
    /// instance, since TextTrafoZeile defines no equality of its own. If two rows share a key, the
    /// lookup points at the one registered last, and both stay in the list.
    /// </summary>
    [Serializable]
    public class TextTrafoTable : CollectionBase, IXmlNodeSaveable, IDisposable
    {
        private Hashtable _htZeileByUpperImportText = new Hashtable();
        private Hashtable _htImportTextByZeile = new Hashtable();
        private Hashtable _htZeilenIndexByZeile = new Hashtable();
        [NonSerialized]
        private EventHandlerList _events = new EventHandlerList();
        /// <summary>
        /// Each table has its own key objects, which serve only to tell the five events apart
        /// inside _events.
        /// </summary>
        private object _eventKeyZeileAdded = new object();
        private object _eventKeyZeileRemoved = new object();
        private object _eventKeyListeChanged = new object();
        private object _eventKeyListeCleared = new object();
        private object _eventKeyZeileChanged = new object();

        #region Konstruktoren
        public TextTrafoTable()
        {
        }
        #endregion Konstruktoren

        #region Event-Impl
        /// The Event is raised when new item is added.
        public event TextTrafoZeileEventHandler ZeileAdded
        {
            add
            {
                this.Events.AddHandler(this._eventKeyZeileAdded, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyZeileAdded, value);
            }
        }

        /// The Event is raised when item is removed.
        public event TextTrafoZeileEventHandler ZeileRemoved
        {
            add
            {
                this.Events.AddHandler(this._eventKeyZeileRemoved, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyZeileRemoved, value);
            }
        }

        /// The Event is raised when list is changed.
        public event EventHandler ListeChanged
        {
            add
            {
                this.Events.AddHandler(this._eventKeyListeChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyListeChanged, value);
            }
        }

        /// The Event is raised after clear of list is completed.
        public event EventHandler ListeCleared
        {
            add
            {
                this.Events.AddHandler(this._eventKeyListeCleared, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyListeCleared, value);
            }
        }

        /// The Event is raised when an item's value is changed.
        public event TextTrafoZeileEventHandler ZeileChanged
        {
            add
            {
                this.Events.AddHandler(this._eventKeyZeileChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyZeileChanged, value);
            }
        }

        /// <summary>
        /// Recreates the list when _events is null. This is the case in a deserialized copy,
        /// because the field is not serialized, so such a copy starts without any of the original's
        /// handlers.
        /// </summary>
        protected EventHandlerList Events
        {
            get
            {
                if (this._events == null)
                {
                    this._events = new EventHandlerList();
                }
                return this._events;
            }
        }
        #endregion Event-Impl

        #region Objektzugriffsmethoden
        /// <summary>
        /// The key is trimmed and upper-cased before the lookup, so " abc " and "ABC" find the same
        /// row. An unknown key gives null, and a null argument throws when Trim is called.
        /// </summary>
        public TextTrafoZeile this[string yImportText]
        {
            get
            {
                return _htZeileByUpperImportText[yImportText.Trim().ToUpper()] as TextTrafoZeile;
            }
            set
            {
                // The row stored under yImportText is removed only if it is a different instance
                // from value. Value is then added and registered under its own ImportText, not
                // under yImportText.
                TextTrafoZeile yDelZeile = this[yImportText];
                if ((yDelZeile != null)
                && (yDelZeile != value))
                {
                    this.Remove(yDelZeile);
                }
                this.Add(value);
            }
        }

        public TextTrafoZeile this[int yIndex]
        {
            get
            {
                // An index out of range returns null on get and is ignored on set, where
                // CollectionBase itself would throw.
                if ((yIndex >= 0)
                    && (yIndex < this.Count))
                {
                    return List[yIndex] as TextTrafoZeile;
                }
                return null;
            }
            set
            {
                if ((yIndex >= 0)
                    && (yIndex < this.Count))
                {
                    // Goes through OnSetComplete, which swaps the lookup entries and raises the
                    // events.
                    List[yIndex] = value;
                }
            }
        }

        public bool ContainsImportText(string yImportText)
        {
            return this[yImportText] != null;
        }

        /// <summary>
        /// Returns "" both when no row matches and when the matching row has an empty replacement;
        /// ContainsImportText tells the two cases apart.
        /// </summary>
        public string GetTransformTextByImportText(string yImportText)
        {
            TextTrafoZeile zeile = this[yImportText];
            if (zeile != null)
            {
                return zeile.TrafoText;
            }
            return "";
        }

        /// <summary>
        /// Only rows registered by this table are removed, and an unknown row is ignored.
        /// List.Remove then runs OnRemoveComplete, which unregisters the row and raises
        /// ZeileRemoved.
        /// </summary>
        public void Remove(TextTrafoZeile yZeile)
        {
            if (this._htImportTextByZeile.ContainsKey(yZeile))
            {
                List.Remove(yZeile);
            }
        }

        public void RemoveByImportText(string yImportText)
        {
            TextTrafoZeile zeile = this[yImportText];
            if (zeile != null)
            {
                this.Remove(zeile);
            }
        }

        /// <summary>
        /// Re-keys a row after one of its texts changed. The lookups still hold the row under its
        /// old import text, and HandleRemove derives the key from the current ImportText, so the
        /// old text is put back first. Example: a row registered as "abc" is renamed to "xyz". Its
        /// parent is cleared, ImportText is reset to "abc", HandleRemove drops "ABC", ImportText is
        /// set to "xyz", and HandleAdd registers "XYZ" at the recorded index and reattaches the
        /// parent. The row keeps its place in the list; only the lookups change.
        /// </summary>
        internal void HandleZeileChanged(TextTrafoZeile yZeile)
        {
            // A row whose import text is not recorded, or whose old key no longer maps to any row,
            // is left unchanged and raises no event.
            string sOldImportText = this._htImportTextByZeile[yZeile] as string;
            if (sOldImportText != null)
            {
                TextTrafoZeile obsoleteZeile = this._htZeileByUpperImportText[sOldImportText.Trim().ToUpper()] as TextTrafoZeile;
                if (obsoleteZeile != null)
                {
                    // store new text for later
                    string sNewImportText = yZeile.ImportText;
                    // restore old name for fiddling
                    yZeile.SetParent(null);
                    // The parent was cleared just before this, so this assignment does not
                    // re-enter HandleZeileChanged.
                    yZeile.ImportText = sOldImportText;

                    // get index for later insert
                    int index = (int)_htZeilenIndexByZeile[yZeile];

                    // remove old record from TextTrafoTable
                    HandleRemove(yZeile);

                    // restore new name for TextTrafoTable
                    yZeile.ImportText = sNewImportText;

                    // add record to TextTrafoTable again
                    HandleAdd(yZeile, index);

                    // raise event
                    this.OnZeileChanged(yZeile);
                }
            }
        }

        /// <summary>
        /// Goes through CollectionBase, so OnInsertComplete registers the row and raises
        /// ZeileAdded. A row whose key already exists is still appended, and the key lookup then
        /// points at the new row.
        /// </summary>
        public void Add(TextTrafoZeile yZeile)
        {
            List.Add(yZeile);
        }

        /// <summary>
        /// Matches an existing row ignoring case and outer spaces and only updates its replacement
        /// text, which raises ZeileChanged. Otherwise it appends a new row and raises ZeileAdded.
        /// Returns the row in either case.
        /// </summary>
        public TextTrafoZeile Add(string yImportText, string yTrafoText)
        {
            TextTrafoZeile zeile = this[yImportText];

            if (zeile == null)
            {
                // add new record
                zeile = new TextTrafoZeile(yImportText, yTrafoText);
                this.Add(zeile);
            }
            else
            {
                // alter existing
                zeile.TrafoText = yTrafoText;
            }

            return zeile;
        }
        #endregion Objektzugriffsmethoden

        #region Interne Methoden
        public TextTrafoTable Clone()
        {
            return DeepCloner.CloneWithSerialize(this);
        }

        /// <summary>
        /// Copies yTable by writing it to an XML string and reading that string into this table, so
        /// the rows here are built from the text and are not yTable's instances.
        /// </summary>
        public void ImportFrom(TextTrafoTable yTable)
        {
            string sXMLData = XmlHelper.WriteToStringAsXmlDocument(yTable);
            XmlHelper.FillFromStringAsXmlDocument(this, sXMLData);
        }
        #endregion

        #region Export/Import-Methodennn
        /// <summary>
        /// File.Create overwrites an existing file, and the using block closes the stream
        /// afterwards.
        /// </summary>
        public void WriteToCSV(string yPath)
        {
            using (FileStream yStream = File.Create(yPath))
            {
                this.WriteToCSV(yStream);
            }
        }

        /// <summary>
        /// The writer is flushed but not disposed, so the caller's stream stays open for further
        /// use.
        /// </summary>
        public void WriteToCSV(Stream yStream)
        {
            StreamWriter yWriter = new StreamWriter(yStream, StringHelpers.UnserEncoding);
            try
            {
                this.WriteToCSV(yWriter);
            }
            finally
            {
                yWriter.Flush();
            }
        }

        /// <summary>
        /// Writes the rows in list order, one line each, with no header line.
        /// </summary>
        public void WriteToCSV(TextWriter yWriter)
        {
            foreach (TextTrafoZeile zeile in this)
            {
                zeile.WriteToCSV(yWriter);
            }
        }

        public void ReadFromCSV(string yPath, bool yFirstLineColumnNames)
        {
            using (FileStream yStream = File.OpenRead(yPath))
            {
                this.ReadFromCSV(yStream, yFirstLineColumnNames);
            }
        }

        public void ReadFromCSV(Stream yStream, bool yFirstLineColumnNames)
        {
            // The reader is not disposed, so the caller's stream stays open. Because byte order
            // mark detection is enabled, a BOM in the stream overrides
            // StringHelpers.UnserEncoding.
            StreamReader yReader = new StreamReader(yStream, StringHelpers.UnserEncoding, true);
            this.ReadFromCSV(yReader, yFirstLineColumnNames);
        }

        /// <summary>
        /// Replaces the whole content. The table is cleared first, raising ListeCleared and
        /// ListeChanged, and then each parsed line becomes a new row appended through Add, so each
        /// one raises ZeileAdded.
        /// </summary>
        public void ReadFromCSV(TextReader yReader, bool yFirstLineColumnNames)
        {
            CSVParser yParser = new CSVParser(yReader);
            yParser.AutoClose = false;
            yParser.FirstLineColumnNames = yFirstLineColumnNames;
            try
            {
                this.Clear();
                while (yParser.ReadLine())
                {
                    TextTrafoZeile zeile = new TextTrafoZeile();
                    zeile.ReadFromCSV(yParser);
                    this.Add(zeile);
                }
            }
            finally
            {
                yParser.Close();
            }
        }
        #endregion Export/Import-Methodennn

        #region Private Ctrl-Support-Methoden
        /// <summary>
        /// Registers a row in all three lookups and attaches it to this table. The key is the
        /// trimmed, upper-cased ImportText, so a null ImportText throws here. A row already stored
        /// under the same key loses its key entry but stays in the list.
        /// </summary>
        private void HandleAdd(object yZeile, int yIndex)
        {
            TextTrafoZeile newZeile = (yZeile as TextTrafoZeile);
            this._htImportTextByZeile[newZeile] = newZeile.ImportText;
            this._htZeileByUpperImportText[newZeile.ImportText.Trim().ToUpper()] = newZeile;
            this._htZeilenIndexByZeile[newZeile] = yIndex;
            newZeile.SetParent(this);
        }

        /// <summary>
        /// Unregisters a row using the key taken from its current ImportText, which is why
        /// HandleZeileChanged restores the old text before calling this. The key entry is removed
        /// only if it still points at this row, so removing one of two rows that share a key keeps
        /// the other row's entry. The parent is cleared only when it is this table.
        /// </summary>
        private void HandleRemove(object yZeile)
        {
            TextTrafoZeile zeile = (yZeile as TextTrafoZeile);
            string yKeyName = zeile.ImportText.Trim().ToUpper();
            if (this._htImportTextByZeile.ContainsKey(yZeile))
            {
                this._htImportTextByZeile.Remove(yZeile);
            }
            if (this._htZeileByUpperImportText[yKeyName] == zeile)
            {
                this._htZeileByUpperImportText.Remove(yKeyName);
            }
            if (this._htZeilenIndexByZeile.ContainsKey(zeile))
            {
                this._htZeilenIndexByZeile.Remove(zeile);
            }
            if (this == zeile.Parent)
            {
                zeile.SetParent(null);
            }
        }
        #endregion Private Ctrl-Support-Methoden

        #region Überschriebene Methoden
        /// <summary>
        /// Clear does not pass through OnRemoveComplete, so the lookups are emptied here and no
        /// per-row ZeileRemoved is raised. ListeCleared comes before ListeChanged. Cleared rows
        /// keep their parent reference, but their later edits are ignored because they are no
        /// longer in _htImportTextByZeile.
        /// </summary>
        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            this._htImportTextByZeile.Clear();
            this._htZeileByUpperImportText.Clear();
            this._htZeilenIndexByZeile.Clear();
            this.OnListeCleared();
            this.OnListeChanged();
        }

        /// <summary>
        /// Raises ZeileAdded but not ListeChanged; only set and clear raise ListeChanged.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            this.HandleAdd(value, index);
            this.OnZeileAdded((TextTrafoZeile)value, index);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            this.HandleRemove(value);
            this.OnZeileRemoved((TextTrafoZeile)value, index);
        }

        /// <summary>
        /// Reached through the int indexer's setter. Assigning the same instance changes nothing
        /// and raises nothing. Otherwise the old row is unregistered and the new one registered at
        /// the same index, raising ZeileRemoved, ZeileAdded and ListeChanged in that order.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            if (oldValue != newValue) 
            {
                // remove stuff for object, then add new
                this.HandleRemove(oldValue);
                this.OnZeileRemoved((TextTrafoZeile)oldValue, index);

                this.HandleAdd(newValue, index);
                this.OnZeileAdded((TextTrafoZeile)newValue, index);

                this.OnListeChanged();
            }
        }
        #endregion Überschriebene Methoden

        #region IXmlNodeSaveable-Members
        /// <summary>
        /// Clears the table first, then adds one row for each child element named TextTrafoZeile
        /// and ignores other children. List.Add sends each row through OnInsertComplete.
        /// </summary>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            this.Clear();
            foreach (XmlNode yTempNode in yNode.ChildNodes)
            {
                if (yTempNode.LocalName == "TextTrafoZeile")
                {
                    TextTrafoZeile yNewZeile = new TextTrafoZeile();
                    yNewZeile.ReadFromXmlNode(yTempNode);
                    List.Add(yNewZeile);
                }
            }
        }

        /// <summary>
        /// Writes one TextTrafoZeile child node per row in list order, which is the shape
        /// ReadFromXmlNode reads back.
        /// </summary>
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            foreach (TextTrafoZeile yZeile in List)
            {
                XmlNode yNewNode = XmlHelper.CreateSubNode("TextTrafoZeile", yNode, yDocument);
                yZeile.WriteToXmlNode(yNewNode, yDocument);
            }
        }
        #endregion IXmlNodeSaveable-Members

        #region Interface-Impl: IDisposable
        /// <summary>
        /// Releases only the event list; the rows and lookups are left in place.
        /// </summary>
        public void Dispose()
        {
            if (_events != null)
            {
                _events.Dispose();
            }
        }
        #endregion Interface-Impl: IDisposable

        #region EventHandler-Wiring
        /// <summary>
        /// Each raiser fetches the combined delegate for its key and calls it only when at least
        /// one handler is attached.
        /// </summary>
        protected virtual void OnZeileAdded(TextTrafoZeile yZeile, int yIndex)
        {
            TextTrafoZeileEventHandler evtZeileAdded = Events[this._eventKeyZeileAdded] as TextTrafoZeileEventHandler;
            if (evtZeileAdded != null)
            {
                evtZeileAdded(this, new TextTrafoZeileEventArgs(yZeile, yIndex));
            }
        }

        protected virtual void OnZeileRemoved(TextTrafoZeile yZeile, int yIndex)
        {
            TextTrafoZeileEventHandler evtrZeileRemoved = Events[this._eventKeyZeileRemoved] as TextTrafoZeileEventHandler;
            if (evtrZeileRemoved != null)
            {
                evtrZeileRemoved(this, new TextTrafoZeileEventArgs(yZeile, yIndex));
            }
        }

        protected virtual void OnListeChanged()
        {
            EventHandler evtListeChanged = Events[this._eventKeyListeChanged] as EventHandler;
            if (evtListeChanged != null)
            {
                evtListeChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnListeCleared()
        {
            EventHandler evtListeCleared = Events[this._eventKeyListeCleared] as EventHandler;
            if (evtListeCleared != null)
            {
                evtListeCleared(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The reported index is the one recorded when the row was inserted or set, or -1 when the
        /// row is no longer registered.
        /// </summary>
        protected virtual void OnZeileChanged(TextTrafoZeile yZeile)
        {
            TextTrafoZeileEventHandler evtZeileChanged = Events[this._eventKeyZeileChanged] as TextTrafoZeileEventHandler;
            if (evtZeileChanged != null)
            {
                int yIndex = -1;
                if (_htZeilenIndexByZeile.ContainsKey(yZeile))
                {
                    yIndex = (int)_htZeilenIndexByZeile[yZeile];
                }
                evtZeileChanged(this, new TextTrafoZeileEventArgs(yZeile, yIndex));
            }
        }
        #endregion EventHandler-Wiring
    }
    #endregion class

    #region SpezialEventhandler-Support
    /// <summary>
    /// Carries the affected row and its list index, where -1 means that no index is known.
    /// </summary>
    [Serializable]
    public class TextTrafoZeileEventArgs
    {
        private TextTrafoZeile _zeile;
        private int _index = -1;

        public TextTrafoZeileEventArgs(TextTrafoZeile yZeile, int yIndex)
        {
            _zeile = yZeile;
            _index = yIndex;
        }

        public TextTrafoZeile Zeile
        {
            get
            {
                return _zeile;
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
        }
    }
    #endregion Spezialzeithandler
}

/*
 * Wraps the Windows Forms clipboard in static methods that do nothing when CLIPBOARDENABLED is
 * off, and most of them log and swallow any exception instead of passing it on. Queries about what
 * the clipboard holds (text, text formats, images, the format list) go through CacheIsValid, which
 * reuses or refills one shared ClipboardContainsCache snapshot under _lockObject. Data reads such
 * as GetText, GetData or GetImage go straight to the system clipboard. SetData, SetDataObject,
 * SetText, SetImage and Clear clear the snapshot after writing, so the next query refills it.
 * Business objects travel as a PELMETRADragDropDataObject stored beside a lighter descriptor:
 * Contains checks the descriptor, and GetItemsAs and GetFirstItemsAs unpack the object.
 */
namespace CALNETEC.Windows.Forms.ClipBoard
{
    using System.Threading;
    using System.Collections.Generic;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.DragDrop;

    /// <summary>
    /// The application's ClipBoard. Use ClipBoard instead of System.ModClipBoard.Clipboard!!
    /// PELMETRAClipBoard handles BusinessDataStructures
    /// </summary>
    public static class PELMETRAClipBoard
    {
        /// <summary>
        /// Global switch checked by every wrapper and by the cache fill. When false, setters skip
        /// the clipboard, getters return false, null or an empty string, and a refilled cache stays
        /// all false with no formats.
        /// </summary>
        public static bool CLIPBOARDENABLED = true;

        /// <summary>
        /// Guards every read and write of _cache.
        /// </summary>
        private static object _lockObject = new object();
        /// <summary>
        /// Shared snapshot of the clipboard's contents; null means none exists yet or it was
        /// cleared by a setter or HandleClearCacheNow.
        /// </summary>
        private static ClipboardContainsCache _cache = null;

        /// <summary>
        /// The Maximum age of the cache. Default is 5 seconds. 
        /// Set to zero to disable the cache (or call HandleClearClipboardCache regularly in a Timer) 
        /// </summary>
        public static TimeSpan MaxCacheAge = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Aktuell im Clipboard 
        /// </summary>
        internal static bool CacheIsValid(out ClipboardContainsCache yCache)
        {
            // Set first so the out parameter is null on the false path.
            yCache = null;
            lock (_lockObject)
            {
                // Cutoff for a fresh cache. With the default 5 s, a cache created at t=0 and
                // queried at t=3 s gives cutoff t=-2 s, so it is reused; queried at t=6 s the
                // cutoff is t=1 s, so it is rebuilt. With MaxCacheAge zero the cutoff is the
                // current moment, so almost every query rebuilds the snapshot.
                var yCachedCreatedMaximum = DateTime.Now.Subtract(MaxCacheAge);
                if (_cache != null && _cache.Created >= yCachedCreatedMaximum)
                {
                    yCache = _cache;
                    return true;
                }
                else
                {
                    // Both calls take _lockObject again, which Monitor allows on the same thread.
                    // The lock therefore stays held for the whole clipboard read, including any
                    // retry sleeps in FillFromClipboard, and other threads asking the cache wait.
                    HandleClearCacheNow();
                    HandleFillCacheNow();
                    // HandleFillCacheNow stores whatever snapshot it built; false is returned only
                    // when no cache ended up stored.
                    if (_cache != null)
                    {
                        yCache = _cache;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Public, so callers can force the next cache-backed query to read the clipboard again
        /// instead of a snapshot up to MaxCacheAge old.
        /// </summary>
        public static void HandleClearCacheNow()
        {
            lock (_lockObject)
            {
                _cache = null;
            }
        }

        /// <summary>
        /// The snapshot is built and filled before it is assigned, so _cache only ever points at a
        /// filled object. Called from CacheIsValid, this runs with _lockObject already held.
        /// </summary>
        internal static void HandleFillCacheNow()
        {
            var yCache = new ClipboardContainsCache();
            yCache.FillFromClipboard();
            lock (_lockObject)
            {
                _cache = yCache;
            }
        }

        /// <summary>
        /// Alle derzeit im ClipBoard vorhandenen 'Formate' ermitteln
        /// </summary>
        public static string[] GetFormatsPresent()
        {
            ClipboardContainsCache yCache;
            // A stale or missing cache is refilled here, and the refill itself calls
            // InternGetFormatsPresent, so the direct call below runs only when no cache could be
            // stored.
            if (CacheIsValid(out yCache))
            {
                return yCache.FormatsPresent;
            }

            return InternGetFormatsPresent();
        }

        /// <summary>
        /// Returns one "format:value" string per format on the clipboard. Any exception is logged
        /// and the entries collected up to that point are returned, possibly none.
        /// </summary>
        internal static string[] InternGetFormatsPresent()
        {
            var formats = new List<string>();
            try
            {
                // When disabled, the result is an empty array.
                if (CLIPBOARDENABLED)
                {
                    var yDataObject = System.Windows.Forms.Clipboard.GetDataObject();

                    foreach (string yFormat in yDataObject.GetFormats())
                    {
                        switch (yFormat)
                        {
                            // For these formats the value part is the clipboard data itself
                            // formatted as text, so a clipboard holding the text abc yields
                            // "Text:abc".
                            case "Text":
                            case "Bitmap":
                            case "UnicodeText":
                            case "StringFormat":
                            case "Html":
                            case "Rtf":
                            case "OemText":
                                formats.Add(string.Format("{0}:{1}", yFormat, yDataObject.GetData(yFormat)));
                                break;

                            case "CommaSeparatedValue":
                            case "Dib":
                            case "Dif":
                            case "EnhancedMetafile":
                            case "FileDrop":
                            case "Locale":
                            case "MetafilePict":
                            case "Palette":
                            case "PenData":
                            case "Riff":
                            case "Serializable":
                            case "SymbolicLink":
                            case "Tiff":
                            case "WaveAudio":
                            // The listed names share the default branch with any format not named,
                            // so they add the format with the result of PELMETRAGetDataPresent
                            // instead of the data.
                            default:
                                formats.Add(string.Format("{0}:{1}", yFormat, yDataObject.PELMETRAGetDataPresent(yFormat)));
                                break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return formats.ToArray();
        }

        /// <summary>
        /// Gets the current clipboard TextDataFormat
        /// </summary>
        public static TextDataFormat GetTextDataFormat()
        {
            // Fallback when the clipboard is disabled, holds no text format, or a check throws.
            var yFormat = TextDataFormat.Text;
            try
            {
                if (CLIPBOARDENABLED)
                {
                    // Checked in priority order CSV, Html, Rtf, UnicodeText, Text; the first match
                    // wins. A clipboard holding both Html and UnicodeText yields Html. Each check
                    // goes through the shared cache.
                    if (ContainsText(TextDataFormat.CommaSeparatedValue))
                    {
                        return TextDataFormat.CommaSeparatedValue;
                    }
                    if (ContainsText(TextDataFormat.Html))
                    {
                        return TextDataFormat.Html;
                    }
                    if (ContainsText(TextDataFormat.Rtf))
                    {
                        return TextDataFormat.Rtf;
                    }
                    if (ContainsText(TextDataFormat.UnicodeText))
                    {
                        return TextDataFormat.UnicodeText;
                    }
                    if (ContainsText(TextDataFormat.Text))
                    {
                        return TextDataFormat.Text;
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yFormat;
        }

        /// <summary>
        /// Cache-backed when a snapshot exists; otherwise asks the system clipboard directly.
        /// </summary>
        public static bool ContainsText()
        {
            bool yResult = false;
            try
            {
                ClipboardContainsCache yCache;
                if (CacheIsValid(out yCache))
                {
                    // May report a state up to MaxCacheAge old if the clipboard was changed
                    // outside these setters.
                    return yCache.ContainsText;
                }
                else
                {
                    // Reached only when CacheIsValid stored no cache.
                    if (CLIPBOARDENABLED)
                    {
                        yResult = System.Windows.Forms.Clipboard.ContainsText();
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }


        /// <summary>
        /// True if any of the four checks is true. With |= all four calls run, but each reads the
        /// same snapshot while it is fresh.
        /// </summary>
        public static bool ContainsAnyText()
        {
            bool yResult = false;
            try
            {
                if (CLIPBOARDENABLED)
                {
                    yResult |= ContainsText();
                    yResult |= ContainsText(TextDataFormat.CommaSeparatedValue);
                    yResult |= ContainsText(TextDataFormat.Html);
                    yResult |= ContainsText(TextDataFormat.Rtf);
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }
        /// <summary>
        /// Answer for one TextDataFormat, taken from the per-format flags the snapshot recorded for
        /// every enum value.
        /// </summary>
        public static bool ContainsText(TextDataFormat yTextDataFormat)
        {
            bool yResult = false;
            try
            {
                ClipboardContainsCache yCache;
                if (CacheIsValid(out yCache))
                {
                    return yCache.ContainsTextFormat(yTextDataFormat);
                }
                else
                {
                    if (CLIPBOARDENABLED)
                    {
                        yResult = System.Windows.Forms.Clipboard.ContainsText(yTextDataFormat);
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }

        /// <summary>
        /// Same cache-first, direct-fallback pattern as ContainsText.
        /// </summary>
        public static bool ContainsImage()
        {
            bool yResult = false;
            try
            {
                ClipboardContainsCache yCache;
                if (CacheIsValid(out yCache))
                {
                    return yCache.ContainsImage;
                }
                else
                {
                    if (CLIPBOARDENABLED)
                    {
                        yResult = System.Windows.Forms.Clipboard.ContainsImage();
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }

        /// <summary>
        /// Not cached: asks the system clipboard on every call.
        /// </summary>
        public static bool ContainsData(string format)
        {
            bool yResult = false;
            try
            {
                if (CLIPBOARDENABLED)
                {
                    yResult = System.Windows.Forms.Clipboard.ContainsData(format);
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }
        /// <summary>
        /// Returns null when disabled or when the read throws.
        /// </summary>
        public static System.Object GetData(string format)
        {
            System.Object yResult = null;
            try
            {
                if (CLIPBOARDENABLED)
                {
                    yResult = System.Windows.Forms.Clipboard.GetData(format);
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }
        public static void SetData(string format, System.Object data)
        {
            try
            {
                if (CLIPBOARDENABLED)
                {
                    // The cache is cleared only after the write succeeds; if SetData throws, the
                    // old snapshot stays until it ages out.
                    System.Windows.Forms.Clipboard.SetData(format, data);
                    HandleClearCacheNow();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
        }
        /// <summary>
        /// Returns null when disabled or on failure, so callers must handle null.
        /// </summary>
        public static System.Windows.Forms.IDataObject GetDataObject()
        {
            System.Windows.Forms.IDataObject yResult = null;
            try
            {
                if (CLIPBOARDENABLED)
                {
                    yResult = System.Windows.Forms.Clipboard.GetDataObject();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }
        public static void SetDataObject(System.Object data)
        {
            try
            {
                if (CLIPBOARDENABLED)
                {
                    // After a successful write the snapshot is dropped so the next query reflects
                    // the new data.
                    System.Windows.Forms.Clipboard.SetDataObject(data);
                    HandleClearCacheNow();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
        }
        /// <summary>
        /// copy is passed through to the Windows Forms call, where true keeps the data on the
        /// clipboard after the application exits.
        /// </summary>
        public static void SetDataObject(System.Object data, bool copy)
        {
            try
            {
                if (CLIPBOARDENABLED)
                {
                    System.Windows.Forms.Clipboard.SetDataObject(data, copy);
                    HandleClearCacheNow();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
        }
        /// <summary>
        /// Returns an empty string, not null, when disabled or when the read fails.
        /// </summary>
        public static string GetText()
        {
            string yResult = "";
            try
            {
                if (CLIPBOARDENABLED)
                {
                    yResult = System.Windows.Forms.Clipboard.GetText();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }
        /// <summary>
        /// Reads text in the given format directly, bypassing the cache; empty string on failure.
        /// </summary>
        public static string GetText(System.Windows.Forms.TextDataFormat format)
        {
            string yResult = "";
            try
            {
                if (CLIPBOARDENABLED)
                {
                    yResult = System.Windows.Forms.Clipboard.GetText(format);
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }
        public static void SetText(string text)
        {
            try
            {
                if (CLIPBOARDENABLED)
                {
                    System.Windows.Forms.Clipboard.SetText(text);
                    HandleClearCacheNow();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
        }
        /// <summary>
        /// Writes text in one format, then clears the snapshot so format queries are recomputed.
        /// </summary>
        public static void SetText(string text, System.Windows.Forms.TextDataFormat format)
        {
            try
            {
                if (CLIPBOARDENABLED)
                {
                    System.Windows.Forms.Clipboard.SetText(text, format);
                    HandleClearCacheNow();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
        }

        /// <summary>
        /// Returns null when disabled, when no image is present, or on failure.
        /// </summary>
        public static System.Drawing.Image GetImage()
        {
            System.Drawing.Image yResult = null;
            try
            {
                if (CLIPBOARDENABLED)
                {
                    yResult = System.Windows.Forms.Clipboard.GetImage();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }
        public static void SetImage(System.Drawing.Image image)
        {
            try
            {
                if (CLIPBOARDENABLED)
                {
                    System.Windows.Forms.Clipboard.SetImage(image);
                    HandleClearCacheNow();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
        }
        /// <summary>
        /// Empties the system clipboard and then the snapshot, so the next query sees no formats.
        /// </summary>
        public static void Clear()
        {
            try
            {
                if (CLIPBOARDENABLED)
                {
                    System.Windows.Forms.Clipboard.Clear();
                    HandleClearCacheNow();
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
        }

        /// <summary>
        /// prüft, ob sich aktuell ein PELMETRA Object mit yTypeName im Clipboard befindet
        /// </summary>
        public static bool Contains(string yTypeName)
        {
            // Reads only the descriptor format, not the full data object, and bypasses the cache.
            // False when disabled, when the descriptor is absent or of another type, or on any
            // exception.
            bool yResult = false;
            try
            {
                if (CLIPBOARDENABLED)
                {
                    var yDataObject = System.Windows.Forms.Clipboard.GetDataObject();
                    // The descriptor is the second entry written by SetPELMETRADataObject.
                    if (yDataObject.PELMETRAGetDataPresent("PELMETRADragDropDataObjectDescriptor"))
                    {
                        if (yDataObject.GetData("PELMETRADragDropDataObjectDescriptor") is PELMETRADragDropDataObjectDescriptor yDDODescriptor)
                        {
                            yResult = yDDODescriptor.Contains(yTypeName);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }
        /// <summary>
        /// Liste der Objecte aus dem Clipboard ermitteln, sofern yTypeName vorhanden ist, ansonsten leere Liste
        /// </summary>
        public static T[] GetItemsAs<T>(string yTypeName)
        {
            // Empty when disabled, when the object is absent or of another type, when yTypeName is
            // not in it, or when an exception occurs; a failure inside GetItemsAs leaves the list
            // empty.
            var yResult = new List<T>();
            try
            {
                if (CLIPBOARDENABLED)
                {
                    var yDataObject = System.Windows.Forms.Clipboard.GetDataObject();
                    // Unlike Contains, this reads the full data object stored under its own format
                    // name.
                    if (yDataObject.PELMETRAGetDataPresent("PELMETRADragDropDataObject"))
                    {
                        if (yDataObject.GetData("PELMETRADragDropDataObject") is PELMETRADragDropDataObject yDDO)
                        {
                            if (yDDO.Contains(yTypeName))
                            {
                                // Items are converted by the data object's entry for yTypeName.
                                yResult.AddRange(yDDO[yTypeName].GetItemsAs<T>());
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult.ToArray();
        }
        /// <summary>
        /// 1. Listenobject ermitteln, sofern yTypeName vorhanden ist, ansonsten default(T)
        /// </summary>
        public static T GetFirstItemsAs<T>(string yTypeName)
        {
            // Stays default(T), for example null for reference types or 0 for int, on every path
            // that finds nothing or fails.
            T yResult = default(T); ;
            try
            {
                if (CLIPBOARDENABLED)
                {
                    var yDataObject = System.Windows.Forms.Clipboard.GetDataObject();
                    if (yDataObject.PELMETRAGetDataPresent("PELMETRADragDropDataObject"))
                    {
                        if (yDataObject.GetData("PELMETRADragDropDataObject") is PELMETRADragDropDataObject yDDO)
                        {
                            if (yDDO.Contains(yTypeName))
                            {
                                // Only the first item of the yTypeName entry is converted.
                                yResult = yDDO[yTypeName].GetFirstItemAs<T>();
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
            return yResult;
        }

        /// <summary>
        /// Wraps the items under one type name in a new data object and puts it on the clipboard;
        /// with no items, the object is built with an empty array.
        /// </summary>
        public static void SetItems(string yTypeName, params object[] yItems)
        {
            var yDDO = new PELMETRADragDropDataObject();
            yDDO.AddItems(yTypeName, yItems);
            SetPELMETRADataObject(yDDO);
        }

        /// <summary>
        /// Kopiert den PELMETRADragDropDataObject. 
        /// </summary>
        public static void SetPELMETRADataObject(PELMETRADragDropDataObject yDDO)
        {
            try
            {
                if (CLIPBOARDENABLED)
                {
                    // A fresh DataObject holds two formats: the full business object and a
                    // descriptor built from it, which is what Contains checks.
                    var clipboardDataObject = new System.Windows.Forms.DataObject();
                    clipboardDataObject.SetData("PELMETRADragDropDataObject", yDDO);
                    clipboardDataObject.SetData("PELMETRADragDropDataObjectDescriptor", new PELMETRADragDropDataObjectDescriptor(yDDO)); //only descriptor for Clipboards
                    // Replaces the whole clipboard content with both formats at once.
                    System.Windows.Forms.Clipboard.SetDataObject(clipboardDataObject);
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
            }
        }
        #region " ClipboardCache "

        /// <summary>
        /// Snapshot of which text formats, images and formats the clipboard held when it was
        /// filled; CacheIsValid compares Created to MaxCacheAge to decide when to rebuild it.
        /// </summary>
        [Serializable]
        internal class ClipboardContainsCache
        {
            public ClipboardContainsCache()
            {
            }
            /// <summary>
            /// Set at construction, so the age runs from creation; HandleFillCacheNow fills it
            /// immediately after.
            /// </summary>
            DateTime _created = DateTime.Now; // Reloads after X seconds
            bool _containsText = false;
            bool _containsTextHtml = false;
            bool _containsTextCSV = false;
            bool _containsTextRtf = false;
            bool _containsTextUnicodeText = false;
            bool _containsTextText = false;

            bool _containsImage = false;
            /// <summary>
            /// Empty until filled, so a disabled clipboard yields no formats rather than null.
            /// </summary>
            string[] _formatsPresent = new string[0];
            /// <summary>
            /// One entry per TextDataFormat value after a successful fill, true or false.
            /// </summary>
            readonly HashtableEx<TextDataFormat, bool> _htexContainsTextDataFormat = new HashtableEx<TextDataFormat, bool>();

            /// <summary>
            /// Reads all contains-flags and the format list with up to 10 attempts. On failure it
            /// logs, waits 100 ms and retries, so nine failures add about 900 ms before the last
            /// attempt. If all attempts fail, the exception is logged and the snapshot keeps
            /// whatever was set before the failure.
            /// </summary>
            public void FillFromClipboard()
            {
                try
                {
                    var isAccessError = true;
                    // Attempt counter: decremented before each try, so the loop runs at most 10
                    // times.
                    var reprobation = 10;
                    while (isAccessError && reprobation > 0)
                    {
                        // Reset at the start of each attempt; only the catch below sets it again.
                        isAccessError = false;
                        reprobation--;
                        try
                        {
                            if (PELMETRAClipBoard.CLIPBOARDENABLED)
                            {
                                _containsText = System.Windows.Forms.Clipboard.ContainsText();
                                // Flags are reset on each attempt so values from a failed earlier
                                // attempt do not survive.
                                _htexContainsTextDataFormat.Clear();
                                _containsTextCSV = false;
                                _containsTextHtml = false;
                                _containsTextRtf = false;
                                _containsTextUnicodeText = false;
                                _containsTextText = false;
                                // Every enum value is checked, so ContainsTextFormat can answer
                                // for any format, not just the five with their own fields.
                                foreach (TextDataFormat yFmt in Enum.GetValues(typeof(TextDataFormat)))
                                {
                                    if (System.Windows.Forms.Clipboard.ContainsText(yFmt))
                                    {
                                        _htexContainsTextDataFormat[yFmt] = true;
                                        switch (yFmt)
                                        {
                                            case TextDataFormat.CommaSeparatedValue:
                                                _containsTextCSV = true;
                                                break;
                                            case TextDataFormat.Html:
                                                _containsTextHtml = true;
                                                break;
                                            case TextDataFormat.Rtf:
                                                _containsTextRtf = true;
                                                break;
                                            case TextDataFormat.UnicodeText:
                                                _containsTextUnicodeText = true;
                                                break;
                                            case TextDataFormat.Text:
                                                _containsTextText = true;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        _htexContainsTextDataFormat[yFmt] = false;
                                    }
                                }
                                _containsImage = System.Windows.Forms.Clipboard.ContainsImage();
                                // InternGetFormatsPresent catches its own exceptions, so a failure
                                // there returns a shorter list and does not trigger a retry.
                                _formatsPresent = InternGetFormatsPresent();
                            }
                        }
                        catch (Exception exc)
                        {
                            isAccessError = true;                               // Bei diesem Fehler wird erneut probiert...
                            if (reprobation > 0)
                            {
                                DebugLogE.WriteLine("Fehler beim Clipboard-Zugriff, Reprobation erfolgt.\r\n" + exc.ToString());
                                // Pause before the next attempt.
                                Thread.Sleep(100);
                            }
                            else
                            {
                                // Reached on the tenth failure; the outer catch logs it instead of
                                // letting it leave the method.
                                throw; // Alle Versuche gescheitert
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(exc));
                }
            }
            /// <summary>
            /// Compared with Now minus MaxCacheAge in CacheIsValid.
            /// </summary>
            public DateTime Created
            {
                get { return _created; }
            }

            public bool ContainsText
            {
                get { return _containsText; }
            }
            public bool ContainsTextHtml
            {
                get { return _containsTextHtml; }
            }
            public bool ContainsTextCSV
            {
                get { return _containsTextCSV; }
            }
            public bool ContainsTextRtf
            {
                get { return _containsTextRtf; }
            }
            public bool ContainsTextUnicodeText
            {
                get { return _containsTextUnicodeText; }
            }
            public bool ContainsTextText
            {
                get { return _containsTextText; }
            }
            public bool ContainsImage
            {
                get { return _containsImage; }
            }
            public string[] FormatsPresent
            {
                get { return _formatsPresent; }
            }
            /// <summary>
            /// Reads the flag stored for yTDF during FillFromClipboard; false is the second
            /// argument passed to the HashtableEx indexer.
            /// </summary>
            public bool ContainsTextFormat(TextDataFormat yTDF)
            {
                return _htexContainsTextDataFormat[yTDF, false];
            }

        }
        #endregion

    }
}

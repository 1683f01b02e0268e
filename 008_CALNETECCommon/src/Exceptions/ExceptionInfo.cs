/*
 * Captures an exception as a snapshot that outlives the live exception: its type chain, message,
 * stack traces, thread name, creation time and a table of further property values. The public
 * constructor unwraps aggregate exceptions into a first exception plus sibling snapshots, sets one
 * SQL, web, COM, security or listener flag, snapshots each inner exception recursively under the
 * "InnerExceptionInfo" entry, and removes pointer values from its tables. The snapshot can be
 * rendered as a starred text block, written to and read back from XML, ordered by time, and thrown
 * again, either as the live exception or as an EngineException rebuilt from stored content. The
 * checker classes read the flags and entries through IstEsEine.
 */
using System;
using System.Collections;
using System.Text;
using System.Reflection;
using System.Data.SqlClient;
using System.Net;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security;
using System.Threading;
using System.Security.Permissions;
using System.Xml;
using CALNETEC.Common;
using Newtonsoft.Json;

namespace CALNETEC.Common.Exceptions
{
    /// <summary>
    /// Ordering follows the creation time through CompareTo. The live exception and the checker are
    /// marked NonSerialized, so a deserialized copy keeps only the captured strings, flags and
    /// tables.
    /// </summary>
    [Serializable]
    public class ExceptionInfo : IXmlNodeSaveable, IComparable, IIDTaintedObject
    {
        /// <summary>
        /// One lock shared by every thread that calls GetStackTrace, so only one stack is read at a
        /// time.
        /// </summary>
        private static object _lockObjectStackTrace = new Object();
        private static string _entryAssemblyInfoGlobal = null;

        /// <summary>
        /// Returns the current call stack as text. If reading it throws, a German error text with
        /// the exception message is returned instead, so building a snapshot does not fail at this
        /// step.
        /// </summary>
        public static string GetStackTrace()
        {
            lock (_lockObjectStackTrace)
            {
                try
                {
                    return Environment.StackTrace;
                }
                catch (Exception ex)
                {
                    return "Fehler beim Ermitteln des aktuellen StackTraces!!\r\n" + ex.Message;
                }
            }
        }



        public static string EntryAssemblyInfoGlobal
        {
            get
            {
                string ret = _entryAssemblyInfoGlobal;
                if (ret == null)
                {
                    ret = "<EntryAssemblyUnbekannt>";
                    try
                    {
                        Assembly ass = Assembly.GetEntryAssembly();
                        if (ass != null)
                        {
                            AssemblyName assName = ass.GetName();

                            if (assName != null)
                            {
                                string codebase = StringHelpers.IfNullEmpty(assName.CodeBase);
                                if (StringHelpers.IsNullOrEmptyTrimmed(codebase))
                                {
                                    ret = string.Format("{0}, V{1}", assName.Name, assName.Version);
                                }
                                else
                                {
                                    ret = string.Format("{0}, V{1}, CB:{2}", assName.Name, assName.Version, codebase);
                                }
                            }
                        }
                        // Cached without a lock; two threads racing here compute the same text, so
                        // the last write does no harm.
                        _entryAssemblyInfoGlobal = ret;
                    }
                    catch (Exception ex)
                    {
                        DebugLogE.WriteLine("Fehler beim Ermitteln der Entry-Assembly:\r\n{0}", ex.ToString());
                    }
                }
                return ret;
            }
        }

        private Guid _id = Guid.Empty;
        private string _assemblyName = string.Empty;
        private string[] _baseTypeNames = new string[0];
        private string _message = string.Empty;
        private string _helpLink = string.Empty;
        private string _stackTrace = string.Empty;
        /// <summary>
        /// Property values of the exception plus extra keyed entries such as "InnerExceptionInfo",
        /// "Number", "WebExceptionStatus" and the "SqlCmd…" entries; most accessors and the XML
        /// methods work on this table.
        /// </summary>
        private Hashtable _otherEntries = new Hashtable();
        /// <summary>
        /// Cached key list for OtherEntryNames; AddOtherEntryName resets it to null so the next
        /// read rebuilds it.
        /// </summary>
        private string[] _otherEntryNames;
        private bool _isHasCatchedExceptionsException;
        /// <summary>
        /// Starts as true; only an IEngineException can change it, through ShouldCountAsCatched.
        /// </summary>
        private bool _isRealException = true;
        /// <summary>
        /// Stack of the code that created this snapshot, as opposed to _stackTrace, which holds
        /// where the exception was thrown.
        /// </summary>
        private string _catchedStackTrace = "";
        private bool _wasSqlException;
        private bool _wasWebException;
        private bool _wasCOMException;
        private bool _wasSecurtiyException;
        /// <summary>
        /// Set when the object is created; CompareTo and ToString treat it as the thrown time.
        /// </summary>
        private DateTime _thrown = DateTime.Now;
        private bool _acknowledged;
        private string _threadName = "";
        private string _entryAssemblyInfo = "";
        /// <summary>
        /// Filled only for an EngineException whose ShouldSerialize is true; ThrowIfPossible
        /// rebuilds the exception from it when no live exception is held.
        /// </summary>
        private Hashtable _serializedExceptionContent;
        [NonSerialized]
        private ExceptionInfoChecker _checker;
        /// <summary>
        /// Snapshots of further leaf exceptions of an AggregateException; ToString appends them and
        /// ConsumeSiblings hands them out.
        /// </summary>
        private List<ExceptionInfo> _siblings = new List<ExceptionInfo>();

        /// <summary>
        /// Marked NonSerialized, so it is null after deserialization and after reading from XML;
        /// CanThrow then depends on _serializedExceptionContent alone.
        /// </summary>
        [NonSerialized]
        private Exception _realException;

        /// <summary>
        /// Grundkonstruktor, wird auch für die Deserialisierung verwendet
        /// </summary>
        private ExceptionInfo()
        {
            // Because every constructor chains here, including the nonpublic path Activator uses
            // when reading entries from XML, each instance records the stack at the moment it was
            // made.
            _catchedStackTrace = GetStackTrace();
        }


        /// <summary>
        /// Builds the snapshot in a fixed order: unwrap an aggregate, read engine and serialization
        /// data, set a classification flag, copy the basic fields, copy property values, then add
        /// the web status, the inner exception and the SQL number. Entries put into _otherEntries
        /// before the PropertyGetter call are saved and merged back over its result, and the
        /// entries added after it overwrite any property of the same name.
        /// </summary>
        public ExceptionInfo(Exception yEx)
            : this()
        {
            // An AggregateException is replaced by its first leaf exception and every further leaf
            // becomes a sibling snapshot; e.g. an aggregate of A and B yields a snapshot of A with
            // one sibling for B. If no leaf is found, yEx stays the aggregate itself.
            if (yEx is AggregateException)
            {
                AggregateException aggregateEX = (AggregateException)yEx;
                try
                {
                    IEnumerable<Exception> ieexen = this.DereferenceAggregateException(aggregateEX, new Hashtable());

                    Exception first = null;
                    foreach (Exception ex in ieexen)
                    {
                        if (first == null)
                        {
                            first = ex;
                            yEx = first;
                        }
                        else
                        {
                            this._siblings.Add(new ExceptionInfo(ex));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Unwrapping errors are only logged; the snapshot then continues with whatever
                    // yEx holds at this point.
                    DebugLogE.WriteLine("Fehler im Exception-Handling:\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                }
            }
            // The IEngineException and EngineException checks are separate ifs, so an exception
            // may match both.
            if (yEx is IEngineException)
            {
                _isRealException = ((IEngineException)yEx).ShouldCountAsCatched;
            }
            if (yEx is EngineException)
            {
                EngineException engineEx = ((EngineException)yEx);
                if (engineEx.ShouldSerialize)
                {
                    // The copied content is cleaned of pointer values right away, like the
                    // property table later on.
                    _serializedExceptionContent = new Hashtable();
                    engineEx.GetSerializedContent(_serializedExceptionContent);
                    this.SaeubereHashtablesFromNotSerializables(_serializedExceptionContent, new Hashtable());
                }
            }


            // Written before the property copy; the merge after PropertyGetter puts these two keys
            // back, so they survive even if a property has the same name.
            if (yEx is ISerializableException)
            {
                _otherEntries["ISerializableExceptionContent"] = ((ISerializableException)yEx).GetSerializationInfo();
                _otherEntries["ISerializableExceptionContentType"] = yEx.GetType().FullName;
            }

            // Only the first matching branch sets a flag, so each snapshot carries at most one of
            // these classifications, checked in this order.
            if (yEx is ExceptionListenerHasCatchedExceptionsException)
            {
                _isHasCatchedExceptionsException = true;
            }
            else if (yEx is SqlException) //Es handelt sich um eine SQL-Exception oder um eine eigene SqlException
            {
                _wasSqlException = true;
            }
            else if (yEx is WebException) //Es handelt sich um eine WEB-Exception
            {
                _wasWebException = true;
            }
            else if (yEx is SQLEngineWriteThroughException) //Es handelt sich um eine SQL-Exception oder um eine eigene SqlException
            {
                _wasSqlException = true;
            }
            else if (yEx is COMException) // Es handelt sich um eine COM-Exception
            {
                _wasCOMException = true;
            }
            else if (yEx is SecurityException) // Es handelt sich um eine Sicherheitsexception
            {
                _wasSecurtiyException = true;
            }


            // A new ID for every snapshot; ReadFromXmlNode replaces it with the stored one.
            this._id = Guid.NewGuid();
            _realException = yEx;
            Type exceptionType = yEx.GetType();
            _assemblyName = exceptionType.Assembly.GetName().Name;
            // Collects full type names, most derived first. The stop test runs after each step, so
            // the direct base type is always added: for ArgumentNullException the list is
            // ArgumentNullException, ArgumentException, SystemException, while a direct subclass
            // of Exception gets Exception as its second entry.
            ArrayList baseTypes = new ArrayList();
            baseTypes.Add(exceptionType.FullName);
            Type baseType = exceptionType.BaseType;
            while (baseType != null)
            {
                baseTypes.Add(baseType.FullName);
                baseType = baseType.BaseType;
                if (baseType == typeof(Object) || baseType == typeof(Exception))
                {
                    break;
                }
            }
            _baseTypeNames = baseTypes.ToArray(typeof(string)) as string[];

            // A null message becomes a German placeholder so later formatting never sees null.
            _message = yEx.Message;
            if (_message == null)
            {
                _message = "Die Message war NULL!!!";
            }
            _helpLink = yEx.HelpLink;
            // The name of the thread that builds the snapshot. An empty name becomes a
            // placeholder, while a null name of an unnamed thread stays null.
            _threadName = Thread.CurrentThread.Name;
            if (_threadName == "")
            {
                _threadName = "<Unbekannt>";
            }
            _stackTrace = yEx.StackTrace;
            if (_stackTrace == null)
            {
                _stackTrace = string.Empty;
            }

            // The table filled so far is kept aside because PropertyGetter returns a new table
            // that replaces it. InnerException is excluded from the copy and captured as a
            // snapshot further down.
            Hashtable earlierEntries = _otherEntries;
            _otherEntries = PropertyGetter.GetPropertyValues(yEx
                , PropertyGetter.PropertyFilter.OnlySystemAndCALNETECTypes
                , null
                , new string[] { "InnerException" });
            foreach (DictionaryEntry earlierEntry in earlierEntries)
            {
                _otherEntries[earlierEntry.Key] = earlierEntry.Value;
            }
            // Strips IntPtr and UIntPtr values from the merged table and any dictionaries nested
            // in it.
            this.SaeubereHashtablesFromNotSerializables(_otherEntries, new Hashtable());

            // Both statuses are stored as plain ints, which is the form the WebExceptionStatusCode
            // and WebExceptionHttpStatusCode getters test for; 0 for the HTTP status means no HTTP
            // response was present.
            if (yEx is WebException) //Es handelt sich um eine WEB-Exception
            {
                var webEx = (yEx as WebException);
                if (webEx != null)
                {
                    var wr = webEx.Response as HttpWebResponse;
                    if (wr != null)
                    {
                        _otherEntries["WebExceptionHttpStatus"] = (int)wr.StatusCode;
                    }
                    else
                    {
                        _otherEntries["WebExceptionHttpStatus"] = 0;
                    }

                    _otherEntries["WebExceptionStatus"] = (int)webEx.Status;
                }
            }


            // Recursion builds one snapshot per inner level; MessageRecursive,
            // IsOrHasSecurityException and InnerExceptionInfo walk or read this chain.
            if (yEx.InnerException != null)
            {
                ExceptionInfo iEX = new ExceptionInfo(yEx.InnerException);
                _otherEntries["InnerExceptionInfo"] = iEX;
            }

            // Puts the inner SQL error number under "Number", overwriting any property of that
            // name, so the Number getter and the SQL checks work on the wrapper exception.
            if (yEx is SQLEngineWriteThroughException)
            {
                var weEx = (yEx as SQLEngineWriteThroughException);
                if (weEx != null)
                {
                    var sEx = weEx.InnerException as SqlException;
                    if (sEx != null)
                    {
                        _otherEntries["Number"] = sEx.Number;
                    }
                }
            }
        }

        /// <summary>
        /// Yields a non-aggregate exception once, or the flattened leaves of a nested aggregate,
        /// skipping anything already listed in yHandledExen. The table is shared across the whole
        /// walk, so an exception reached through several branches appears once. As an iterator, it
        /// does nothing until the caller enumerates it.
        /// </summary>
        private IEnumerable<Exception> InternDereferenceAggregateException(Exception yEX, Hashtable yHandledExen)
        {
            if (!yHandledExen.ContainsKey(yEX))
            {
                var aggregateEX = yEX as AggregateException;
                if (aggregateEX != null)
                {
                    foreach (Exception sEX in this.DereferenceAggregateException(aggregateEX, yHandledExen))
                    {
                        yHandledExen[sEX] = null;
                        yield return sEX;
                    }
                }
                else
                {
                    yHandledExen[yEX] = null;
                    yield return yEX;
                }
            }
        }

        /// <summary>
        /// Gathers leaves from InnerException and from InnerExceptions into a list in first-seen
        /// order. An aggregate's InnerException is also the first item of InnerExceptions, so
        /// htThere keeps it from being listed twice.
        /// </summary>
        private IEnumerable<Exception> DereferenceAggregateException(AggregateException yAEX, Hashtable yHandledExen)
        {
            List<Exception> reti = new List<Exception>();
            var htThere = new Hashtable();

            void ReturnIfNotAlreadyReturned(Exception ex)
            {
                if (!htThere.ContainsKey(ex))
                {
                    htThere[ex] = null;
                    reti.Add(ex);
                }
            }

            void ReturnException(Exception subEx)
            {
                foreach (var e in this.InternDereferenceAggregateException(subEx, yHandledExen))
                {
                    ReturnIfNotAlreadyReturned(e);
                }
            }

            if (yAEX.InnerException != null)
            {
                ReturnException(yAEX.InnerException);
            }

            if (yAEX.InnerExceptions != null)
            {
                foreach (Exception ex in yAEX.InnerExceptions)
                {
                    ReturnException(ex);
                }
            }

            return reti;
        }

        /// <summary>
        /// Walks a table and every dictionary nested in it, removing IntPtr and UIntPtr values.
        /// yHTMentionedObjects records each value visited, so shared or cyclic references are
        /// handled once. The keys are copied into a new list first because removing entries while
        /// enumerating Keys would throw.
        /// </summary>
        private void SaeubereHashtablesFromNotSerializables(IDictionary yHT, Hashtable yHTMentionedObjects)
        {
            if (yHT == null)
            {
                return;
            }
            foreach (object key in new ArrayList(yHT.Keys))
            {
                object o = yHT[key];
                if (o != null && !yHTMentionedObjects.Contains(o))
                {
                    yHTMentionedObjects[o] = null;
                    if (o is IntPtr || o is UIntPtr)
                    {
                        yHT.Remove(key);
                    }

                    var ot = o as IDictionary;
                    if (o is IDictionary && o != yHT)
                    {
                        // Nur damit es aufgerufen wird (hat sich einst ein Loop durch einen Verweis auf sich selbst ergeben)
                        this.SaeubereHashtablesFromNotSerializables(ot, yHTMentionedObjects);
                    }
                }
            }
        }


        /// <summary>
        /// Adds each system-typed property of the command under a "SqlCmd" prefix, e.g. CommandText
        /// becomes "SqlCmdCommandText". If reading the command throws, only the failure text is
        /// stored under "SqlCmdMetaException", so this constructor does not fail on that.
        /// </summary>
        public ExceptionInfo(Exception yEx, SqlCommand ySqlCommand)
            : this(yEx)
        {
            if (ySqlCommand != null)
            {
                try
                {
                    IDictionary sqlData = PropertyGetter.GetPropertyValues(ySqlCommand, PropertyGetter.PropertyFilter.OnlySystemTypes, null);
                    foreach (DictionaryEntry entry in sqlData)
                    {
                        string s = entry.Key as string;
                        if (s != null)
                        {
                            _otherEntries["SqlCmd" + s] = entry.Value;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionInfo iEX = new ExceptionInfo(ex);
                    _otherEntries["SqlCmdMetaException"] = iEX.ToString();
                }
            }
        }

        /// <summary>
        /// Liefert einen sonstigen Eintrag
        /// </summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public object GetOtherEntry(string yName)
        {
            // Returns null for unknown names, since Hashtable indexing does not throw on a missing
            // key.
            return _otherEntries[yName];
        }

        #region - Properties ------------------------------------------------

        /// <summary>
        /// Liefert die eindeutige ID dieses Objektes zurück
        /// </summary>
        public Guid ID
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Liefert die in ein SerializationInfo verpackte Exception-Info zurück, falls dies möglich war
        /// </summary>
        public string SerializedExceptionContent
        {
            // Empty unless the stored entry is a string.
            get { return StringHelpers.IfNullEmpty(_otherEntries["ISerializableExceptionContent"] as string); }
        }

        /// <summary>
        /// Liefert den Type des SerializedException-Transportobjektes zurück.
        /// </summary>
        public Type SerializedExceptionContentType
        {
            // Returns null when no type name is stored or Type.GetType cannot resolve it; errors
            // raised while resolving are logged rather than thrown.
            get
            {
                string serTypeName = "";
                try
                {
                    serTypeName = StringHelpers.IfNullEmpty(_otherEntries["ISerializableExceptionContentType"] as string);
                    if (!StringHelpers.IsNullOrEmptyTrimmed(serTypeName))
                    {
                        return Type.GetType(serTypeName);
                    }
                }
                catch (Exception ex)
                {
                    DebugLogE.WriteLine("Fehler beim Erzeugen des Type {0}:\r\n{1}", serTypeName, new ExceptionInfo(ex));
                }
                return null;
            }
        }

        /// <summary>
        /// Erstellt ein entsprechendes ISerializableException-Objekt, falls möglich ist
        /// </summary>
        /// <returns></returns>
        public ISerializableException CreateSerializedException()
        {
            // Looks for a public or nonpublic constructor taking exactly one ExceptionInfo and
            // invokes it with this snapshot. A missing constructor or any invoke failure is logged
            // and null is returned, so callers must handle null.
            ISerializableException ret = null;
            try
            {
                Type type = this.SerializedExceptionContentType;
                if (type != null)
                {
                    ConstructorInfo ci = type.GetConstructor(
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                        null,
                        CallingConventions.ExplicitThis,
                        new Type[] { typeof(ExceptionInfo) }, //Definiert, welcher konstruktor gefunden werden soll
                        null
                    );
                    if (ci != null)
                    {
                        ret = (ISerializableException)ci.Invoke(new object[] { this });
                    }
                    else
                    {
                        throw new MissingMethodException(string.Format("Für den Typ {0} wurde der Konstruktor nicht gefunden, der einen Parameter hat und eine ExceptionInfo verlangt!", type.FullName));
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler beim Erzeugen der ISerializableException:\r\n{0}", new ExceptionInfo(ex));
            }
            return ret;
        }

        /// <summary>
        /// Gibt an, ob die Exception als echte Exception gezählt werden soll
        /// </summary>
        public bool IsRealException
        {
            get { return _isRealException; }
        }

        /// <summary>
        /// Lists every entry key except Message, StackTrace and Number, which ToString prints
        /// elsewhere. The list is cached until AddOtherEntryName clears it, and converting it to
        /// string[] requires each key to be a string.
        /// </summary>
        public string[] OtherEntryNames
        {
            get
            {
                if (_otherEntryNames == null)
                {
                    ArrayList keys = new ArrayList(_otherEntries.Keys);
                    keys.Remove("Message");
                    keys.Remove("StackTrace");
                    keys.Remove("Number");

                    _otherEntryNames = keys.ToArray(typeof(string)) as string[];
                    if (_otherEntryNames == null)
                    {
                        return new string[0];
                    }
                }
                return _otherEntryNames;
            }
        }

        /// <summary>
        /// Clears the cached name list before adding, so the new key shows up in OtherEntryNames
        /// and in ToString.
        /// </summary>
        public void AddOtherEntryName(string yEntryName, object yValue)
        {
            _otherEntryNames = null;
            _otherEntries[yEntryName] = yValue;
        }

        public object this[string yEntryName]
        {
            get { return _otherEntries[yEntryName]; }
        }

        /// <summary>
        /// Liefert den Typname der aktuellen Exceptionklasse (ohne Assemblyanteil) zurück
        /// </summary>
        public string TypeName
        {
            // The first type-chain entry is the exception's own full name, with namespace and
            // without assembly; empty only when no chain was read, e.g. from XML without type
            // attributes.
            get
            {
                if (_baseTypeNames.Length > 0)
                {
                    return _baseTypeNames[0];
                }
                return "";
            }
        }

        public string AssemblyName
        {
            get { return _assemblyName; }
        }

        /// <summary>
        /// Liefert die Fehlermeldung zurück
        /// </summary>
        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Joins this message with every inner message, one per line, outermost first.
        /// </summary>
        public string MessageRecursive
        {
            get
            {
                if (InnerExceptionInfo != null)
                {
                    return string.Format("{0}\r\n{1}", this.Message, InnerExceptionInfo.MessageRecursive);
                }
                else
                {
                    return Message;
                }
            }
        }

        /// <summary>
        /// Liefert zusätzliche Informationen über die EntryAssembly ab
        /// </summary>
        public string EntryAssemblyInfo
        {
            get { return _entryAssemblyInfo; }
        }

        /// <summary>
        /// Überprüft ob die angegebene Typenliste der Exceptionklasse dieser Instanz entspricht, bzw. eine Sub-Klasse ist
        /// </summary>
        /// <param name="yTypesFullNames">Die Liste der Typennamen die geprüft werden sollen</param>
        /// <returns></returns>
        public bool IsTypesOrInheritsFrom(params string[] yTypesFullNames)
        {
            foreach (string name in yTypesFullNames)
            {
                if (Array.IndexOf(this._baseTypeNames, name) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the "HResult" entry taken from the exception's properties; 0 when it is absent.
        /// </summary>
        public long HResult
        {
            get
            {
                object o = GetOtherEntry("HResult");
                if (o != null)
                {
                    return Convert.ToInt64(o);
                }
                return 0;
            }
        }

        /// <summary>
        /// Liefert einen eventuell vorhandenen Number-Eintrag (z.B. bei SQL-Exceptions)
        /// </summary>
        public long Number
        {
            // Returns 0 when the entry is missing or cannot be converted. For
            // SQLEngineWriteThroughException this is the inner SQL number set by the constructor.
            get
            {
                long number = 0;
                object o = _otherEntries["Number"];
                if (o != null)
                {
                    try
                    {
                        number = Convert.ToInt64(o);
                    }
                    catch
                    {
                        number = 0;
                    }
                }
                return number;
            }
        }

        /// <summary>
        /// Liefert den WebException-Status zurück falls es sich um eine WebException handelt
        /// </summary>
        public WebExceptionStatus WebExceptionStatusCode
        {
            // Only an int entry is used, as the constructor stores it; anything else yields
            // Success. After reading from XML the entry is gone, because only string and
            // IXmlNodeSaveable entries are restored.
            get
            {
                WebExceptionStatus statusCode = WebExceptionStatus.Success;
                object o = _otherEntries["WebExceptionStatus"];
                if (o is int)
                {
                    try
                    {
                        statusCode = (WebExceptionStatus)Convert.ToInt32(o);
                    }
                    catch
                    {
                    }
                }
                return statusCode;
            }
        }


        /// <summary>
        /// Liefert den HTTP-StatusCode zurück falls es sich um eine WebException handelt
        /// </summary>
        public HttpStatusCode WebExceptionHttpStatusCode
        {
            // Returns 0 unless an int status is stored; the constructor stores 0 itself when the
            // web error had no HTTP response.
            get
            {
                HttpStatusCode statusCode = 0;
                object o = _otherEntries["WebExceptionHttpStatus"];
                if (o is int)
                {
                    try
                    {
                        statusCode = (HttpStatusCode)Convert.ToInt32(o);
                    }
                    catch
                    {
                    }
                }
                return statusCode;
            }
        }

        /// <summary>
        /// Liefert den Stacktrace der Ursprungs-Exception zurück.
        /// </summary>
        public string StackTrace
        {
            get { return _stackTrace; }
        }



        /// <summary>
        /// Liefert einen Link zu einem Hilfethema zurück
        /// </summary>
        public string HelpLink
        {
            get { return _helpLink; }
        }
        #endregion -----------------------------------------------------------

        /// <summary>
        /// Pads the text with stars up to yLineWidth and ends the line; each tab counts as one
        /// character. E.g. "BEGIN OF EXCEPTIONINFO" (22 characters) at width 139 gets 117 stars.
        /// Text longer than the width makes the star count negative, and the string constructor
        /// throws.
        /// </summary>
        private string FillSterne(string ytext, int yLineWidth)
        {
            return ytext + new string('*', yLineWidth - ytext.Length) + "\r\n";
        }

        /// <summary>
        /// Public and writable; a change affects every later parameterless ToString call, including
        /// nested inner snapshots.
        /// </summary>
        public static int DefaultLineWidth = 139;

        public override string ToString()
        {
            return ToString(DefaultLineWidth);
        }

        public string ToString(int yLineWidth)
        {
            return ToString(0, yLineWidth);
        }

        /// <summary>
        /// Renders a starred block: header, type and assembly, wrapped recursive message, time,
        /// number, thread and entry-assembly lines, the thrown stack, the catching stack and the
        /// other entries, then a footer, followed by each sibling's block at the same indent. Every
        /// text part is wrapped by GetUmbruch to yLineWidth.
        /// </summary>
        public string ToString(int yTabulatorCount, int yLineWidth)
        {
            StringBuilder sb = new StringBuilder();
            string tabs = string.Empty;
            if (yTabulatorCount > 0)
            {
                tabs = new string('\t', yTabulatorCount);
            }
            string ZEILE = FillSterne(tabs, yLineWidth);

            sb.Append(FillSterne(tabs + "BEGIN OF EXCEPTIONINFO", yLineWidth));
            sb.Append(tabs + "ExceptionInfo: " + this.TypeName + ", " + this.AssemblyName + "\r\n");
            sb.Append(ZEILE);
            string[] m = GetUmbruch(MessageRecursive, tabs.Length, yTabulatorCount, yLineWidth);
            foreach (string s in m)
            {
                sb.Append(tabs + s + "\r\n");
            }
            sb.AppendFormat(tabs + "Thrown={0:yyyy-MM-dd HH:mm:ss.fff}\r\n", _thrown);
            sb.AppendFormat(tabs + "Number={0}\r\n", Number);
            sb.AppendFormat(tabs + "ThreadName={0}\r\n", ThreadName);
            sb.AppendFormat(tabs + "EntryAssemblyInfo={0}\r\n", EntryAssemblyInfo);
            sb.Append(ZEILE);

            string[] stack = GetUmbruch(this.StackTrace, tabs.Length, yTabulatorCount, yLineWidth);
            foreach (string s in stack)
            {
                sb.Append(tabs + s + "\r\n");
            }

            sb.Append(ZEILE);

            string[] catchedStack = GetUmbruch(this.CatchedStackTrace, tabs.Length, yTabulatorCount, yLineWidth);
            foreach (string s in catchedStack)
            {
                sb.Append(tabs + s + "\r\n");
            }


            sb.Append(ZEILE);
            sb.Append(tabs + "Sonstige Eigenschaften:\r\n");
            // Keys come from OtherEntryNames, so Message, StackTrace and Number are not repeated.
            // An InnerExceptionInfo value prints through its own ToString at the default width and
            // is then rewrapped after its key.
            sb.Append(GetStringEntsprechungForDictionary(this._otherEntries, this.OtherEntryNames, 0, yTabulatorCount, yLineWidth));


            sb.Append(FillSterne(tabs + "END OF EXCEPTIONINFO ", yLineWidth));

            foreach (var s in _siblings)
            {
                sb.Append(s.ToString(yTabulatorCount, yLineWidth));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes one key=value line per key and indents wrapped continuation lines with spaces as
        /// wide as the prefix. Uses yKeys when given, otherwise all keys of the dictionary. A
        /// lookup that throws leaves a null value, printed as ***NULL***, and an empty result
        /// prints as a placeholder.
        /// </summary>
        private string GetStringEntsprechungForDictionary(IDictionary yDictionary, object[] yKeys, int yHeaderLength, int yTabulatorCount, int yLineWidth)
        {
            ICollection keys = yKeys;
            if (keys == null)
            {
                keys = yDictionary.Keys;
            }
            string tabs = string.Empty;
            if (yTabulatorCount > 0)
            {
                tabs = new string('\t', yTabulatorCount);
            }

            StringBuilder sb = new StringBuilder();

            foreach (object key in keys)
            {
                object o = null;
                try
                {
                    o = yDictionary[key];
                }
                catch
                {
                }
                string prefix = tabs + string.Format("{0}=", key);
                string oString = GetStringEntsprechung(o, prefix.Length, yTabulatorCount, yLineWidth);
                if (oString != string.Empty)
                {
                    string[] oStrings = GetUmbruch(oString, prefix.Length + yHeaderLength, yTabulatorCount, yLineWidth);
                    string frontLine = new string(' ', prefix.Length);
                    for (int i = 0; i < oStrings.Length; i++)
                    {

                        if (i == 0)
                        {
                            sb.Append(prefix + oStrings[i] + "\r\n");
                        }
                        else
                        {
                            sb.Append(frontLine + oStrings[i] + "\r\n");
                        }
                    }
                }
                else
                {
                    sb.Append(tabs + string.Format("{0}={1}\r\n", key, "<Leer-String>"));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Nested dictionaries are rendered one tab deeper through
        /// GetStringEntsprechungForDictionary; null becomes ***NULL***, strings pass through and
        /// other values use ToString.
        /// </summary>
        private string GetStringEntsprechung(object yObject, int yHeaderLength, int yTabulatorCount, int yLineWidth)
        {
            //Für ein Dictionary im Dictionary wieder die Funktion GetStringEntsprechungForDictionary verwenden
            if (yObject is IDictionary)
            {
                return GetStringEntsprechungForDictionary(yObject as IDictionary, null, yHeaderLength, yTabulatorCount + 1, yLineWidth);
            }
            if (yObject == null)
            {
                return "***NULL***";
            }
            if (yObject is string)
            {
                return (string)yObject;
            }
            return yObject.ToString();
        }

        /// <summary>
        /// Splits the text at every kind of line ending, keeps each line's leading whitespace as an
        /// indent, and cuts the trimmed rest into chunks of yLineWidth − yHeaderLength − indent
        /// characters (at least 1), each prefixed with the indent. Blank lines are dropped. E.g.
        /// width 139, header 10 and indent 3 give 126-character chunks, so a 300-character line
        /// becomes 126, 126 and 48.
        /// </summary>
        private string[] GetUmbruch(string yText, int yHeaderLength, int yTabulatorCount, int yLineWidth)
        {
            if (yText == null)
            {
                return new string[0];
            }

            string[] lines = yText.Replace("\r\n", "\r").Replace("\n", "\r").Split('\r');
            ArrayList reti = new ArrayList();
            foreach (string line in lines)
            {
                string front = "";
                for (int i = 0; i < line.Length; i++)
                {
                    if (!char.IsWhiteSpace(line[i]))
                    {
                        break;
                    }
                    front += line[i].ToString(); ;
                }
                string sLine = line.Trim();
                if (sLine.Length > 0)
                {
                    int width = yLineWidth - yHeaderLength - front.Length;
                    if (width <= 0)
                    {
                        width = 1;
                    }
                    // The loop runs one pass past the chunk count; that pass has a length of 0 or
                    // less and is skipped by the length check.
                    for (int i = 0; i < Convert.ToInt32(Math.Ceiling(sLine.Length / (width * 1.0)) + 1); i++)
                    {
                        int length = width;
                        int pos = i * width;
                        if (pos + length > sLine.Length)
                        {
                            length = sLine.Length - pos;
                        }
                        if (length > 0)
                        {
                            string s = front + sLine.Substring(pos, length);
                            reti.Add(s);
                        }
                    }
                }
            }
            return reti.ToArray(typeof(string)) as string[];
        }

        #region IXMLNodeSaveable ------------------------
        /// <summary>
        /// Restores ID (a new Guid if missing), help link, message, type chain, stack trace and the
        /// other-entry table. Fields not stored in XML, such as the flags, thread name, time and
        /// catching stack, keep the values from construction, so Thrown and CatchedStackTrace
        /// describe the moment this object was created for reading.
        /// </summary>
        void IXmlNodeSaveable.ReadFromXmlNode(XmlNode yNode)
        {

            _id = XmlHelper.GetAttributeValue("ID", Guid.NewGuid(), yNode);
            _helpLink = XmlHelper.GetAttributeValue("HelpLink", "", yNode);
            _message = XmlHelper.GetAttributeValue("Message", "", yNode);

            ArrayList types = new ArrayList();

            // A single TypeName attribute, when present and not already listed, is added at the
            // end of the type chain.
            string typeName = XmlHelper.GetAttributeValue("TypeName", "", yNode);
            int typeNameCount = XmlHelper.GetAttributeValue("TypeNameCount", 0, yNode);
            for (int i = 0; i < typeNameCount; i++)
            {
                string s = XmlHelper.GetAttributeValue("TypeName" + i.ToString(), "", yNode);
                if (s != string.Empty)
                {
                    types.Add(s);
                }
            }
            if (typeName != string.Empty && !types.Contains(typeName))
            {
                types.Add(typeName);
            }

            _baseTypeNames = types.ToArray(typeof(string)) as string[];

            _stackTrace = XmlHelper.GetAttributeValue("StackTrace", "", yNode);

            _otherEntries.Clear();

            XmlNode otherEntriesRoot = XmlHelper.GetSubNode("OtherEntries", yNode);
            if (otherEntriesRoot != null)
            {
                int c = XmlHelper.GetAttributeValue("Count", 0, otherEntriesRoot);
                // Entries are numbered from 1, as WriteToXmlNode writes them; a failure on one
                // entry is logged and the remaining entries still load.
                for (int i = 1; i <= c; i++)
                {
                    try
                    {
                        XmlNode subEntry = XmlHelper.GetSubNode("Entry" + i.ToString(), otherEntriesRoot);
                        if (subEntry != null)
                        {
                            string entryName = XmlHelper.GetAttributeValue("EntryName", "", subEntry);
                            string entryTypeName = XmlHelper.GetAttributeValue("EntryTypeName", "", subEntry);
                            if (entryTypeName != string.Empty && entryName != string.Empty)
                            {
                                Type t = Type.GetType(entryTypeName, false, true);
                                // Only strings and IXmlNodeSaveable types are rebuilt; entries of
                                // any other type are dropped.
                                if (t != null && (t == typeof(string) || typeof(IXmlNodeSaveable).IsAssignableFrom(t)))
                                {
                                    // Passing true lets Activator use a nonpublic parameterless
                                    // constructor, such as the private one of ExceptionInfo.
                                    object o = t == typeof(string) ? string.Empty : Activator.CreateInstance(t, true);
                                    if (o is IXmlNodeSaveable)
                                    {
                                        ((IXmlNodeSaveable)o).ReadFromXmlNode(subEntry);
                                    }
                                    else if (o is string)
                                    {
                                        o = XmlHelper.GetAttributeValue("StringValue", "", subEntry);
                                    }
                                    else
                                    {
                                        o = null;
                                    }
                                    if (o != null)
                                    {
                                        _otherEntries[entryName] = o;
                                    }

                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLogE.WriteLine("Fehler beim Rückladen aus XML:\r\n" + (new ExceptionInfo(ex))?.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Writes the fields ReadFromXmlNode reads. Entries with non-string keys are skipped and
        /// Exception values are first wrapped in a new ExceptionInfo. Only IXmlNodeSaveable and
        /// string values are written, numbered Entry1, Entry2 and so on in enumeration order, and
        /// Count records how many were written, so int entries such as Number and the web statuses
        /// are left out.
        /// </summary>
        void IXmlNodeSaveable.WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
            XmlHelper.SetAttributeValue("HelpLink", _helpLink, yNode, yDocument);
            XmlHelper.SetAttributeValue("Message", _message, yNode, yDocument);

            XmlHelper.SetAttributeValue("TypeNameCount", _baseTypeNames.Length, yNode, yDocument);
            for (int i = 0; i < _baseTypeNames.Length; i++)
            {
                XmlHelper.SetAttributeValue("TypeName" + i.ToString(), _baseTypeNames[i], yNode, yDocument);
            }
            XmlHelper.SetAttributeValue("StackTrace", _stackTrace, yNode, yDocument);

            XmlNode otherEntriesRoot = XmlHelper.EnsureSubNode("OtherEntries", yNode, yDocument);
            int c = 0;
            foreach (DictionaryEntry entry in _otherEntries)
            {
                if (entry.Key is string)
                {
                    string key = (string)entry.Key;
                    object value = entry.Value;
                    if (value is System.Exception)
                    {
                        value = new ExceptionInfo((System.Exception)value);
                    }

                    if (value is IXmlNodeSaveable)
                    {
                        c++;
                        XmlNode subNode = XmlHelper.EnsureSubNode("Entry" + c.ToString(), otherEntriesRoot, yDocument);
                        XmlHelper.SetAttributeValue("EntryName", key, subNode, yDocument);
                        XmlHelper.SetAttributeValue("EntryTypeName", value.GetType().FullName, subNode, yDocument);

                        ((IXmlNodeSaveable)value).WriteToXmlNode(subNode, yDocument);
                    }
                    if (value is string)
                    {
                        c++;
                        XmlNode subNode = XmlHelper.EnsureSubNode("Entry" + c.ToString(), otherEntriesRoot, yDocument);
                        XmlHelper.SetAttributeValue("EntryName", key, subNode, yDocument);
                        XmlHelper.SetAttributeValue("EntryTypeName", value.GetType().FullName, subNode, yDocument);
                        XmlHelper.SetAttributeValue("StringValue", (string)value, subNode, yDocument);
                    }
                }
            }

            XmlHelper.SetAttributeValue("Count", c, otherEntriesRoot, yDocument);


        }
        #endregion ------------------------

        #region - Internal Properties ---------------------------------------

        /// <summary>
        /// Gibt an ob es sich um eine Exception des HasCatchedException-Listener handelt
        /// </summary>
        public bool IsHasCatchedExceptionsException
        {
            get { return _isHasCatchedExceptionsException; }
        }

        /// <summary>
        /// Gibt an ob noch eine Exception existiert
        /// </summary>
        public bool CanThrow
        {
            // True while a live exception or stored EngineException content is present.
            // ThrowIfPossible also needs TypeName and AssemblyName for the stored content.
            get { return _realException != null || _serializedExceptionContent != null; }
        }

        /// <summary>
        /// Liefert die Datenobjekt der Original-Exceptionklasse zurück (sofern diese im Prozessraum existiert)
        /// </summary>
        public Exception RealException
        {
            get { return _realException; }
        }

        /// <summary>
        /// Gibt an ob es sich um eine SQL-Exception handelt (oder um eine eigene SqlException)
        /// </summary>
        internal bool WasSqlException
        {
            get { return _wasSqlException; }
        }

        /// <summary>
        /// Gibt an ob es sich um eine Web-Exception handelt (oder um eine eigene WebException)
        /// </summary>
        internal bool WasWebException
        {
            get { return _wasWebException; }
        }

        /// <summary>
        /// Gibt an ob es sich um eine COM-Exception handelt
        /// </summary>
        internal bool WasCOMException
        {
            get { return _wasCOMException; }
        }

        /// <summary>
        /// Liefert den Namen des Threads zurück, bei dem der Fehler aufgetreten ist (kann leer sein)
        /// </summary>
        public string ThreadName
        {
            get { return _threadName; }
        }

        /// <summary>
        /// Gibt an, ob ein Security-Fehler vorliegt.
        /// </summary>
        public bool WasSecurityException
        {
            get { return _wasSecurtiyException; }
        }

        /// <summary>
        /// Follows the inner chain until a snapshot with the security flag is found; false if none
        /// has it.
        /// </summary>
        public bool IsOrHasSecurityException
        {
            get
            {
                bool ret = WasSecurityException;
                if (!ret && InnerExceptionInfo != null)
                {
                    ret = InnerExceptionInfo.IsOrHasSecurityException;
                }
                return ret;
            }
        }

        public ExceptionInfo InnerExceptionInfo
        {
            get
            {
                return _otherEntries["InnerExceptionInfo"] as ExceptionInfo;
            }
        }

        /// <summary>
        /// Creates the checker on first use and reuses it. The field is NonSerialized, so a
        /// deserialized instance builds a new checker when first asked.
        /// </summary>
        public ExceptionInfoChecker IstEsEine
        {
            get
            {
                if (_checker == null)
                {
                    _checker = new ExceptionInfoChecker(this);
                }
                return _checker;
            }
        }

        /// <summary>
        /// Liefert den BaseType-Stacktrace zurück (jeder Eintrag steht für einen Typ bzw. einen BaseType)
        /// </summary>
        public string[] BaseTypeNames
        {
            get
            {
                return _baseTypeNames;
            }
        }

        /// <summary>
        /// Liefert den Stacktrace des Abfängers der Exception zurück.
        /// </summary>
        public string CatchedStackTrace
        {
            get { return _catchedStackTrace; }
        }

        /// <summary>
        /// Gibt an ob diese Exception bereits bestätigt wurde
        /// </summary>
        public bool Acknowledged
        {
            get { return _acknowledged; }
            set { _acknowledged = value; }
        }

        /// <summary>
        /// Gewinnt den Zeitpunkt des Entstehen zurück
        /// </summary>
        public DateTime Thrown
        {
            get
            {
                return _thrown;
            }
        }

        /// <summary>
        /// Vergleicht nach dem Zeitpunkt des Entstehens
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            ExceptionInfo ii = obj as ExceptionInfo;
            if (ii != null)
            {
                int ret = this._thrown.CompareTo(ii._thrown);
                if (ret == 0)
                {
                    // Unterhalb der Ebene sollen sie nie gleich sein.
                    ret = this.ToString().CompareTo(ii.ToString());
                }
                return ret;
            }
            return 1;
        }

        /// <summary>
        /// Versucht die eigentliche Exception zu werfen (falls bekannt)
        /// </summary>
        public void ThrowIfPossible()
        {
            // The live exception is thrown as is when present.
            if (_realException != null)
            {
                throw _realException;
            }
            else if (this._serializedExceptionContent != null && this.TypeName != "" && this.AssemblyName != "")
            {
                Exception threwEx = null;
                try
                {
                    EngineException ee = TypeHelper.CreateInstance(this.AssemblyName, this.TypeName) as EngineException;
                    if (ee != null)
                    {
                        ee.FillFromSerializedContent(this._serializedExceptionContent);
                        threwEx = ee;
                        throw ee;
                    }
                }
                catch (Exception ex)
                {
                    if (ex == threwEx)
                    {
                        throw;
                    }
                    DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
                }
            }
        }

        /// <summary>
        /// Swaps in an empty list atomically and returns the old one, so each sibling is handed out
        /// once even under concurrent calls; later ToString calls no longer print them.
        /// </summary>
        internal List<ExceptionInfo> ConsumeSiblings()
        {
            var @new = new List<ExceptionInfo>();
            return Interlocked.Exchange(ref _siblings, @new);
        }
        #endregion ------------------------
    }
}

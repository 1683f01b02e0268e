/*
 * Logs the raw SOAP XML of ASMX-style web service calls by hooking into the SOAP extension
 * pipeline. The attribute marks a web method and carries a service name. The runtime hands that
 * attribute to Initialize, which looks up the per-service logging type registered through
 * SetLoggingType. ChainStream swaps the real stream for an in-memory buffer. ProcessMessage copies
 * between the two at the serialize and deserialize stages, and before passing the message on it
 * writes it to numbered files, to the debug log, or both. All instances share one counter and one
 * message directory, which is fixed when the type is first used.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Web.Services.Protocols;

namespace CALNETEC.Common.WCF
{
    /// <summary>
    /// Placed on a web method. The optional name selects the logging type through
    /// DebugLoggingExtension.GetLoggingType, and it also becomes part of the message file names and
    /// the debug log channel name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DebugLoggingExtensionAttribute : SoapExtensionAttribute
    {
        /// <summary>
        /// The SOAP runtime uses Priority to order this extension relative to other extensions on
        /// the same method; it defaults to 1 here.
        /// </summary>
        private int _priority = 1;
        private string _distinguishedName = "";

        public DebugLoggingExtensionAttribute()
        {
        }

        public DebugLoggingExtensionAttribute(string yDistinguishedName)
            : this()
        {
            _distinguishedName = yDistinguishedName;
        }

        public string DistinguishedName
        {
            set { _distinguishedName = value; }
            get { return _distinguishedName; }
        }

        /// <summary>
        /// Tells the runtime which SoapExtension class to create for methods that carry this
        /// attribute.
        /// </summary>
        public override Type ExtensionType
        {
            get { return typeof(DebugLoggingExtension); }
        }

        public override int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }
    }

    public class DebugLoggingExtension : SoapExtension
    {
        /// <summary>
        /// Keys are service names that have been trimmed and upper-cased, so lookups ignore case
        /// and surrounding spaces.
        /// </summary>
        private static HashtableEx<string, DebugLoggingType> _htexLoggingTypesByDistinguishedName = new HashtableEx<string, DebugLoggingType>();
        /// <summary>
        /// Captured once per process; it names the message directory and appears in every message
        /// file name.
        /// </summary>
        private static DateTime _begin = DateTime.Now;
        /// <summary>
        /// Shared by all instances and incremented after each message file is written, so every
        /// file gets the next running number, zero-padded to ten digits.
        /// </summary>
        private static long _counter;
        private static string _messagesLogDirectory;

        /// <summary>
        /// Global switches, read on every message. With LoggingEnabled set, LoggingSeperateFiles
        /// chooses files (true) or the debug log (false). The per-service logging type can add
        /// either output on its own.
        /// </summary>
        public static bool LoggingEnabled;
        public static bool LoggingSeperateFiles;

        static DebugLoggingExtension()
        {
            _counter = 0;

            LoggingEnabled = false;
            LoggingSeperateFiles = false;

            _messagesLogDirectory = "";

            // The path is <base>/SOAPMsgLogs/<start time as yyyyMMdd HHmmss>. The base is the
            // entry assembly's folder; when there is no entry assembly, it is the parent of
            // DebugLog.LogFileDirectory, else the parent of the current directory.
            // Path.GetDirectoryName drops the last segment, so for a log directory /logs/app the
            // messages land in /logs/SOAPMsgLogs/<time>.
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if(entryAssembly != null)
            {
                _messagesLogDirectory = Path.Combine(Path.Combine(Path.GetDirectoryName((entryAssembly).Location), "SOAPMsgLogs"), string.Format("{0:yyyyMMdd HHmmss}", _begin));
            }
            else if(!StringHelpers.IsNullOrEmptyTrimmed(DebugLog.LogFileDirectory))
            {
                _messagesLogDirectory = Path.Combine(Path.Combine(Path.GetDirectoryName(DebugLog.LogFileDirectory), "SOAPMsgLogs"), string.Format("{0:yyyyMMdd HHmmss}", _begin));
            }
            else
            {
                _messagesLogDirectory = Path.Combine(Path.Combine(Path.GetDirectoryName(Environment.CurrentDirectory), "SOAPMsgLogs"), string.Format("{0:yyyyMMdd HHmmss}", _begin));
            }
            // The directory is created only here. A path assigned later through
            // MessagesLogDirectory is not created by this class, and File.Create fails if that
            // directory is missing.
            DirectoryHelper.EnsureDirectoryExists(_messagesLogDirectory);
        }

        public static string MessagesLogDirectory
        {
            set { _messagesLogDirectory = value; }
            get { return _messagesLogDirectory; }
        }

        /// <summary>
        /// A null name throws on Trim. Registering the same name again in another case or spacing
        /// overwrites the earlier entry.
        /// </summary>
        public static void SetLoggingType(string yWebServiceDistinguishedName, DebugLoggingType yType)
        {
            _htexLoggingTypesByDistinguishedName[yWebServiceDistinguishedName.Trim().ToUpperInvariant()] = yType;
        }

        public static DebugLoggingType GetLoggingType(string yWebServiceDistinguishedName)
        {
            // DebugLoggingType.None is passed as the value for names with no entry, so
            // unregistered services log only through the global switches.
            return _htexLoggingTypesByDistinguishedName[yWebServiceDistinguishedName.Trim().ToUpperInvariant(), DebugLoggingType.None];
        }

        private Stream _soapStream;
        private MemoryStream _tempStream;
        private string _wsdn = "";
        private DebugLoggingType _currentLoggingType;

        public DebugLoggingExtension()
        {
        }

        /// <summary>
        /// The runtime passes the stream it would write to or read from. Returning the memory
        /// stream makes the serializer write into, and the deserializer read from, the buffer.
        /// ProcessMessage can therefore see the whole message, but it must copy the message on to
        /// _soapStream itself.
        /// </summary>
        public override Stream ChainStream(Stream stream)
        {
            _soapStream = stream;
            _tempStream = new MemoryStream();
            return _tempStream;
        }

        public override void ProcessMessage(SoapMessage message)
        {
            switch(message.Stage)
            {
                case SoapMessageStage.BeforeSerialize: break;
                case SoapMessageStage.AfterSerialize:

                    // The serializer leaves the position at the end; rewinding lets the reader and
                    // the final copy start at the first byte.
                    StreamHelper.Rewind(_tempStream);

                    // && binds tighter than ||, so files are written when both global switches are
                    // on, or whenever the service's type contains MessageFiles, even with
                    // LoggingEnabled false. Example: LoggingEnabled false and a type of
                    // MessageFiles|DebugLog produce both a file and a log entry.
                    if(LoggingEnabled && LoggingSeperateFiles || (_currentLoggingType & DebugLoggingType.MessageFiles) == DebugLoggingType.MessageFiles)
                    {
                        string fileName = Path.Combine(_messagesLogDirectory, string.Format("{0}MSG {1:yyyyMMss HHmm}-{2:0000000000}-REQUEST.txt", _wsdn, _begin, _counter));
                        _counter++;
                        using(FileStream stream = File.Create(fileName))
                        {
                            // ToArray copies the whole buffer regardless of position, so the
                            // position stays at the start for the next steps.
                            byte[] b = _tempStream.ToArray();
                            stream.Write(b, 0, b.Length);
                        }
                    }

                    if(LoggingEnabled && !LoggingSeperateFiles || (_currentLoggingType & DebugLoggingType.DebugLog) == DebugLoggingType.DebugLog)
                    {
                        // The reader is left undisposed because disposing it would close
                        // _tempStream, which still has to be copied on.
                        StreamReader sr = new StreamReader(_tempStream, StringHelpers.UnserEncoding);
                        using(StringWriter sw = new StringWriter())
                        {
                            sw.WriteLine("*** BEGIN SOAP REQUEST WS {0}: {1} ***", _wsdn, DateTime.Now);
                            sw.WriteLine(sr.ReadToEnd());
                            sw.WriteLine("*** END SOAP REQUEST WS {0}: {1} ***", _wsdn, DateTime.Now);
                            // Named services log to the channel "WebService" plus the name;
                            // unnamed ones go to the default debug log.
                            if(_wsdn != "")
                            {
                                DebugLog.WriteLine(DebugLog.LogChannel.GetLogChannel("WebService" + _wsdn), sw.ToString());
                            }
                            else
                            {
                                DebugLog.WriteLine(sw.ToString());
                            }
                        }

                        // Reading moved the position to the end; without this rewind the following
                        // copy would send nothing.
                        StreamHelper.Rewind(_tempStream);
                    }

                    // Without this copy nothing reaches the real stream, because the serializer
                    // wrote only into the buffer.
                    StreamHelper.WriteStreamToStream(_tempStream, _soapStream, null, null, false, new CancellationToken());
                    break;

                case SoapMessageStage.BeforeDeserialize:

                    // In this direction the buffer is filled from the incoming stream first, then
                    // rewound, so both the logging and the deserializer read from the start.
                    StreamHelper.WriteStreamToStream(_soapStream, _tempStream, null, null, false, new CancellationToken());
                    StreamHelper.Rewind(_tempStream);

                    if(LoggingEnabled && LoggingSeperateFiles || (_currentLoggingType & DebugLoggingType.MessageFiles) == DebugLoggingType.MessageFiles)
                    {
                        string fileName = Path.Combine(_messagesLogDirectory, string.Format("{0}MSG {1:yyyyMMss HHmm}-{2:0000000000}-RESPONSE.txt", _wsdn, _begin, _counter));
                        _counter++;
                        using(FileStream stream = File.Create(fileName))
                        {
                            byte[] b = _tempStream.ToArray();
                            stream.Write(b, 0, b.Length);
                        }
                    }

                    if(LoggingEnabled && !LoggingSeperateFiles || (_currentLoggingType & DebugLoggingType.DebugLog) == DebugLoggingType.DebugLog)
                    {
                        StreamReader sr = new StreamReader(_tempStream, StringHelpers.UnserEncoding);
                        using(StringWriter sw = new StringWriter())
                        {
                            sw.WriteLine("*** BEGIN SOAP RESPONSE WS {0}: {1} ***", _wsdn, DateTime.Now);
                            sw.WriteLine(sr.ReadToEnd());
                            sw.WriteLine("*** END SOAP RESPONSE WS {0}: {1} ***", _wsdn, DateTime.Now);
                            if(_wsdn != "")
                            {
                                DebugLog.WriteLine(DebugLog.LogChannel.GetLogChannel("WebService" + _wsdn), sw.ToString());
                            }
                            else
                            {
                                DebugLog.WriteLine(sw.ToString());
                            }
                        }

                        // Rewinding again lets the deserializer, which reads from _tempStream, see
                        // the whole message.
                        StreamHelper.Rewind(_tempStream);
                    }
                    break;

                case SoapMessageStage.AfterDeserialize: break;
            }
        }

        /// <summary>
        /// Type-level configuration yields a null initializer, which Initialize ignores, keeping
        /// the defaults.
        /// </summary>
        public override object GetInitializer(Type serviceType)
        {
            return null;
        }

        /// <summary>
        /// The attribute itself is the initializer; the runtime passes it back to Initialize.
        /// </summary>
        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return attribute;
        }

        public override void Initialize(object initializer)
        {
            // With a null initializer, _wsdn stays empty and _currentLoggingType keeps its default
            // value.
            if(initializer != null)
            {
                _wsdn = "";
                DebugLoggingExtensionAttribute a = initializer as DebugLoggingExtensionAttribute;
                if(a != null)
                {
                    _wsdn = a.DistinguishedName;
                }

                _currentLoggingType = GetLoggingType(_wsdn);
            }
        }
    }

}

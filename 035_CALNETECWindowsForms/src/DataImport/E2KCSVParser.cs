/*
 * Reads a delimited text file one line at a time and splits the current line into column values.
 * ReadLine opens the file on first use, using the descriptor's FileName and Encoding. It keeps the
 * FileStream and StreamReader open between calls and closes both at the end of the file or after a
 * logged error. GetValues splits whichever line was read last. Close sets both fields back to
 * null, so a ReadLine after the end reopens the file and starts again at its first line.
 */
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

//***************************************************************************
//**
//**  Klasse zum zeilenweisen lesen von Textdateien
//**
//***************************************************************************
namespace CALNETEC.Windows.Forms.DataImport
{

    public class E2KCSVParser : IE2KCSVParser, System.IDisposable
    {

        FileStream _fileStream;

        StreamReader _streamReader;

        /// <summary>
        /// Used by the parameterless constructor; the other constructor replaces it with the
        /// caller's instance, which every Initialize reads again.
        /// </summary>
        E2KCSVFileDescriptor _descriptor = new E2KCSVFileDescriptor();

        public E2KCSVFileDescriptor Descriptor
        {
            get { return _descriptor; }
        }

        public E2KCSVParser(E2KCSVFileDescriptor yDescriptor)
        {
            _descriptor = yDescriptor;
        }

        public E2KCSVParser()
        {
        } int _currentCount;

        public int CurrentCount
        {
            get { return _currentCount; }
        }

        string _currentLine = "";

        public string CurrentLine
        {
            get { return _currentLine; }
        }

        public void Dispose()
        {
            this.Close();
        }

        public string[] GetValues()
        {
            return GetValues(_currentLine);
        }

        private string[] GetValues(string yLine)
        {
            string[] _values = new string[]
            {
            };

            // An empty line gives a zero-length array rather than the single empty value Split
            // would return.
            if (yLine != string.Empty)
            {
                // Every occurrence of the separator splits the line; with ';' the line "a;b;;c"
                // gives four values, the third one empty.
                _values = yLine.Split(this._descriptor.ColumnSeparatorChar);
            }

            return _values;
        }
        public bool ReadLine()
        {
            bool _result = false;

            try
            {
                // Opens lazily; if the file does not exist Initialize leaves both fields null, the
                // next check fails and false is returned.
                if ((_fileStream == null) || (_streamReader == null))
                {
                    this.Initialize();
                }

                if ((_fileStream != null) && (_streamReader != null))
                {
                    // Peek returns -1 only at end of stream, so an empty line still counts as a
                    // line and returns true with CurrentLine empty.
                    if (_streamReader.Peek() >= 0)
                    {
                        this._currentLine = _streamReader.ReadLine();
                        _result = true;
                    }
                    else
                    {
                        // At the end the file is closed but _currentLine keeps the last line read.
                        this.Close();
                        _result = false;
                    }

                }

            }
            catch (System.Exception _ex)
            {
                // Any I/O error is logged, the file closed and false returned, so callers see it
                // the same way as the end of the data.
                _result = false;
                DebugLogE.WriteLine(new ExceptionInfo(_ex));
                this.Close();
            }

            return _result;
        }

        public bool IsOpen
        {
            get { return (((_fileStream != null) || (_streamReader != null))); }
        }

        public void Close()
        {
            try
            {

                if ((_streamReader != null))
                {
                    // The reader is disposed before the stream it wraps; both fields are nulled so
                    // IsOpen turns false and the next ReadLine reopens the file.
                    _streamReader.Dispose();
                    _streamReader = null;
                }
                if ((_fileStream != null))
                {
                    _fileStream.Dispose();
                    _fileStream = null;
                }

            }
            catch (System.Exception _ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(_ex));
            }


        }

        bool Initialize()
        {
            var _result = false;

            try
            {

                // A missing file is not an error here: the method returns false without logging.
                if ((System.IO.File.Exists(_descriptor.FileName)))
                {
                    _fileStream = new System.IO.FileStream(_descriptor.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    _streamReader = new System.IO.StreamReader(_fileStream, _descriptor.Encoding);
                    _result = true;
                }
            }
            catch (System.Exception _ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(_ex));
                this.Close();
                _result = false;
            }

            return _result;
        }
    }
}

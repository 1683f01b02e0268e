using System;
#if DOTNETCORE
using System.Reflection.Emit;
#endif
using System.Text;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Windows.Forms.Builder
{
	/// <summary>
	/// Provides a StringBuilder.
	/// </summary>
	public class PELMETRAStringBuilder : MarshalByRefObject
	{
		private StringBuilder _sb = new StringBuilder();
		private bool _isNewLine = true;
		public StringBuilder NativeSB { get { return _sb; } }
        public bool IsEmpty { get { return _sb.Length == 0; } }
        public int Length { get { return _sb.Length; } }
		/// <summary>
		/// Concats addition texts into the builder.
		/// </summary>
		/// <param name="format">Text source to concat.</param>
		public void Concat( string ySeparator, string format, params object[] args)
		{
            if(format.Length > 0)
            {
                if(_sb.Length > 0)
                    _sb.Append(ySeparator);
                this.Add(format, args);
            }
		}
        public void AddIf(string format, params object[] args)
        {
            if(format.Length > 0)
                this.Add(format, args);
        }
        public void AddLineIf(string format, params object[] args)
        {
            if (format.Length > 0)
                this.AddLine(format, args);
        }
        public void Append(string yPrefix, string format, params object[] args)
        {
            this.Add(yPrefix + format, args);
        }
        public void AppendIf(string yPrefix, string format, params object[] args)
        {
            if (format.Length > 0)
                this.Add(yPrefix + format, args);
        }

		/// <summary>
		/// Concats addition texts into the builder.
		/// </summary>
		/// <param name="format">Text source to concat.</param>
		public void Add(string format, params object[] args)
		{
            try
            {
                string theformat = PELMETRAStringHelpers.Format(format, args);
                _sb.Append(theformat);
                this._isNewLine = theformat.EndsWith("\r\n");
            }
            catch(Exception yEx)
            {
                var theErrorResult = new ExceptionInfo(yEx);
                DebugLogE.WriteLine(theErrorResult);
            }
		}

		public void AddLine(string format, params object[] args)
		{
			if(_sb.Length > 0)
				_sb.AppendLine();
			this.Add(format, args);
		}
		public void AddLine()
		{
            _sb.AppendLine();
			_isNewLine = true;
        }
        public override string ToString()
        {
            return _sb.ToString();
        }
    }
}

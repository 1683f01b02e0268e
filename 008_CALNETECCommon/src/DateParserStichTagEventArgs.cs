using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Event arguments, mit denen der DateParser den Stichtag erfragt, auf den sich relative Eingaben beziehen.
	/// </summary>
	public class DateParserStichTagEventArgs : EventArgs
	{
		/// <summary>
		/// Initialisierung mit dem bisher geltenden Stichtag.
		/// </summary>
		public DateParserStichTagEventArgs(DateTime yStichTag)
		{
			_stichTag = yStichTag;
		}

		/// <summary>
		/// Der Stichtag; der Handler kann ihn setzen.
		/// </summary>
		public DateTime StichTag
		{
			get
			{
				return _stichTag;
			}
			set
			{
				_stichTag = value;
			}
		}

		/// <summary>
		/// Stichtag
		/// </summary>
		private DateTime _stichTag;
	}
}

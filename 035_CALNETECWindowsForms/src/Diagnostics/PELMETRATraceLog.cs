/*
 * Static front end that prefixes lines with a name and sends them to a trace form it opens itself,
 * separate from the one ShowFormTraceListener tracks; lines sent while no form is open are
 * dropped.
 */
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Forms;

namespace CALNETEC.Windows.Forms.Diagnostics
{
	public static class PELMETRATraceLog
	{
		private static PELMETRAFormTraceListener _formTraceLogger;

		public static void AddLine(Control yControl, string yFormat, params object[] args)
		{
			// An unnamed control is labeled by its type name, e.g. an unnamed Button gives
			// "Button: ...".
			if (yControl.Name == "")
			{
				AddLine(yControl.GetType().Name, yFormat, args);
			}
			else
			{
				AddLine(yControl.Name, yFormat, args);
			}
		}
		public static void AddLine(string yClass, string yFormat, params object [] args)
		{
			if (yClass == "")
				yClass = "<ClassUnknown>";
			// Without an open form the line is silently discarded.
			if (_formTraceLogger != null)
				_formTraceLogger.PELMETRAAddMessage(yClass + ": " + yFormat, args);		
		}

		public static void Open()
		{
			if (_formTraceLogger == null)
			{	
				_formTraceLogger = FormBase.CreateFormForRunAsNewApplication<PELMETRAFormTraceListener>();
				_formTraceLogger.FormClosed += new  System.Windows.Forms.FormClosedEventHandler (_formTraceLogger_FormClosed);
			}
			if (_formTraceLogger != null)
			{
				_formTraceLogger.Show ();
			}
		}
		/// <summary>
		/// Clearing the reference lets the next Open create a new form.
		/// </summary>
		private static void _formTraceLogger_FormClosed(object sender, FormClosedEventArgs e)
		{
			_formTraceLogger = null;
		}

		public static void Close()
		{
			if (_formTraceLogger  != null)
			{
				_formTraceLogger.PELMETRACloseThreadSafe ();
			}
		}

		public static void Clear()
		{
			if (_formTraceLogger != null)
			{
				_formTraceLogger.PELMETRAClearMessages();
			}
		}
	}
}

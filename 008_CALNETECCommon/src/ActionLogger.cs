using System;
using System.IO;
using System.Text;

namespace CALNETEC.Common
{
	[Serializable]
	public class ActionLogger : IDisposable
	{
		private FileStream fsDatei;
		private StreamWriter swDatei;

		/// <summary>
		/// FileMode.Create truncates an existing log, so each new logger starts an empty file in
		/// the working directory.
		/// </summary>
		public ActionLogger()
		{
			fsDatei = new FileStream("Log.txt",
				FileMode.Create, FileAccess.Write);
			swDatei = new StreamWriter(fsDatei, Encoding.UTF8);
		}
		public ActionLogger(string Datei)
		{
			fsDatei = new FileStream(Datei,
				FileMode.Create, FileAccess.Write);
			swDatei = new StreamWriter(fsDatei, Encoding.UTF8);
		}

		/// <summary>
		/// Closes the streams when the logger was not disposed; every WriteLog flushes so that
		/// lines already written are on disk before then.
		/// </summary>
		~ActionLogger()
		{
			if (swDatei != null)
				swDatei.Close();
			if (fsDatei != null)
				fsDatei.Close();
		}

		/// <summary>
		/// Closes the streams at once, so the file is free for a new logger.
		/// </summary>
		public void Dispose()
		{
			if (swDatei != null)
				swDatei.Close();
			if (fsDatei != null)
				fsDatei.Close();
			GC.SuppressFinalize(this);
		}

		public void WriteLog(string Typ, int FehlerCode, string Message)
		{
			// A code of zero means an informational entry, and then the code is left out of the
			// line.
			if (FehlerCode == 0)
			{ 
				swDatei.WriteLine("{0}, {1}: {2}", DateTime.Now, Typ, Message);
			}
			else
			{
				swDatei.WriteLine("{0}, {1} {2}: {3}", DateTime.Now, Typ, FehlerCode, Message);
			}
			swDatei.Flush();
		}
	}
}

using System;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Update.SQLSchema
{
	/// <summary>
	/// Das Ergebnis der Ausführung eines einzelnen SQL-Batches.
	/// </summary>
	[Serializable]
	public class SQLBatchExecutingResult
	{
		/// <summary>
		/// Die eindeutige ID dieses SQL-Batches.
		/// </summary>
		private Guid _batchId = Guid.NewGuid();

		/// <summary>
		/// Der ExceptionListener, auf dem Fehler von diesem SQL-Batch gemeldet werden.
		/// </summary>
		private ExceptionListener _listener;

		/// <summary>
		/// Der vollständige Text des ausgeführten SQL-Batches.
		/// </summary>
		private string sBatch = "";

		/// <summary>
		/// Initialisiert ein neues SQLBatchExecutingResult-Objekt und legt den ExceptionListener fest, 
		/// auf dem Fehler von diesem SQL-Batch gemeldet werden sollen.
		/// </summary>
		/// <param name="yListener">Der ExceptionListener, auf dem Fehler von diesem SQL-Batch gemeldet werden sollen.</param>
		public SQLBatchExecutingResult(ExceptionListener yListener)
		{
			// Each batch reports on its own sub-listener named "Batch" plus its Guid, so errors of
			// one batch do not count against another; a null listener throws here.
			this._listener = yListener.NewSubListener("Batch" + this._batchId.ToString());
		}

		/// <summary>
		/// Der ExceptionListener, auf dem Fehler von diesem SQL-Batch gemeldet werden.
		/// </summary>
		public ExceptionListener Listener
		{
			get{return this._listener;}
		}

		/// <summary>
		/// Der vollständige Text des ausgeführten SQL-Batches.
		/// </summary>
		public string Batch
		{
			get{return this.sBatch;}
			set{this.sBatch = value;}
		}

		/// <summary>
		/// Gibt an, ob der SQL-Batch ohne Fehler ausgeführt wurde.
		/// </summary>
		public bool ExecutionWasOK
		{
			get
			{
				// OK means only that no exception reached this batch's sub-listener; an unexecuted
				// batch also counts as OK.
				return (! this._listener.HasCatchedExceptions);
			}
		}

		/// <summary>
		/// Die eindeutige ID dieses SQL-Batches.
		/// </summary>
		public Guid BatchId
		{
			// Assigned once at construction and never changed, so it is stable for the object's
			// lifetime and matches the sub-listener name.
			get{return this._batchId;}
		}
	}
}

using System;
using System.Collections;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Update.SQLSchema
{
	/// <summary>
	/// Eine Auflistung von mehreren SQLBatchExecutingResult-Objekten.
	/// </summary>
	[Serializable]
	public class SQLBatchExecutingResultCollection : CollectionBase
	{
		/// <summary>
		/// Der ExceptionListener, auf dem Fehler von diesen SQL-Batches gemeldet werden.
		/// </summary>
		private ExceptionListener _listener;

		/// <summary>
		/// Initialisiert ein neues SQLBatchExecutingResultCollection-Objekt und legt den ExceptionListener fest, 
		/// auf dem Fehler von diesen SQL-Batches gemeldet werden sollen.
		/// </summary>
		/// <param name="yListener">Der ExceptionListener, auf dem Fehler von diesen SQL-Batches gemeldet werden sollen.</param>
		public SQLBatchExecutingResultCollection(ExceptionListener yListener)
		{
			// Stored as the parent for every AddNew result; results added via Add may belong to a
			// different listener.
			this._listener = yListener;
		}

		/// <summary>
		/// Fügt einen neuen SQLBatchExecutingResult an diese Auflistung an.
		/// </summary>
		/// <param name="yResult">Der anzuhängende SQLBatchExecutingResult.</param>
		public void Add(SQLBatchExecutingResult yResult)
		{
			this.List.Add(yResult);
		}

		/// <summary>
		/// Fügt alle SQLBatchExecutingResult-Objekte einer anderen SQLBatchExecutingResultCollection an diese Auflistung an.
		/// </summary>
		/// <param name="yCollection">Die anzuhängende SQLBatchExecutingResultCollection.</param>
		public void Add(SQLBatchExecutingResultCollection yCollection)
		{
			// Copies references, so the same result objects are then shared by both collections.
			foreach (SQLBatchExecutingResult oResult in yCollection)
			{
				this.Add(oResult);
			}
		}

		/// <summary>
		/// Erzeugt ein neues SQLBatchExecutingResult-Objekt und hängt dieses an diese SQLBatchExecutingResultCollection an.
		/// </summary>
		/// <returns>Das erzeugte SQLBatchExecutingResult-Objekt.</returns>
		public SQLBatchExecutingResult AddNew()
		{
			// Creating the result here ties its sub-listener to this collection's listener.
			SQLBatchExecutingResult oResult = new SQLBatchExecutingResult(this._listener);
			this.Add(oResult);
			return oResult;
		}

		/// <summary>
		/// Indizierer für den Zugriff auf einzelne SQLBatchExecutingResult-Objekte dieser Auflistung über deren Position.
		/// </summary>
		public SQLBatchExecutingResult this[int yIndex]
		{
			get
			{
				return (SQLBatchExecutingResult) this.List[yIndex];
			}
			set
			{
				// The setter accepts any value, including null, which AllWasOK would then fail on
				// when cast and read.
				this.List[yIndex] = value;
			}
		}

		/// <summary>
		/// Gibt an, ob alle SQL-Batches in dieser Auflistung ohne Fehler ausgeführt wurden.
		/// </summary>
		public bool AllWasOK
		{
			get
			{
				bool bAllWasOK = true;

				// Stops at the first failed batch; an empty collection gives true.
				foreach (object oResult in this.List)
				{
					if (! ((SQLBatchExecutingResult) oResult).ExecutionWasOK)
					{
						bAllWasOK = false;
						break;
					}
				}
				
				return bAllWasOK;
			}
		}

		/// <summary>
		/// Der ExceptionListener, auf dem Fehler von diesen SQL-Batches gemeldet werden.
		/// </summary>
		public ExceptionListener ExceptionListener
		{
			get{return this._listener;}
		}
	}
}

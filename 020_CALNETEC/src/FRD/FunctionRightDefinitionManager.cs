using System;
using System.Collections;
using System.Data.SqlClient;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;
using CALNETEC.FRD.Data;

/*
 * FunctionRightDefinitionManager
 * ------------------------------
 * 
 * Allgemeines
 * -----------
 * Diese Komponente verwaltet die Menge der FRD's. Zu jedem FRD's gehoert eine GUID, die Einzigartigkeit
 * garantiert.
 * 
 * Details
 * -------
 * Die Komponente greift im Hintergrund per SQL auf die Tabelle FunctionRight zu.
 */

namespace CALNETEC.FRD
{
	/// <summary>
	/// Der FRDManager verwaltet Funktionsrechtdefinitionen.
	/// </summary>
	public class FunctionRightDefinitionManager : MarshalByRefObject, IFunctionRightDefinitionManager, IComparer
	{


		/// <summary>
		/// Der Konstruktor
		/// </summary>
		public FunctionRightDefinitionManager(ITransactionManagerProvider yTransactionManagerProvider)
		{
			_tmanPro = yTransactionManagerProvider;
		}

        /// <summary>
        /// TransactionManager
        /// </summary>
		private TransactionManager _TransactionManager
		{
			get{ return _tmanPro.TransactionManager; }
		}



		// high level api 

		/// <summary>
		/// Stellt sicher, dass die angegebenen FRD vorhandenen sind.
		/// </summary>
		/// <param name="yFunctionRights"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public bool EnsureFunctionRights(FunctionRightDefinition[] yFunctionRights,ExceptionListener yListener)
		{
			bool mySuccess=true;

			ArrayList alUpdateReq=new ArrayList();
			foreach(FunctionRightDefinition fd in yFunctionRights)
			{
				// Only definitions missing from the cache or differing in Name or Description are
				// written, so an all-identical input writes nothing.
				if(!IdentMitCache(fd)) // cache benutzen
					alUpdateReq.Add(fd);
			}

			// Each pass takes at most MaximumFRDsAtOnce definitions from the front of the queue
			// and runs them in its own serializable transaction.
			while(alUpdateReq.Count>0)
			{
				// den gesamten Command aufbauen
				SqlCommand cmd=new SqlCommand();

				int i=0;
				while(i<MaximumFRDsAtOnce)
				{
					// den Command aufbauen
					if(alUpdateReq.Count<=0)
						break;

					FunctionRightDefinition desiredFRD=alUpdateReq[0] as FunctionRightDefinition;

					AddEnsureFunctionRightToCommand(i,desiredFRD,cmd);
      				i++;
					alUpdateReq.RemoveAt(0);
				}

				if(i>0)
				{
					// The timeout grows with the batch size, e.g. 15 definitions give 30+75 = 105
					// seconds.
					cmd.CommandTimeout=30+i*5;

					
					// dem Command eine bessere Exception verpassen

					ExceptionListener  myListener=yListener.NewSubListener("EnsureFunctionRights");

					TransactionProvider myTransActionProvider=_TransactionManager.GetSerializableTransactionProviderWithDescription("EnsureFunctionRights");

					mySuccess=false;
					try
					{                            
						myTransActionProvider.ApplyToSQLCommand(cmd);
                       
						cmd.ExecuteNonQuery();
						mySuccess=true;
					}
					catch(Exception ex)
					{
						myListener.AddExceptionInfo(new ExceptionInfo(ex));
					}

					if (mySuccess)
						myTransActionProvider.Commit();
					else
						myTransActionProvider.Rollback();


					// The cache is marked stale even after a rollback, so the next read reloads
					// from the database.
					_dirty=true; // wenn was neues eingefuegt wird, dann ist der Cache undicht
				}
				else
					mySuccess=true; // in der Schlage wurden alle rechte wegiteriert

				// The first failed batch stops processing; earlier committed batches stay in
				// place.
				if(!mySuccess)
					break;
			}


			return mySuccess;
		}

		/// <summary>
		/// Liefert die FRD, wie sie beim FRDM bekannt sind.
		/// (Achtung! Diese Liste kann bereits ueberholt sein, wenn sich eine Anwendung MEHR Rechte wuenscht.!)
		/// </summary>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public FunctionRightDefinition[] GetFunctionRights(ExceptionListener yListener)
		{
			// ein wenig fuddeln, weil wir ein Array von der Laenge der ArrayList brauchen
			return _alFRDCache.ToArray(typeof(FunctionRightDefinition)) as FunctionRightDefinition[]; // _alFRDCache is sorted!
		}

		public FunctionRightDefinition LookupFRD(Guid yFRID)
		{
			return _htFRDCache[yFRID] as FunctionRightDefinition;
		}


		// low level api

		/// <summary>
		/// Fügt dem yCommand das notwendige hinzu (Statement, Parameter)
		/// </summary>
		/// <param name="yIndex"></param>
		/// <param name="yDefinition"></param>
		/// <param name="yCommand"></param>
		private void AddEnsureFunctionRightToCommand(int yIndex,FunctionRightDefinition yDefinition,SqlCommand yCommand)
		{
			// Each definition adds an upsert: UPDATE by ID, then INSERT only if no row matched.
			// The index suffix keeps parameter names unique within one batch, e.g. index 3 gives
			// @yName13 and @yName23.
			string statement="UPDATE FunctionRight SET Name=@yName1"+yIndex+", Description=@yDescription1"+yIndex
				+" WHERE ID=@yID1"+yIndex+"\r\n";

			SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters,"@yName1"+yIndex, yDefinition.Name );
			SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters,"@yDescription1"+yIndex, yDefinition.Description);
			SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters,"@yID1"+yIndex, yDefinition.ID);

			statement+="IF @@ROWCOUNT=0\r\n";
			statement+="INSERT INTO FunctionRight (ID,Name,Description) VALUES (@yID2"+yIndex+",@yName2"+yIndex+",@yDescription2"+yIndex+")";

			SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters,"@yID2"+yIndex, yDefinition.ID);
			SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters,"@yName2"+yIndex, yDefinition.Name);				
			SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters,"@yDescription2"+yIndex, yDefinition.Description);
			// Statements are appended, so one command runs a whole batch in a single round trip.
			yCommand.CommandText+=statement;
		}

		/// <summary>
		/// Initialisiert den Cache neu aus der Datenbank.
		/// </summary>
		private void InitCache()
		{
			// sofern der Cache nicht mehr den aktuellen datenbestand wiederspiegelt, wird er hier refreshed
			_htFRDsByID.Clear();

			bool done=false;

			ExceptionListener listen=new ExceptionListener("InitCache");

			// Reads use ReadUncommitted, so the cache may contain rows from transactions that are
			// not yet committed.
			TransactionProvider myTransActionProvider=_TransactionManager.GetTransactionProviderWithDescription(System.Data.IsolationLevel.ReadUncommitted, "InitCache");

			try
			{
				// aber den Cache neu aufbauen
				SqlCommand cmd=new SqlCommand();
				cmd.CommandText="SELECT ID,Name,Description FROM FunctionRight";

				myTransActionProvider.ApplyToSQLCommand(cmd);

				SqlDataReader dr=cmd.ExecuteReader();
				try
				{
					FunctionRightDefinition fdef=null;					
					while(dr.Read())
					{
						fdef=new FunctionRightDefinition(dr.GetGuid(0), dr.GetString(1),  dr.GetString(2));
						_htFRDsByID[fdef.ID]=fdef; // cache
					}
				}
				finally {dr.Close();}
				done=true;
			}
			catch(Exception ex)
			{
				listen.AddExceptionInfo(new ExceptionInfo(ex));
			}

			if (done)
				myTransActionProvider.Commit();
			else
				myTransActionProvider.Rollback();


			if(listen.HasCatchedExceptions)
				DebugLog.WriteLine(_logChannel,"Fehler bei InitCache:\r\n"+listen);

			// The sorted list is rebuilt from the hashtable after every load, so both views hold
			// the same entries.
			_alFRDsSorted=new ArrayList(_htFRDsByID.Values); // gleich vorsortieren
			_alFRDsSorted.Sort(this);

			// A failed load leaves the cache dirty, so the next access tries again; in the
			// meantime the cache is empty or partial.
			_dirty=!done;
		}


		/// <summary>
		/// Holt den FRDCache.
		/// </summary>
		private Hashtable _htFRDCache  // alle FRD's sind hier eingetragen
		{
			// Both cache accessors reload lazily when the cache is dirty, so any read can cause a
			// database query.
			get{
				if(_dirty)	
					InitCache();
				return _htFRDsByID;
			}
		}

		
		private ArrayList _alFRDCache  // alle FRD's sind hier eingetragen
		{
			get{
				if(_dirty)	
					InitCache();
				return _alFRDsSorted;
			}
		}
	


		/// <summary>
		/// Liest eine FRD aus dem Cache.
		/// </summary>
		/// <param name="yID"></param>
		/// <returns></returns>
		private FunctionRightDefinition GetFromCache(Guid yID)
		{
			return _htFRDCache[yID] as FunctionRightDefinition;		
		}


		/// <summary>
		/// Vergleicht eine FRD mit der FRD im Cache.
		/// </summary>
		/// <param name="yDefinition"></param>
		/// <returns></returns>
		private bool IdentMitCache(FunctionRightDefinition yDefinition)
		{
			bool isIdent=false;

			FunctionRightDefinition def=GetFromCache(yDefinition.ID);
			if(def!=null)
				if(def.Name==yDefinition.Name && def.Description==yDefinition.Description)
					isIdent=true;

			return isIdent;
		}

		

		/// <summary>
		/// Batch size limit; each definition adds six parameters, so a full batch uses 90.
		/// </summary>
		private const int MaximumFRDsAtOnce=15;

		// Logging
		private CALNETEC.Common.DebugLog.LogChannel _logChannel=CALNETEC.Common.DebugLog.LogChannel.GetLogChannel("FRD");
		// ueber die transaktionen
		private ITransactionManagerProvider _tmanPro;

		// cache
		Hashtable _htFRDsByID =new Hashtable(); // ein cache
		ArrayList _alFRDsSorted =new ArrayList();
		bool _dirty=true; // true, sofern _htFRDs nicht uptodate ist

		// interface
		int IComparer.Compare(Object x, Object y) 
		{
			// Sorting is by Name only; any other object compares as equal.
			if (x is FunctionRightDefinition && y is FunctionRightDefinition)
				return  ((FunctionRightDefinition)x).Name.CompareTo(((FunctionRightDefinition)y).Name);
		
			return 0;
		}

	}	
}

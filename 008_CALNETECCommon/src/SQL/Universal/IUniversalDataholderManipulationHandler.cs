/*
 * Declares hooks that a handler implements to run code before and after each kind of record
 * operation: queries by callback, by sink or into an array, set, get, partial update and delete.
 * It also declares two serializable enums for join type and update behaviour. Most hooks come in
 * Before/After pairs, and every hook receives the TransactionProvider and ExceptionListener of the
 * operation.
 */
namespace CALNETEC.Common.SQL.Universal
{
	using System;
	using System.Collections;

	using CALNETEC.Common.SQL.Universal.QueryDef;
	using CALNETEC.Common.Exceptions;


	public interface IUniversalDataholderManipulationHandler
	{
		/// <summary>
		/// The callback and sink variants give both the Before and the After hook an IDictionary
		/// parameter. A caller that passes the same dictionary to both lets an implementation carry
		/// values from one call to the other.
		/// </summary>
		void BeforeQueryRecordsWithCallback
			(UniversalDataHolderBase yCloneTemplate, UniversalManagerQueryDef yQueryDef, UniversalManagerSql.HandleDataHolderAtQueryDelegate yCallback, object yState, IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener);
		void AfterQueryRecordsWithCallback
			(UniversalDataHolderBase yCloneTemplate, UniversalManagerQueryDef yQueryDef, UniversalManagerSql.HandleDataHolderAtQueryDelegate yCallback, object yState, IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener);
		void BeforeQueryRecordsWithSink
			(UniversalDataHolderBase yCloneTemplate, UniversalManagerQueryDef yQueryDef, IUniversalDataHolderSink ySink, IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener);
		void AfterQueryRecordsWithSink
			(UniversalDataHolderBase yCloneTemplate, UniversalManagerQueryDef yQueryDef, IUniversalDataHolderSink ySink, IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener);

		/// <summary>
		/// BeforeQueryRecords gets only the template and the query definition. AfterQueryRecords
		/// also receives the queried data holders, so any inspection of results has to happen
		/// there.
		/// </summary>
		void BeforeQueryRecords
			(UniversalDataHolderBase yCloneTemplate, UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yListener);
		void AfterQueryRecords
			(UniversalDataHolderBase yCloneTemplate, UniversalDataHolderBase[] yQueriedDataholders, UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yListener);

		void BeforeSetRecords
			(UniversalDataHolderBase[] yDataHolders, TransactionProvider yTProvider, ExceptionListener yListener);
		void AfterSetRecords
			(UniversalDataHolderBase[] yDataHolders, TransactionProvider yTProvider, ExceptionListener yListener);

		/// <summary>
		/// BeforeGetRecords receives whether only one record is wanted, and AfterGetRecords
		/// receives the found holders in place of that flag.
		/// </summary>
		void BeforeGetRecords
			(UniversalDataHolderBase ySuchTemplate, bool yOnlyOneRecord, TransactionProvider yTProvider, ExceptionListener yListener);
		void AfterGetRecords
			(UniversalDataHolderBase ySuchTemplate, UniversalDataHolderBase[] yFoundDataHolders, TransactionProvider yTProvider, ExceptionListener yListener);

		void BeforeGetRecordsWithSink
			(UniversalDataHolderBase ySuchTemplate, IUniversalDataHolderSink ySink, IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener);
		void AfterGetRecordsWithSink
			(UniversalDataHolderBase ySuchTemplate, IUniversalDataHolderSink ySink, IDictionary yHandlerState, TransactionProvider yTProvider, ExceptionListener yListener);

		void BeforePartialUpdateRecords(UniversalDataHolderBase[] yUpdateTemplates, TransactionProvider yTProvider, ExceptionListener yListener);
		void AfterPartialUpdateRecords(UniversalDataHolderBase[] yUpdateTemplates, TransactionProvider yTProvider, ExceptionListener yListener);

		/// <summary>
		/// yPrefetch is passed by ref, so an implementation can change it and the caller reads the
		/// new value after the call. This hook has no After counterpart.
		/// </summary>
		void BeforePreDeleteRecords
			(UniversalDataHolderBase yDeleteTemplate, ref bool yPrefetch, TransactionProvider yTProvider, ExceptionListener yListener);
		void BeforeDeleteRecords(UniversalDataHolderBase yDeleteTemplate, UniversalDataHolderBase[] yDataHoldersToDelete, TransactionProvider yTProvider, ExceptionListener yListener);
		void AfterDeleteRecords(UniversalDataHolderBase yDeleteTemplate, UniversalDataHolderBase[] yDataHoldersToDelete, TransactionProvider yTProvider, ExceptionListener yListener);
	}


	/// <summary>
	/// Members have no explicit values, so Inner through Full are 0 to 3, the same numbers as in
	/// UMQDJoinType.
	/// </summary>
	[Serializable]
	public enum UMSSelectJoinTypes
	{
		Inner,
		Left,
		Right,
		Full
	}


	/// <summary>
	/// AutoUpdate is 0, which makes it the default value of a field of this type.
	/// </summary>
	[Serializable]
	public enum UniversalDataHolderUpdateBehaviour
	{
		AutoUpdate,
		UpdateWithSave
	}

}

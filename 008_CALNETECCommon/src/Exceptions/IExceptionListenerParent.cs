/*
 * Internal contract for an object that holds a first and a last ExceptionInfo. It can be set,
 * refreshed or cleared by equality, and it receives added-exception and acknowledgement notices
 * from ExceptionListener objects. It can itself be chained to a parent of the same type.
 */
namespace CALNETEC.Common.Exceptions
{
	internal interface IExceptionListenerParent
	{
		void SetLastExceptionInfo ( ExceptionInfo yExceptionInfo, ExceptionInfo yFirstExceptionInfo ) ;
		void SetParentExceptionListener ( IExceptionListenerParent yParent ) ;
		void ClearLastExceptionInfoIfEquals ( ExceptionInfo yExceptionInfo ) ;
		void ClearFirstExceptionInfoIfEquals ( ExceptionInfo yExceptionInfo ) ;
		bool IsSponsoringActive { get; }

		void RefreshLastExceptionInfo () ;

		void RefreshFirstExceptionInfo () ;
		/// <summary>
		/// StartSponsoring, StopSponsoring and ActivateForRenewal go together with the
		/// IsSponsoringActive flag above.
		/// </summary>
		void StartSponsoring () ;
		void StopSponsoring () ;
		void ActivateForRenewal () ;

		void HandleExceptionAdded ( ExceptionListener yListener, ExceptionInfo yInfo ) ;
		void HandleAcknowledgementPerformed ( ExceptionListener yListener ) ;

		void RemoveNotLinkedExceptionListener ( ExceptionListener yListener ) ;
	}
}

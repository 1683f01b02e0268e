using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections.Generic;

namespace CALNETEC.Common.Exceptions
{
	/// <summary>
	/// Dieser Sammler sammelt die verschiedenen Exceptions ein. Sobald die Exceptions in den Listen der Listener
	/// als "quitiert" gekennzeichnet wurden, können sie aus dem Sammler entfernt werden.
	/// </summary>
	public class ExceptionCollector
	{
		#region Ereignisse

		/// <summary>
		/// Tritt auf, wenn sich die Exceptionliste verändert hat.
		/// </summary>
		public static event EventHandler ListDirty ;

		/// <summary>
		/// Implementierung des Ereignisses ListDirty.
		/// </summary>
		protected static void OnListDirty()
		{
			// The event field is null while there are no subscribers.
			if ( ListDirty != null )
			{
				ListDirty( null, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Tritt auf, wenn eine Exception zur Liste hinzugefügt wurde.
		/// </summary>
		public static event ExceptionInfoHandledEventHandler ExceptionAdded ;

		/// <summary>
		/// Implementierung des Ereignisses ExceptionAdded.
		/// </summary>
		protected static void OnExceptionAdded( ExceptionInfoHandledEventArgs yArgs )
		{
			if ( ExceptionAdded != null )
			{
				ExceptionAdded( null, yArgs );
			}
		}

		#endregion

		#region Felder

		/// <summary>
		/// Collecting starts switched off, so nothing is gathered until Enabled is set to true.
		/// </summary>
		private static bool _enabled = false ;

		private static List<ExceptionInfo> _listExceptionInfos ;
		private static Hashtable _htExceptionInfosByID ;
		/// <summary>
		/// _count mirrors the list size and is only updated under _syncRoot, so readers do not
		/// touch the list itself.
		/// </summary>
		private static int _count ;

		private static object _syncRoot ;

		#endregion

		#region Konstruktoren

		static ExceptionCollector()
		{
			_listExceptionInfos = new System.Collections.Generic.List<ExceptionInfo>();
			_htExceptionInfosByID = new Hashtable();
			_count = 0 ;
			_syncRoot = new object();

			// The static constructor runs once, on first use of the class, so the collector
			// subscribes to the listener events exactly once.
			ExceptionListener.ExceptionInfoAdded += new ExceptionInfoHandledEventHandler( ExceptionListener_ExceptionInfoAdded );
			ExceptionListener.AcknowledgementPerformed += new EventHandler( ExceptionListener_AcknowledgementPerformed );
		}

		#endregion

		#region Eigenschaften

		/// <summary>
		/// Anzahl der Exceptions.
		/// </summary>
		public static int Count
		{
			get { return _count ; }
		}

		/// <summary>
		/// Schaltet auf, das Sammeln an oder aus.
		/// </summary>
		public static bool Enabled
		{
			get
			{
				return _enabled ;
			}
			set
			{
				_enabled = value ;
			}
		}

		#endregion

		#region Ereigishandler

		/// <summary>
		/// Ereignishandler
		/// </summary>
		private static void ExceptionListener_ExceptionInfoAdded( object ySender, ExceptionInfoHandledEventArgs yArgs )
		{
			// While collecting is switched off, incoming reports are dropped and are not picked up
			// later when it is switched on again.
			if ( ExceptionCollector._enabled == false )
			{
				return ;
			}

			HandleAdd( yArgs.ExListener, yArgs.ExInfos );
		}

		/// <summary>
		/// Ereignishandler
		/// </summary>
		private static void ExceptionListener_AcknowledgementPerformed(object sender, EventArgs e)
		{
			// While switched off, acknowledgements made elsewhere leave their entries in the list
			// until the next clean-up.
			if ( ExceptionCollector._enabled == false )
			{
				return ;
			}

			CleanExceptions();
		}

		#endregion

		#region öffentliche Methoden

		/// <summary>
		/// Sucht nach nicht als quittierte Exceptions. Sucht auch in den Sub-Listeners.
		/// </summary>
		/// <returns>Exceptioninfos.</returns>
		public static ExceptionInfo[] GetAllNotAcknowledgedExceptions()
		{
			// Matches are gathered into a separate list under the lock, so the returned array does
			// not change when the collector later changes.
			var exInfos = new System.Collections.ArrayList();

			lock( _syncRoot )
			{
				foreach ( ExceptionInfo info in _listExceptionInfos )
				{
					if ( info.Acknowledged == false )
					{
						exInfos.Add( info );
					}
				}
			}

			// When no unacknowledged entry exists, this returns an empty array, not null.
			return exInfos.ToArray(typeof(ExceptionInfo)) as ExceptionInfo[] ;
		}

		/// <summary>
		/// Quittiert die Exception.
		/// </summary>
		/// <param name="yExceptionInfo">Die zu quittierenden Exceptions.</param>
		public static void AcknowledgeException( params ExceptionInfo[] yExceptionInfo )
		{
			foreach ( ExceptionInfo info in yExceptionInfo )
			{
				info.Acknowledged = true ;
			}
			// CleanExceptions removes every acknowledged entry in the list, not only the ones
			// passed in here.
			CleanExceptions();
		}

		/// <summary>
		/// Quittiert alle Ausnahmen.
		/// </summary>
		public static void AcknowledgeAllExceptions()
		{
			lock( _syncRoot )
			{
				foreach ( ExceptionInfo info in _listExceptionInfos )
				{
					info.Acknowledged = true ;
				}

				// ClearAll takes _syncRoot again on the same thread. Monitor locks are reentrant,
				// so this nested lock does not block.
				ClearAll();
			}
		}

		/// <summary>
		/// Quittiert nur die Ausnahmen der angegebenen Exceptionsquelle.
		/// </summary>
		/// <param name="yListener">Die Exceptionsquelle.</param>
		public static void AcknowledgeExceptions( ExceptionListener yListener )
		{
			foreach ( ExceptionInfo info in yListener.VeryAllExceptions )
			{
				info.Acknowledged = true ;
			}

			// Entries of this listener that were never collected are still marked acknowledged.
			CleanExceptions();
		}

		#endregion

		#region Private Methoden

		/// <summary>
		/// Löscht beide Listen.
		/// </summary>
		private static void ClearAll()
		{
			lock( _syncRoot )
			{
				_htExceptionInfosByID.Clear();
				_listExceptionInfos.Clear();
				
				// Count auf die tatsächliche Größe der Liste einstellen.
				_count = _listExceptionInfos.Count ;
			}

			OnListDirty();
		}

		/// <summary>
		/// Löscht alle quittierten Exceptions von den Listen.
		/// </summary>
		private static void CleanExceptions()
		{
			bool somethingHasChanged = false ;

			lock( _syncRoot )
			{
				// The list's Count is read again on each pass because removals shrink the list
				// during the loop.
				for ( int i = 0 ; i < _listExceptionInfos.Count ; i++ )
				{
					ExceptionInfo info = _listExceptionInfos[i];
					if ( info.Acknowledged )
					{
						// RemoveRange ist undurchschaubar, daher mit RemoveAt!
						_listExceptionInfos.RemoveAt( i );
						// Step back one slot, because RemoveAt shifts the next entry into index i
						// and it would otherwise be skipped.
						i--;

						// das Element muß auch aus der Exceptionliste gelöscht werden!
						_htExceptionInfosByID.Remove( info.ID );

						somethingHasChanged = true ;
					}
				}

				// Count auf die tatsächliche Größe der Liste einstellen.
				_count = _listExceptionInfos.Count ;
			}

			if ( somethingHasChanged )
			{
				OnListDirty();
			}
		}

		/// <summary>
		/// Fügt die Exceptions in beide Listen ein, sofern sie nicht schon in dieser vorhanden sind.
		/// </summary>
		private static void HandleAdd( ExceptionListener yListener, ExceptionInfo[] yInfos )
		{
			bool somethingHasChanged = false ;

			// This holds only the entries newly added in this call, so ExceptionAdded reports the
			// additions rather than the whole list.
			List<ExceptionInfo> listExceptionInfos = new List<ExceptionInfo>() ;

			lock( _syncRoot )
			{
				foreach ( ExceptionInfo info in yInfos )
				{
					if ( info.Acknowledged == false )
					{
						// Client-Exceptions sollten die verschiedenen Listener unterscheiden, da davon
						// ausgegangen wird, dass jeder Client seine eigenen Ausnahmen verwalten sollte.
						if ( info.IsHasCatchedExceptionsException && yListener != null )
						{
							foreach ( ExceptionListener listener in yListener.SubExceptionListeners )
							{
								if ( listener._wasImported )
								{
									foreach ( ExceptionInfo info2 in listener.VeryAllExceptions )
									{
										// A container report is not stored itself. Instead, the
										// unacknowledged real exceptions of imported sub-listeners
										// are added. The ID table keeps an entry that is already
										// collected from being added twice.
										if ( info2.Acknowledged == false && info2.IsRealException && ! info2.IsHasCatchedExceptionsException && _htExceptionInfosByID.ContainsKey( info2.ID ) == false )
										{
											_listExceptionInfos.Add( info2 );
											_htExceptionInfosByID[ info2.ID ] = info2 ;

											listExceptionInfos.Add( info2 );

											somethingHasChanged = true ;
										}
									}
								}
							}
						}
						// Die normalen Ausnahmen
						else if ( info.IsRealException && _htExceptionInfosByID.ContainsKey( info.ID ) == false )
						{
							_listExceptionInfos.Add( info );
							_htExceptionInfosByID[ info.ID ] = info ;

							listExceptionInfos.Add( info );

							somethingHasChanged = true ;
						}
					}
				}
				
				if ( somethingHasChanged )
				{
					_count = _listExceptionInfos.Count ;
				}
			}

			// Both events are raised after the lock is released, so subscribers run without
			// holding _syncRoot.
			if ( somethingHasChanged )
			{
				// ListDirty fires before ExceptionAdded, and both fire only when at least one
				// entry was added.
				OnListDirty();
				OnExceptionAdded( new ExceptionInfoHandledEventArgs( yListener, listExceptionInfos.ToArray() ) );
			}
		}

		#endregion

	}
}

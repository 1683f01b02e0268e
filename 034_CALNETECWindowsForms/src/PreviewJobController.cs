/*
 * Runs preview requests in the background in stages: prepare, load, wait out the show delay, then
 * show, raising PreviewFailed when a stage that ran reports failure. Each StartShowPreview call
 * increments a stamp, and a running request checks before every stage that its stamp is still
 * current, so a newer request makes older ones stop quietly. Requests run on their own STA thread
 * or through an asynchronous delegate call, and one lock lets only one request run its stages at a
 * time. Prepare, show and failure handlers can be marshalled to InvokeControl's thread, whose
 * handle state is tracked from the control's own events.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms
{
	[ToolboxBitmap(typeof(PreviewJobController), "ToolboxBitmaps.PreviewJobController.bmp")]
	public class PreviewJobController : System.ComponentModel.Component
	{

		#region Variablen
		/// <summary>
		/// Private keys for the Component.Events list, one per event; the add, remove and raise
		/// members each use the same key.
		/// </summary>
		private object _eventKeyPreviewFailed = new object();
		private object _eventKeyShowPreview = new object();
		private object _eventKeyLoadPreview = new object();
		private object _eventKeyPreparePreview = new object();

		private bool _useRealThreads;
		/// <summary>
		/// Read and written only under _lockObjectStamp.
		/// </summary>
		private ulong _currentStamp = 0;
		private Control _invokeControl;
		private bool _invokePrepare = true;
		private bool _invokeShow = true;
		/// <summary>
		/// Kept current by the control's HandleCreated and HandleDestroyed events and checked
		/// before each Control.Invoke, because Invoke needs a created window handle.
		/// </summary>
		private bool _invokeControlHandleExists;
		/// <summary>
		/// Minimum time from the start of processing to the show stage; 0 or less means no wait.
		/// </summary>
		private long _showDelayMS;

		private RequestProcessDelegate _internHandleRequestDelegate;
		/// <summary>
		/// Maps stamp to Request; ClearSmallerStamps keeps only the newest entries.
		/// </summary>
		private Hashtable _htRequests = new Hashtable();
		private object _lockObjectStamp = new object();
		private object _lockObject = new object();
		private string _name = "";
		private Hashtable _htLinkedControls = new Hashtable();
		/// <summary>
		/// Set only in Dispose; a request waiting out its show delay polls it to stop early.
		/// </summary>
		private ManualResetEvent _mevWait = new ManualResetEvent(false);

		#endregion



		#region Delegates


		private delegate void RequestProcessDelegate(Request yRequest);
		/// <summary>
		/// Lets the On* methods re-run themselves on the UI thread through Control.Invoke and pass
		/// their bool result back.
		/// </summary>
		private delegate bool RequestHandlerDelegate(Request yRequest);

		#endregion

		#region Konstruktoren
		public PreviewJobController(string yName) : this()
		{
			_name = yName;
		}



		public PreviewJobController()
		{
			// Created once so that EndInternHandleRequest can call EndInvoke on the same delegate
			// instance that BeginInvoke used.
			_internHandleRequestDelegate = new RequestProcessDelegate(InternHandleRequest);
		}

		
		public PreviewJobController(System.Windows.Forms.Control yInvokeControl) : this()
		{
			InvokeControl = yInvokeControl;
		}


		#endregion

		#region Eigenschaften
		public bool InvokeControlHandleExists		
		{
			get{return _invokeControlHandleExists;}
			set{_invokeControlHandleExists = value;}
		}
		#endregion

		#region Events
		public event PreviewJobControllerDelegate PreparePreview
		{
			add{Events.AddHandler(_eventKeyPreparePreview, value);}
			remove{Events.RemoveHandler(_eventKeyPreparePreview, value);}
		}

		/// <summary>
		/// True when at least one handler is attached; without one the stage counts as successful.
		/// </summary>
		protected bool IsHookedPreparePreview()
		{
			return (Events[_eventKeyPreparePreview] != null);
		}

		private void RaisePreparePreview(object ySender, PreviewJobControllerArgs yArgs)
		{
			PreviewJobControllerDelegate del;
			if ((del = Events[_eventKeyPreparePreview] as PreviewJobControllerDelegate) != null)
				del(ySender, yArgs);
		}
		public event PreviewJobControllerDelegate LoadPreview
		{
			add{Events.AddHandler(_eventKeyLoadPreview, value);}
			remove{Events.RemoveHandler(_eventKeyLoadPreview, value);}
		}

		protected bool IsHookedLoadPreview()
		{
			return (Events[_eventKeyLoadPreview] != null);
		}

		private void RaiseLoadPreview(object ySender, PreviewJobControllerArgs yArgs)
		{
			PreviewJobControllerDelegate del;
			if ((del = Events[_eventKeyLoadPreview] as PreviewJobControllerDelegate) != null)
				del(ySender, yArgs);
		}

	
		public event PreviewJobControllerDelegate ShowPreview
		{
			add{Events.AddHandler(_eventKeyShowPreview, value);}
			remove{Events.RemoveHandler(_eventKeyShowPreview, value);}
		}

		protected bool IsHookedShowPreview()
		{
			return (Events[_eventKeyShowPreview] != null);
		}

		private void RaiseShowPreview(object ySender, PreviewJobControllerArgs yArgs)
		{
			PreviewJobControllerDelegate del;
			if ((del = Events[_eventKeyShowPreview] as PreviewJobControllerDelegate) != null)
				del(ySender, yArgs);
		}

		public event PreviewJobControllerDelegate PreviewFailed
		{
			add{Events.AddHandler(_eventKeyPreviewFailed, value);}
			remove{Events.RemoveHandler(_eventKeyPreviewFailed, value);}
		}

		protected bool IsHookedPreviewFailed()
		{
			return (Events[_eventKeyPreviewFailed] != null);
		}

		private void RaisePreviewFailed(object ySender, PreviewJobControllerArgs yArgs)
		{
			PreviewJobControllerDelegate del;
			if ((del = Events[_eventKeyPreviewFailed] as PreviewJobControllerDelegate) != null)
				del(ySender, yArgs);
		}

		#endregion


		#region Eigenschaften
		public string Name 
		{
			get{return _name;}
			set{_name = value;}
		}

		public ulong CurrentStamp
		{
			get
			{
				lock(_lockObjectStamp)
				{
					return _currentStamp;
				}
			}
		}

		/// <summary>
		/// Gibt an, nach welch langer Zeit in Millisekunden angezeigt werden soll.
		/// </summary>
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public long ShowDelayMS
		{
			get{return _showDelayMS;}
			set{_showDelayMS = value;}
		}

		/// <summary>
		/// Designer convention: ShowDelayMS is written to designer code only when it is not 0, and
		/// Reset restores 0.
		/// </summary>
		protected virtual bool ShouldSerializeShowDelayMS()
		{
			return ShowDelayMS != 0;
		}
		
		protected virtual void ResetShowDelayMS()
		{
			ShowDelayMS = 0;
		}
	
		public System.Windows.Forms.Control InvokeControl
		{
			get{return _invokeControl;}
			set
			{
				// Assigning the same control again does nothing; otherwise the old control's
				// events are unhooked before the new one is stored and hooked.
				if (_invokeControl != value)
				{
					EntlinkeInvokeControl();
					_invokeControl = value;
					VerlinkeInvokeControl();
				}
			}
		}

		public bool InvokePrepare
		{
			get{return _invokePrepare;}
			set{_invokePrepare = value;}
		}

		public bool InvokeShow
		{
			get{return _invokeShow;}
			set{_invokeShow = value;}
		}
		#endregion

		#region Öffentliche Methoden
		/// <summary>
		/// Erhöht den aktuellen Stempelwert
		/// </summary>
		public ulong IncrementCurrentStamp()
		{
			lock(_lockObjectStamp)
			{
				_currentStamp++;
				return _currentStamp;
			}
		}



		/// <summary>
		/// Beginnt die Vorschau
		/// </summary>
		public void StartShowPreview(params object[] yParameters)
		{
			// The delay is copied into the request now, so later changes to ShowDelayMS don't
			// affect it.
			Request request = new Request(this.IncrementCurrentStamp(), this.ShowDelayMS, this);
			request.Parameters = yParameters;
			lock(_lockObjectStamp)
			{
				_htRequests[request.Stamp] = request;
				// Example: with stamps 3, 4 and 5 stored and the new stamp 5, stamps 3 and 4 are
				// removed.
				ClearSmallerStamps(request.Stamp);
				if (_useRealThreads)
				{
					// The thread name is "PJC_" + Name + stamp with no separator, e.g. Name "grid"
					// and stamp 7 give "PJC_grid7".
					EngineThread thread = new EngineThread(new ThreadStart(request.HandleRequest));
					thread.SetApartmentState(ApartmentState.STA);
					thread.Name = "PJC_" + this.Name + request.Stamp.ToString();
					thread.Start();
				}
				else
					_internHandleRequestDelegate.BeginInvoke(request, new AsyncCallback(EndInternHandleRequest), null);
			}
		}

		
		#endregion

		#region Interne Methoden
		private void ClearSmallerStamps(ulong yCurrent)
		{
			// Locking again is fine, because Monitor locks are re-entrant and StartShowPreview
			// already holds this lock.
			lock(_lockObjectStamp)
			{
				ArrayList list = new ArrayList();
				foreach(DictionaryEntry entry in _htRequests)
				{
					if ((ulong)entry.Key < yCurrent)
						list.Add(entry.Key);
				}
				foreach(ulong stamp in list)
					_htRequests.Remove(stamp);
			}
		}

		/// <summary>
		/// EndInvoke rethrows any exception from the call, so it is logged here; the null check
		/// covers Dispose having cleared the delegate.
		/// </summary>
		private void EndInternHandleRequest(System.IAsyncResult yResult)
		{
			try
			{
				if (_internHandleRequestDelegate != null)
					_internHandleRequestDelegate.EndInvoke(yResult);
			}
			catch(Exception ex)
			{
			DebugLog.WriteLine(new ExceptionInfo(ex));
			}
		}


		/// <summary>
		/// A stage that is skipped because the request went stale leaves ok true, so only a stage
		/// that ran and returned false leads to PreviewFailed.
		/// </summary>
		private void InternHandleRequest(Request yRequest)
		{
			try
			{
				// Serialises whole requests: a newer request waits here until the older one has
				// finished or skipped its remaining stages.
				lock(_lockObject)
				{
					bool ok = true;
					// The deadline is fixed before prepare and load, so their time counts toward
					// the delay. Example: a 500 ms delay with 300 ms spent in prepare and load
					// leaves about 200 ms of waiting.
					DateTime dtp = DateTime.MinValue;
					if (yRequest.DelayShowMS > 0) //Wartezeit angegeben
						dtp = DateTime.Now.AddMilliseconds(yRequest.DelayShowMS);

					//____Ist der Request noch aktuell
					//__Vorbereitung
					if (yRequest.Stamp == this.CurrentStamp)
						ok = ok && OnPreparePreview(yRequest);

					//____Ist der Request noch aktuell
					//__Laden
					if (yRequest.Stamp == this.CurrentStamp)
						ok = ok && OnLoadPreview(yRequest);

					//Warten bis die Wartezeit abgelaufen ist, falls der Request noch aktuell ist
					bool doShow = true;
					// The loop below does not recheck the stamp, so a newer request blocked on the
					// lock waits until this deadline passes or Dispose sets the event.
					if (yRequest.Stamp == this.CurrentStamp)
					{
						if (yRequest.DelayShowMS > 0) //Wartezeit angegeben
						{
							if (DateTime.Now < dtp)
							{
								do
								{
									try
									{
										if (_mevWait != null)
										{
											// Waits in 50 ms slices; true means the event was set,
											// which cancels the show stage.
											if (_mevWait.WaitOne(50))
											{
												doShow = false;
												//Abbruch
												break;
											}
										}
									}
									catch
									{
										// An exception here (for example from an event disposed
										// meanwhile) ends the wait but leaves doShow true.
										break;	//Abbruch
									}

								} while (DateTime.Now < dtp);
							}
						}
					}
					if ((yRequest.Stamp == this.CurrentStamp) && doShow)
					{
						//__Anzeigen
                        ok = ok && OnShowPreview(yRequest);
                    }

					if (!ok)
						OnPreviewFailed(yRequest);
				}
			}
			catch(Exception ex)
			{
				// ObjectDisposedException is swallowed silently; any other exception is logged
				// with its details.
				if (!(ex is ObjectDisposedException))
			DebugLog.WriteLine("Fehler beim Abarbeiten des StartShowPreview-Requests:\r\n" + new ExceptionInfo(ex).ToString());			}
		}

		/// <summary>
		/// With InvokePrepare set and called off the UI thread, it runs itself again through
		/// Invoke, blocking until the UI thread returns; that inner call sees InvokeRequired false
		/// and raises the event. With a null control or no handle it logs and fails. With
		/// InvokePrepare off, it raises the event on the worker thread.
		/// </summary>
		private bool OnPreparePreview(Request yRequest)
		{
			if (InvokePrepare)
			{
				if (InvokeControl != null)
				{

					if (InvokeControl.InvokeRequired)
					{
						if (InvokeControlHandleExists)
						{
							return (bool)InvokeControl.Invoke(new RequestHandlerDelegate(OnPreparePreview), new object[]{yRequest});
						}
						else
						{
			DebugLog.WriteLine("OnPreparePreview: ACHTUNG!! Das zum Invoken auserkorene Control besitzt keinen Fensterhandle!!");
							return false;
						}
					}
				}
				else
				{
			DebugLog.WriteLine("OnPreparePreview: ACHTUNG!! Das zum Invoken auserkorene Control ist null!!" + new string('*', 150));
					return false;
				}
			}

			if (IsHookedPreparePreview())
			{
				// The args share the request's Parameters array and Context table, so data a
				// handler stores in Context is visible to later stages. Ok starts false, so a
				// handler must set it to true or the request fails.
				PreviewJobControllerArgs args = new PreviewJobControllerArgs(yRequest.Parameters, yRequest.Context);
				RaisePreparePreview(this, args);
				return args.Ok;				
			}
			else
				return true;
		}



		/// <summary>
		/// Never marshalled: LoadPreview handlers run on the worker thread.
		/// </summary>
		private bool OnLoadPreview(Request yRequest)
		{
			if (IsHookedLoadPreview())
			{
				PreviewJobControllerArgs args = new PreviewJobControllerArgs(yRequest.Parameters, yRequest.Context);
				RaiseLoadPreview(this, args);
				return args.Ok;				
			}
			else
				return true;
		}

		/// <summary>
		/// Same marshalling rules as OnPreparePreview, controlled by InvokeShow.
		/// </summary>
		private bool OnShowPreview(Request yRequest)
		{
			if (InvokeShow)
			{
				if (InvokeControl != null)
				{
					if (InvokeControl.InvokeRequired)
					{
						if (InvokeControlHandleExists)
						{
							return (bool)InvokeControl.Invoke(new RequestHandlerDelegate(OnShowPreview), new object[]{yRequest});
						}
						else
						{
			DebugLog.WriteLine("OnShowPreview: ACHTUNG!! Das zum Invoken auserkorene Control besitzt keinen Fensterhandle!!");
							return false;
						}
					}
				}
				else
				{
			DebugLog.WriteLine("OnShowPreview: ACHTUNG!! Das zum Invoken auserkorene Control ist null!!" + new string('*', 150));
					return false;
				}
			}
			if (IsHookedShowPreview())
			{
				PreviewJobControllerArgs args = new PreviewJobControllerArgs(yRequest.Parameters, yRequest.Context);
				RaiseShowPreview(this, args);
				return args.Ok;				
			}
			else
				return true;
		}


		/// <summary>
		/// No flag controls marshalling here: without an InvokeControl it logs and returns false
		/// without raising PreviewFailed, and otherwise it runs on the control's thread.
		/// </summary>
		private bool OnPreviewFailed(Request yRequest)
		{
			if (InvokeControl != null)
			{
				if (InvokeControl.InvokeRequired)
				{
					if (InvokeControlHandleExists)
					{
						return (bool)InvokeControl.Invoke(new RequestHandlerDelegate(OnPreviewFailed), new object[]{yRequest});
					}
					else
					{
			DebugLog.WriteLine("ACHTUNG!! Das zum Invoken auserkorene Control besitzt keinen Fensterhandle!!");
						return false;
					}
				}
			}
			else
			{
			DebugLog.WriteLine("OnPreviewFailed: ACHTUNG!! Das zum Invoken auserkorene Control ist null!!" + new string('*', 150));
				return false;
			}
			if (IsHookedPreviewFailed())
			{
				PreviewJobControllerArgs args = new PreviewJobControllerArgs(yRequest.Parameters, yRequest.Context);
				RaisePreviewFailed(this, args);
				return args.Ok;				
			}
			else
				return true;
		}


		#endregion

		#region Hilfsklassen

		/// <summary>
		/// Datenobjekt für eine Anfrage
		/// </summary>
		private class Request
		{
			/// <summary>
			/// One request per StartShowPreview call; Context starts empty for each request and is
			/// shared by all of its stages.
			/// </summary>
			PreviewJobController _parentController;
			ulong _stamp;
			object[] _parameters;
			long _delayShowMS;
			Hashtable _context = new Hashtable();

			public Request(ulong yStamp, long yDelayShowMS, PreviewJobController yParentController)
			{
				_parentController = yParentController; 				
				_stamp = yStamp;
				_delayShowMS = yDelayShowMS;
			}

			public ulong Stamp {get{return _stamp;}}
			public object[] Parameters {get{return _parameters;}set{_parameters = value;}}
			public Hashtable Context {get{return _context;}}

			/// <summary>
			/// Thread entry point when UseRealThreads is set.
			/// </summary>
			public void HandleRequest()
			{
				_parentController.InternHandleRequest(this);
			}

			public long DelayShowMS {get{return _delayShowMS;}}
		}


		#endregion

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			// Unhooks from the control before the references are dropped. Clearing the delegate
			// makes EndInternHandleRequest skip EndInvoke.
			EntlinkeInvokeControl();
			_invokeControl = null;
			_internHandleRequestDelegate = null;
			_htRequests.Clear();

			Events.Dispose();

			if (_mevWait != null)
			{
				try
				{
					// Setting the event before disposing it wakes a request waiting out its delay
					// so it skips the show stage; each step ignores its own exceptions.
					_mevWait.Set();
				}
				catch
				{
				}
				try
				{
					_mevWait.Dispose();
				}
				catch
				{
				}
			}
			_mevWait = null;

			base.Dispose (disposing);
		}

		#endregion

		#region Private Methoden

		/// <summary>
		/// Records the current handle state, then uses _htLinkedControls as a set so each control's
		/// events are hooked only once.
		/// </summary>
		private void VerlinkeInvokeControl()
		{
			if (_invokeControl != null)
			{
				try
				{
					_invokeControlHandleExists = _invokeControl.IsHandleCreated;
				}
				catch
				{
					_invokeControlHandleExists = false;
				}

				lock(_htLinkedControls.SyncRoot)
				{
					if (!_htLinkedControls.ContainsKey(_invokeControl))
					{ 
						_invokeControl.Disposed += new EventHandler(_invokeControl_Disposed);
						_invokeControl.HandleCreated += new EventHandler(_invokeControl_HandleCreated);
						_invokeControl.HandleDestroyed += new EventHandler(_invokeControl_HandleDestroyed);
						_htLinkedControls[_invokeControl] = null;
					}
				}
			}
		}

		
		private void EntlinkeInvokeControl()
		{
			if (_invokeControl != null)
			{
				lock(_htLinkedControls.SyncRoot)
				{
					// Iterates over a copy, because removing entries while enumerating the
					// Hashtable itself would throw. Every linked control is unhooked, not only the
					// current one.
					foreach(DictionaryEntry de in new ArrayList(_htLinkedControls))
					{
						Control o = (de.Key as Control);
						o.Disposed -= new EventHandler(_invokeControl_Disposed);
						o.HandleCreated -= new EventHandler(_invokeControl_HandleCreated);
						o.HandleDestroyed -= new EventHandler(_invokeControl_HandleDestroyed);
						_htLinkedControls.Remove(o);
					}
				}
			}
		}
		#endregion


		#region EventHandler
		/// <summary>
		/// Drops the disposed control, so later marshalling attempts log and fail instead of
		/// calling into it.
		/// </summary>
		private void _invokeControl_Disposed(object sender, EventArgs e)
		{
			EntlinkeInvokeControl();
			_invokeControl = null;
			InvokeControlHandleExists = false;
		}

		private void _invokeControl_HandleCreated(object sender, EventArgs e)
		{
			InvokeControlHandleExists = true;
		}

		private void _invokeControl_HandleDestroyed(object sender, EventArgs e)
		{
			InvokeControlHandleExists = false;
		}

		#endregion

		/// <summary>
		/// Read when each request starts, so a change only affects later requests.
		/// </summary>
		public bool UseRealThreads
		{
			get{return _useRealThreads;}
			set{_useRealThreads = value;}
		}
	}


}

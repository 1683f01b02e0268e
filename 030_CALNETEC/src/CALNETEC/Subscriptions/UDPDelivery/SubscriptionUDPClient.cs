/*
 * Receives subscription activations as UDP datagrams over IPv4 and IPv6, reassembles them and
 * passes them to subscribers of ActivationsReceived. The constructor opens the sockets, and
 * StartActiveComponent then starts two worker threads that share the locked _receivedDataGrams
 * buffer and the _mevPayAttention signal. One thread drains both sockets, deserializes each
 * payload into datagram parts and appends them to the buffer. The other groups parts by Id,
 * removes complete and expired parts, builds one activation per complete group, sends an
 * acknowledgement to the sender and raises the event. Disposal sets _disposed and signals the
 * event so both loops can end.
 */
using CALNETEC.Common;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;

namespace CALNETEC.Subscriptions.UDPDelivery
{
	/// <summary>
	/// Extends MarshalByRefWithLifetimeManagement and overrides its Dispose(bool) to release
	/// sockets, the wait handle and the event list after the base has run.
	/// </summary>
	public class SubscriptionUDPClient : MarshalByRefWithLifetimeManagement
	{
		private static LogChannel _logChannel = LogChannel.GetLogChannel(nameof(SubscriptionUDPClient));
		
		/// <summary>
		/// Each socket is null if it could not be created; all users check for null before
		/// receiving or sending.
		/// </summary>
		private UdpClient _udpClientV4 = null;
		private UdpClient _udpClientV6 = null;
		private EngineThread _etWorkerThreadReceiveDatagrams = null;
		private EngineThread _etWorkerThreadHandleReceivedDatagrams = null;
		private bool _disposed = false;
		/// <summary>
		/// Starts empty and stays empty when no IPv4 socket could be opened.
		/// </summary>
		private IPEndPoint[] _localEndPoints = new IPEndPoint[] { };
		private EventHandlerList _events;
		private object _eventKeyActivationsReceived = new object();
		/// <summary>
		/// Shared between the receive thread, the handler thread and DatagramBufferCount; every
		/// access locks on this list.
		/// </summary>
		private List<SubscriptionUDPDatagramData> _receivedDataGrams = new List<SubscriptionUDPDatagramData>();
		/// <summary>
		/// Wakes the handler thread when the receive thread has buffered data, and wakes both loops
		/// on disposal. A null value also ends both loops.
		/// </summary>
		private ManualResetEvent _mevPayAttention = new ManualResetEvent(false);
		/// <summary>
		/// Timeout in milliseconds for each idle wait of the worker loops, read again on every
		/// pass, so later changes take effect.
		/// </summary>
		private int _noReceiveTaktungMS = 250;
		/// <summary>
		/// Parts whose Timestamp is older than now minus this many seconds are dropped while the
		/// handler thread reassembles.
		/// </summary>
		private int _maximumDatagramAgeSeconds = 100;
		/// <summary>
		/// The default range of 5210 to 5299 is kept unless the constructor receives a valid range.
		/// </summary>
		private int _minPortNumber = 5210;
		private int _maxPortNumber = 5299;
		private long _ackCount = 0;
		private long _activationCountReceived = 0;
		private long _datagramCountReceived = 0;
		private long _datagramCountTooOldDeleted = 0;
		private long _datagramCountSuccessfulDeleted = 0;
		/// <summary>
		/// A single formatter is shared by the receive thread and the acknowledgement tasks, so
		/// each use locks on it. Its binder limits which types a payload may contain.
		/// </summary>
		private BinaryFormatter _formy = new BinaryFormatter() { Binder = new DatagramSerializationBinder() };
		
		public SubscriptionUDPClient(int yMinPortNumber, int yMaxPortNumber)
		{
			// Both bounds must be positive and the maximum strictly greater than the minimum. For
			// example, (6000, 6000) or (0, 6100) leaves the defaults in place, while (6000, 6100)
			// replaces them.
			if ((yMinPortNumber > 0) && (yMaxPortNumber > 0) && (yMaxPortNumber > yMinPortNumber))
			{
				_minPortNumber = yMinPortNumber;
				_maxPortNumber = yMaxPortNumber;
			}
			_events = new System.ComponentModel.EventHandlerList();
			// Sockets are opened here, but nothing is received until StartActiveComponent starts
			// the worker threads.
			OpenUDPSockets();
		}
		
		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);
			// The flag is set and the wait handle is signalled before the sockets are disposed, so
			// both loops can leave their wait and see that they must stop.
			_disposed = true;
			_mevPayAttention?.Set();
			try
			{
				_udpClientV4?.Dispose();
			}
			catch { }
			_udpClientV4 = null;
			try
			{
				_udpClientV6?.Dispose();
			}
			catch { }
			_udpClientV6 = null;
			_mevPayAttention?.Dispose();
			_mevPayAttention = null;
			_events?.Dispose();
			_events = null;
		}
		
		/// <summary>
		/// Handlers are stored in the EventHandlerList under a private key object rather than in a
		/// delegate field.
		/// </summary>
		public event SubscriptionUDPActivationsReceivedEventHandler ActivationsReceived
		{
			add
			{
				this.Events.AddHandler(_eventKeyActivationsReceived, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyActivationsReceived, value);
			}
		}
		protected bool IsHookedActivationsReceived()
		{
			return (this.Events[_eventKeyActivationsReceived] != null);
		}
		protected virtual void OnActivationsReceived(object ySender, SubscriptionUDPActivationsReceivedEventArgs yArgs)
		{
			// Looks up the combined delegate for the key. It is invoked on the handler thread that
			// called HandleReceivedSubscriptionActivations.
			SubscriptionUDPActivationsReceivedEventHandler handler = (SubscriptionUDPActivationsReceivedEventHandler)(this.Events[_eventKeyActivationsReceived] as SubscriptionUDPActivationsReceivedEventHandler);
			if (handler != null)
			{
				handler(ySender, yArgs);
			}
		}

		
		public IPEndPoint[] LocalEndPoints
		{
			get => _localEndPoints; 
		}
		
		public int NoReceiveTaktungMS
		{
			get => _noReceiveTaktungMS; 
			set => _noReceiveTaktungMS = value; 
		}
		
		public int MaximumDatagramAgeSeconds
		{
			get => _maximumDatagramAgeSeconds; 
			set => _maximumDatagramAgeSeconds = value; 
		}
		
		/// <summary>
		/// Creates a new list when the field is null, which is also the state after Dispose has
		/// released the old one.
		/// </summary>
		protected EventHandlerList Events
		{
			get
			{
				if(_events == null)
				{
					_events = new System.ComponentModel.EventHandlerList();
				}
				return _events;
			}
		}
		
		public int DatagramBufferCount
		{
			get
			{
				lock (_receivedDataGrams)
				{
					return _receivedDataGrams.Count;
				}
			}
		}
		public long AckSentCount
		{
			get => _ackCount;
		}
		public long ActivationCountReceived
		{
			get => _activationCountReceived;
		}
		public long DatagramCountReceived
		{
			get => _datagramCountReceived;
		}
		public long DatagramCountTooOldDeleted
		{
			get => _datagramCountTooOldDeleted;
		}
		public long DatagramCountSuccessfulDeleted
		{
			get => _datagramCountSuccessfulDeleted;
		}
		
		public void StartActiveComponent()
		{
			#region Activate WorkerThreadReceiveDataGrams
			try
			{
				EngineThread etReceiveDatagrams = new EngineThread(new ThreadStart(this.WorkerThreadReceiveDataGrams));
				etReceiveDatagrams.Name = "WorkerThreadReceiveSubscriptionUDPDataGrams";
				etReceiveDatagrams.IsBackground = true;
				etReceiveDatagrams.Priority = ThreadPriority.Normal;
				etReceiveDatagrams.Start();
				_etWorkerThreadReceiveDatagrams = etReceiveDatagrams;
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine(_logChannel, "Fehler beim Starten des WorkerThreadReceiveSubscriptionUDPDataGrams:\r\n{0}", new ExceptionInfo(ex));
			}
			#endregion
			#region Activate WorkerThreadHandleReceivedDataGrams
			try
			{
				EngineThread etHandleReceivedDatagrams = new EngineThread(new ThreadStart(this.WorkerThreadHandleReceivedDataGrams));
				etHandleReceivedDatagrams.Name = "WorkerThreadHandleReceivedSubscriptionUDPDataGrams";
				etHandleReceivedDatagrams.IsBackground = true;
				etHandleReceivedDatagrams.Priority = ThreadPriority.Normal;
				etHandleReceivedDatagrams.Start();
				_etWorkerThreadHandleReceivedDatagrams = etHandleReceivedDatagrams;
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine(_logChannel, "Fehler beim Starten des WorkerThreadReceiveSubscriptionUDPDataGrams:\r\n{0}", new ExceptionInfo(ex));
			}
			#endregion
		}

		/// <summary>
		/// Picks the socket that matches the family of the sender's endpoint, so acknowledgements
		/// go out over IPv4 or IPv6 as the part arrived. Any other family yields null.
		/// </summary>
		private UdpClient GetSuitableClient(IPEndPoint yIPE)
		{
			switch (yIPE.AddressFamily)
			{
				case AddressFamily.InterNetwork:
					return _udpClientV4;
				case AddressFamily.InterNetworkV6:
					return _udpClientV6;
				default: return null;
			}
		}
		
		private void OpenUDPSockets(ExceptionListener yListener = null)
		{
			ExceptionListener _el = new ExceptionListener(nameof(this.OpenUDPSockets));
			try
			{
				List<IPEndPoint> endPoints = new List<IPEndPoint>();
				int portNumber = 0;
				// The IPv6 socket is only attempted once an IPv4 socket exists, and it is given
				// the IPv4 port number. If IPv4 fails, both sockets stay null and no endpoints are
				// published.
				_udpClientV4 = UDPUtilities.CreateUdpClient(_minPortNumber, _maxPortNumber, AddressFamily.InterNetwork, null);
				if (_udpClientV4 != null)
				{
					portNumber = UDPUtilities.E2XPortNummer(_udpClientV4);
					UDPUtilities.E2XIPEndPoint(_udpClientV4).DoWith(ipe => endPoints.Add(ipe));
					_udpClientV6 = UDPUtilities.CreateUdpClient(_minPortNumber, _maxPortNumber, AddressFamily.InterNetworkV6, portNumber);
					UDPUtilities.E2XIPEndPoint(_udpClientV6).DoWith(ipe => endPoints.Add(ipe));
				}
				_localEndPoints = endPoints.ToArray();
			}
			catch (Exception ex)
			{
				// Errors are collected rather than thrown, so the constructor completes even if no
				// socket could be opened.
				_el.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				_el.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}
		
		private void WorkerThreadReceiveDataGrams()
		{
			try
			{
				while (!this._disposed && this._mevPayAttention != null)
				{
					// Both sockets are checked on every pass, each in its own try block, so a
					// failure on one family does not skip the other.
					bool yDataReceived = false;
					try
					{
						if ((_udpClientV4 != null) && CheckUdpClientForReceivedData(_udpClientV4))
						{
							yDataReceived = true;
						}
					}
					catch (Exception ex)
					{
						SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
					}
					try
					{
						if ((_udpClientV6 != null) && CheckUdpClientForReceivedData(_udpClientV6))
						{
							yDataReceived = true;
						}
					}
					catch (Exception ex)
					{
						SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
					}
					// Buffered data signals the handler thread and the loop polls again at once.
					// Otherwise it waits up to _noReceiveTaktungMS and clears the signal when
					// woken.
					if (yDataReceived)
					{
						try
						{
							_mevPayAttention.Set();
						}
						catch { }
					}
					else if (this._mevPayAttention != null)
					{
						try
						{
							if (this._mevPayAttention.WaitOne(_noReceiveTaktungMS))
							{
								this._mevPayAttention.Reset();
							}
						}
						catch { }
					}
				}
			}
			catch (ThreadAbortException)
			{
				// Clears a pending abort so the thread can finish normally instead of having the
				// abort raised again.
				EngineThread.ResetAbort();
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine(_logChannel, "Fehler beim Empfangen von Subscription-UDP-Datagrammen, der Empfang wird nicht mehr zur Verfügung stehen:\r\n{0}", new ExceptionInfo(ex));
			}
		}
		
		private void WorkerThreadHandleReceivedDataGrams()
		{
			try
			{
				while (!this._disposed && this._mevPayAttention != null)
				{
					bool yDataReceived = false;
					// yDataReceived comes back true whenever the buffer held any part, complete or
					// not, so the loop then skips its wait and runs again.
					HandleReceivedDatagrams(out yDataReceived);
					if (!yDataReceived && this._mevPayAttention != null)
					{
						try
						{
							if (this._mevPayAttention.WaitOne(_noReceiveTaktungMS))
							{
								this._mevPayAttention.Reset();
							}
						}
						catch { }
					}
				}
			}
			catch (ThreadAbortException)
			{
				EngineThread.ResetAbort();
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine(_logChannel, "Fehler beim Behandeln von Subscription-UDP-Datagrammen, das Behandeln wird nicht mehr zur Verfügung stehen:\r\n{0}", new ExceptionInfo(ex));
			}
		}
		
		private void HandleReceivedDatagrams(out bool yDataReceived, ExceptionListener yListener = null)
		{
			yDataReceived = false;
			ExceptionListener _el = new ExceptionListener(nameof(this.HandleReceivedDatagrams));
			try
			{
				List<DGBucket> yCompleteBuckets = new List<DGBucket>();
				// Buckets are rebuilt from scratch on every call, so a group is only complete if
				// all of its parts are in the buffer at the same time.
				System.Collections.Hashtable buckets = new System.Collections.Hashtable(); // Id --> DGBucket
				lock (_receivedDataGrams)
				{
					foreach (SubscriptionUDPDatagramData dg in _receivedDataGrams)
					{
						yDataReceived = true;
						// The first part seen for an Id fixes the bucket size through its
						// SequenceCount. A part with an out-of-range Sequence is ignored, and a
						// duplicate Sequence replaces the earlier one.
						DGBucket bucket = buckets[dg.Id] as DGBucket;
						if(bucket == null)
						{
							bucket = new DGBucket(dg.Id, dg.SequenceCount, dg.ReceivedFrom);
							buckets[dg.Id] = bucket;
						}
						if((dg.Sequence >= 0) && (dg.Sequence < bucket._dgrams.Length))
						{
							bucket._dgrams[dg.Sequence] = dg;
						}
					}
					// With SequenceCount 3 and parts 0 and 2 buffered, the bucket stays incomplete
					// and both parts remain. Once part 1 arrives, all three parts are removed and
					// counted as successful on that pass.
					for (int i = 0; i < _receivedDataGrams.Count; i++)
					{
						SubscriptionUDPDatagramData dg = _receivedDataGrams[i];
						DGBucket bucket = buckets[dg.Id] as DGBucket;
						if(bucket?.FinallyIsItComplete() ?? false)
						{
							_receivedDataGrams.RemoveAt(i);
							i--;
							IncrementSuccessfulDatagramCount();
						}
					}
					// Expired parts are pruned under the same lock, so incomplete groups cannot
					// pile up forever.
					CheckTooOldDatagrams();
				}
				// Activations are built and the event is raised after the lock is released, so
				// slow handlers do not block the receive thread from buffering.
				foreach(DGBucket bucket in buckets.Values)
				{
					if (bucket.FinallyIsItComplete())
					{
						yCompleteBuckets.Add(bucket);
					}
				}
				if (yCompleteBuckets.Count > 0)
				{
					HandleReceivedSubscriptionActivations(yCompleteBuckets);
				}
			}
			catch (Exception ex)
			{
				_el.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				_el.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}
		
		private void CheckTooOldDatagrams()
		{
			lock (_receivedDataGrams)
			{
				long oldTimestamp = DataHelpers.ConvertUnixTimestamp(DateTime.Now.AddSeconds(-this.MaximumDatagramAgeSeconds));
				for (int i = 0; i < _receivedDataGrams.Count; i++)
				{
					SubscriptionUDPDatagramData dg = _receivedDataGrams[i];
					if (dg.Timestamp < oldTimestamp)
					{
						_receivedDataGrams.RemoveAt(i);
						i--;
						IncrementTooOldDatagramCount();
					}
				}
			}
		}
		
		/// <summary>
		/// Groups the parts of one activation by their Sequence index and remembers the sender of
		/// the first part for the acknowledgement.
		/// </summary>
		private class DGBucket
		{
			public long _id = 0;
			public SubscriptionUDPDatagramData[] _dgrams = null;
			private bool? _isComplete = null;
			public IPEndPoint _receivedFrom;
			public DGBucket(long yId, byte ySeqCount, IPEndPoint yReceivedFrom)
			{
				_id = yId;
				_dgrams = new SubscriptionUDPDatagramData[ySeqCount];
				_receivedFrom = yReceivedFrom;
			}

			/// <summary>
			/// The result is cached on the first call. This is only correct because a bucket is not
			/// changed after the grouping loop. A SequenceCount of 0 gives an empty array, which
			/// counts as complete.
			/// </summary>
			public bool FinallyIsItComplete()
			{
				if (!_isComplete.HasValue)
				{
					_isComplete = _dgrams.All(dg => dg != null);
				}
				return _isComplete.Value;
			}

			/// <summary>
			/// Header fields come from part 0. The buffers are joined in Sequence order, so parts
			/// of 4, 4 and 2 bytes give 10 bytes of ActivationData. An empty bucket yields empty
			/// data without the header fields.
			/// </summary>
			public SubscriptionUDPActivationData CreateData()
			{
				SubscriptionUDPActivationData result = new SubscriptionUDPActivationData();
				SubscriptionUDPDatagramData dg0 = _dgrams.FirstOrDefault();
				if(dg0 != null)
				{
					result.FillFrom(dg0);
				}
				using(MemoryStream ms = new MemoryStream())
				{
					foreach(SubscriptionUDPDatagramData dg in _dgrams)
					{
						ms.Write(dg.Buffer, 0, dg.Buffer.Length);
					}
					result.ActivationData = ms.ToArray();
				}
				return result;
			}
		}
		
		internal sealed class DatagramSerializationBinder : SerializationBinder
		{
			private static readonly string _ownAssemblyName = typeof(SubscriptionUDPClient).Assembly.GetName().Name;
			private static readonly HashSet<string> _allowedOwnTypes = new HashSet<string>(StringComparer.Ordinal)
			{
				typeof(SubscriptionUDPDatagramData).FullName,
				typeof(SubscriptionUDPDatagramData[]).FullName,
				typeof(SubscriptionUDPDatagramAcknowlegdeData).FullName,
				typeof(SubscriptionUDPDatagramAcknowlegdeData[]).FullName
			};
			private static readonly HashSet<string> _allowedSystemTypes = new HashSet<string>(StringComparer.Ordinal)
			{
				"System.Byte", "System.Byte[]", "System.Int32", "System.Int64", "System.Boolean", "System.String", "System.DateTime"
			};

			public override Type BindToType(string assemblyName, string typeName)
			{
				// Compares only the simple assembly name, so version, culture and key token are
				// ignored.
				string simpleName = string.IsNullOrEmpty(assemblyName) ? null : new AssemblyName(assemblyName).Name;
				if (string.Equals(simpleName, _ownAssemblyName, StringComparison.OrdinalIgnoreCase) && (typeName != null) && _allowedOwnTypes.Contains(typeName))
				{
					// Returning null lets the formatter resolve the accepted type in its default
					// way.
					return null;
				}
				if (string.Equals(simpleName, "mscorlib", StringComparison.OrdinalIgnoreCase) && (typeName != null) && _allowedSystemTypes.Contains(typeName))
				{
					return null;
				}
				throw new SerializationException(string.Format("Typ {0} aus {1} darf nicht deserialisiert werden.", typeName, assemblyName));
			}
		}
		
		private void HandleReceivedSubscriptionActivations(List<DGBucket> yCompleteBuckets)
		{
			List<SubscriptionUDPActivationData> yActivations = new List<SubscriptionUDPActivationData>();
			foreach (DGBucket bucket in yCompleteBuckets)
			{
				yActivations.Add(bucket.CreateData());
				IncrementActivationCount();
			}
			// Acknowledgements are sent on a pool task, so the sends can run while the event
			// handlers are still being called below.
			Task.Run(() =>
			{
				SendAcknowledgement(yCompleteBuckets);
			});
			try
			{
				// The total passed on is the counter after this batch's increments, so with 5
				// earlier and 2 new activations the handlers see 7.
				SubscriptionUDPActivationsReceivedEventArgs args = new SubscriptionUDPActivationsReceivedEventArgs(yActivations.ToArray(), _activationCountReceived);
				this.OnActivationsReceived(this, args);
			}
			catch (Exception ex)
			{
				SubsDebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}
		
		private void SendAcknowledgement(List<DGBucket> yCompleteBuckets, ExceptionListener yListener = null)
		{
			ExceptionListener _el = new ExceptionListener(nameof(this.SendAcknowledgement));
			try
			{
				foreach(var bucket in yCompleteBuckets)
				{
					// A bucket without a sender endpoint, or whose sender's address family has no
					// open socket, is logged and gets no acknowledgement.
					if (bucket._receivedFrom != null)
					{
						SubscriptionUDPDatagramAcknowlegdeData ack = new SubscriptionUDPDatagramAcknowlegdeData();
						ack.ActivationId = bucket._id;
						ack.Timestamp = DataHelpers.ConvertUnixTimestamp(DateTime.Now);
						var sc = GetSuitableClient(bucket._receivedFrom);
						if (sc != null)
						{
							byte[] data;
							lock (_formy)
							{
								data = UDPUtilities.Serialize(ack, _formy);
							}
							// The send is started and not awaited, so the counter and the log line
							// count attempts rather than confirmed sends.
							sc.SendAsync(data, data.Length, bucket._receivedFrom);
							this.IncrementAckCount();
							SubsDebugLogI.WriteLine(_logChannel, $"Acknowledgement gesendet an Absender {bucket._receivedFrom} für ActivationId {ack.ActivationId} (gesamt gesendet {this.AckSentCount})");
						}
						else
						{
							SubsDebugLogW.WriteLine(_logChannel, $"Kein UDP-Client zum Senden des Acknowledgements für Absender {bucket._receivedFrom} gefunden!");
						}
					}
					else
					{
						SubsDebugLogW.WriteLine(_logChannel, $"Datagram {bucket._id} hat keinen Absender, Acknowledgement nicht möglich!");
					}
				}
			}
			catch (Exception ex)
			{
				_el.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				_el.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}
		
		private bool CheckUdpClientForReceivedData(UdpClient yUdpClient, ExceptionListener yListener = null)
		{
			bool ret = false;
			ExceptionListener _el = new ExceptionListener("CheckUdpClient");
			try
			{
				bool dataAvailable;
				// Keeps reading while the socket reports pending bytes, so one call drains
				// everything that is queued. A missing underlying socket counts as zero bytes.
				do
				{
					dataAvailable = (yUdpClient.Client?.Available ?? 0) > 0;
					if (dataAvailable)
					{
						IPEndPoint receivedFrom = null;
						// Receive fills receivedFrom with the sender, which every part carries so
						// the acknowledgement can be routed back.
						byte[] data = yUdpClient.Receive(ref receivedFrom);
						SubscriptionUDPDatagramData[] dgs;
						lock (_formy)
						{
							dgs = UDPUtilities.DeserializeDatagramData(data, receivedFrom, _formy);
						}
						// The method returns true only if at least one part was buffered. An
						// exception stops the draining for this pass, and parts buffered before it
						// are kept.
						if (dgs.Length > 0)
						{
							IncrementDatagramCount(dgs.Length);
							lock (_receivedDataGrams)
							{
								_receivedDataGrams.AddRange(dgs);
								ret = true;
							}
						}
					}
				} while (dataAvailable);
			}
			catch(Exception ex)
			{
				_el.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				_el.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return ret;
		}
		
		/// <summary>
		/// All counters are changed through Interlocked, because the receive thread, the handler
		/// thread and the acknowledgement tasks update them at the same time.
		/// </summary>
		private long IncrementAckCount()
		{
			return Interlocked.Increment(ref _ackCount);
		}

		private long IncrementActivationCount()
		{
			return Interlocked.Increment(ref _activationCountReceived);
		}

		private long IncrementDatagramCount(int yCount)
		{
			return Interlocked.Add(ref _datagramCountReceived, yCount);
		}

		private long IncrementTooOldDatagramCount()
		{
			return Interlocked.Increment(ref _datagramCountTooOldDeleted);
		}
		
		private long IncrementSuccessfulDatagramCount()
		{
			return Interlocked.Increment(ref _datagramCountSuccessfulDeleted);
		}
	}
	
	/// <summary>
	/// Marked serializable so the arguments can be serialized, for example when the event is raised
	/// across a remoting boundary, in keeping with the MarshalByRef base of the client.
	/// </summary>
	[Serializable]
	public class SubscriptionUDPActivationsReceivedEventArgs : EventArgs
	{
		private SubscriptionUDPActivationData[] _activations; 
		private long _totalActivationCount; 
		
		public SubscriptionUDPActivationsReceivedEventArgs(SubscriptionUDPActivationData[] yActivations, long yTotalActivationCount) 
		{
			_activations = yActivations; 
			_totalActivationCount = yTotalActivationCount; 
		}
		public SubscriptionUDPActivationData[] Activations
		{
			get => _activations;
		}
		public long TotalActivationCount
		{
			get => _totalActivationCount;
		}
	}
}

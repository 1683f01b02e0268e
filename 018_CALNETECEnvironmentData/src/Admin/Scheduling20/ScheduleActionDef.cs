/*
 * Describes a scheduled action by the class and assembly that implement it, plus a thread culture
 * and a thread priority, and stores these four values as XML attributes. PerformAction creates a
 * fresh AppDomain and builds a ScheduleActionHolder inside it through remoting. It connects the
 * holder to a MyOwnProviderWrapper from the calling domain, so the action's assembly loading and
 * environment calls are forwarded back. The holder creates the action by its assembly-qualified
 * name; the action runs and is closed, and the domain is unloaded in every case. Errors are
 * gathered in an exception listener instead of being thrown, and BeginEdit, EndEdit and CancelEdit
 * give undo through a stack of snapshots.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	[System.Serializable]
	public sealed class ScheduleActionDef : CALNETEC.Common.IXmlNodeSaveable, System.ComponentModel.IEditableObject
	{
		#region IXmlNodeSaveable Members

		/// <summary>
		/// Dies ist jene Klasse, die als eine Art Sponsor für die
		/// Klasse ScheduleActionDef.ScheduleActionHolder wirkt.
		/// </summary>
		private class MyOwnSponsor : System.Runtime.Remoting.Lifetime.ISponsor
		{
			#region ISponsor Members

			/// <summary>
			/// Renews the lease by two minutes while Active is true; once Active is false it
			/// returns zero, so the lease is no longer extended.
			/// </summary>
			public TimeSpan Renewal(System.Runtime.Remoting.Lifetime.ILease lease)
			{
				if (_active)
				{
					return TimeSpan.FromMinutes(2.0);
				}
				else
				{
					return TimeSpan.Zero; //es soll nicht mehr gelebt werden.... daher eine kurze Zeit... es soll sterben
				}
			}

			#endregion

			private bool _active = true;


			public bool Active
			{
				get { return _active; }
				set { _active = value; }
			}
			#region Konstruktoren und Destruktoren
			public MyOwnSponsor()
			{
			}
			#endregion
		}

		/// <summary>
		/// Lives inside the separate AppDomain built by PerformAction, so calls made on it through
		/// the remoting proxy run in that domain. It sponsors its own lease so it stays reachable
		/// while the action runs, and Close ends that.
		/// </summary>
		public class ScheduleActionHolder
			: System.MarshalByRefObject
			, System.Runtime.Remoting.Lifetime.ISponsor
		{
			private CALNETEC.Common.IAssemblyImageProviderProvider _assemblyImageProviderProvider = null;
			#region ISponsor Members

			/// <summary>
			/// Extends the lease by five minutes on every renewal request until Close clears
			/// _alive; after that zero is returned and the lease can run out.
			/// </summary>
			TimeSpan System.Runtime.Remoting.Lifetime.ISponsor.Renewal(System.Runtime.Remoting.Lifetime.ILease lease)
			{
				if (_alive)
				{
					return TimeSpan.FromMinutes(5.0);
				}
				else
				{
					return TimeSpan.Zero; //es soll nicht mehr gelebt werden.... daher eine kurze Zeit... es soll sterben
				}
			}
			#endregion

			private bool _alive = true;

			/// <summary>
			/// Must run before CreateInstance: it stores the provider and hooks AssemblyResolve in
			/// the holder's own domain, so the action's assembly can be loaded through the provider
			/// when normal probing there fails.
			/// </summary>
			public void Connect(CALNETEC.Common.IAssemblyImageProviderProvider yAIPPro)
			{
				_assemblyImageProviderProvider = yAIPPro;
				System.AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
				CALNETEC.Common.AssemblyResolveHelper.LinkHandleUnhandledExceptions();
			}

			/// <summary>
			/// Builds an assembly-qualified name in the form "Class, Assembly", e.g. "My.Ns.Job,
			/// MyJobs". An unknown type makes Type.GetType return null and Activator.CreateInstance
			/// then throws, which PerformAction catches; a type that does not derive from
			/// ScheduleActionBase gives null through the as-cast.
			/// </summary>
			public ScheduleActionBase CreateInstance(string yAssemblyName, string yClassName, object[] yArgs)
			{
				CALNETEC.Common.DebugLog.WriteLine("Soll nun den Typ {0}, {1} laden...", yAssemblyName, yClassName);
				return System.Activator.CreateInstance(System.Type.GetType(string.Format("{0}, {1}", yClassName, yAssemblyName)), yArgs) as ScheduleActionBase;
			}

			/// <summary>
			/// Fetches the current image provider on every resolve request and resolves with the
			/// flags that do not prefer direct loading by full or partial name. Any exception,
			/// including the NullReferenceException when Connect was never called, is only logged
			/// and null is returned, so the runtime treats the load as failed.
			/// </summary>
			public System.Reflection.Assembly AssemblyResolve(object sender, System.ResolveEventArgs args)
			{
				System.Reflection.Assembly result = null;
				CALNETEC.Common.IAssemblyImageProvider aip = null;
				try
				{
					aip = _assemblyImageProviderProvider.AssemblyImageProvider;
					result = CALNETEC.Common.AssemblyResolveHelper.ResolveAssemblyWithAIP(args.Name, CALNETEC.Common.AssemblyResolveMode.DontPreferLoadFullNameDirect | CALNETEC.Common.AssemblyResolveMode.DontPreferLoadPartialNameDirect, aip);
				}
				catch (System.Exception ex)
				{
					CALNETEC.Common.DebugLog.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				}
				return result;
			}

			/// <summary>
			/// Only stops further lease renewals; the holder stays usable until its lease runs out.
			/// </summary>
			public void Close()
			{
				_alive = false; // jetzt kann es früher beseitigt werden
			}

			/// <summary>
			/// Registers the holder as sponsor of its own lease once, while the lease is still in
			/// its initial state, so Renewal above decides how long it lives.
			/// </summary>
			public override object InitializeLifetimeService()
			{
				System.Runtime.Remoting.Lifetime.ILease result = base.InitializeLifetimeService() as System.Runtime.Remoting.Lifetime.ILease;
				if (result.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
				{
					result.Register(this);
				}
				return result;
			}
		}

		/// <summary>
		/// Lives in the calling domain and is handed by PerformAction to the holder and the action;
		/// every call on it is forwarded to the two providers given to the constructor.
		/// </summary>
		private class MyOwnProviderWrapper
			: CALNETEC.Common.MarshalByRefWithLifetimeManagement
			, ICoreAdminEnvironmentProvider
			, CALNETEC.Common.IAssemblyImageProviderProvider
			, System.IDisposable
			, IScheduleActionEnvironmentProvider
			, IScheduleActionEnvironment
		{
			private ICoreAdminEnvironmentProvider _caenvPro = null;
			private CALNETEC.Common.IAssemblyImageProviderProvider _aipPro = null;

			public MyOwnProviderWrapper(ICoreAdminEnvironmentProvider yCaEnvPro, CALNETEC.Common.IAssemblyImageProviderProvider yAIPPro)
				: base()
			{
				_caenvPro = yCaEnvPro;
				_aipPro = yAIPPro;
				StartSponsoring();
			}
			public ICoreAdminEnvironment CoreAdminEnvironmentProxy
			{
				get { return _caenvPro.CoreAdminEnvironmentProxy; }
			}

			public CALNETEC.Common.IAssemblyImageProvider AssemblyImageProvider
			{
				get { return _aipPro.AssemblyImageProvider; }
			}

			/// <summary>
			/// Returns null once Dispose has cleared the provider, which the null-conditional calls
			/// below turn into null results.
			/// </summary>
			private ICoreAdminEnvironment CAEnv
			{
				get
				{
					if (_caenvPro != null)
					{
						return _caenvPro.CoreAdminEnvironmentProxy;
					}
					return null;
				}
			}
			/// <summary>
			/// Drops both provider references, so calls arriving after the using block in
			/// PerformAction no longer reach the environment.
			/// </summary>
			protected override void Dispose(bool yInDispose)
			{
				_caenvPro = null;
				_aipPro = null;
				base.Dispose(yInDispose);
			}

			CACore.ICoreMountPoint IScheduleActionEnvironment.CoreMountPointManager_StartCoreAndWaitForMountPoint(string yCoreName, System.Guid yMandantID, TimeSpan yTimeOutAfterStart, bool yEnsureCheckedInstallation)
			{
				// When the environment is gone, a null mount point is passed into the wrapper
				// rather than null being returned.
				return new CACore.CoreMountPointWrapper(CAEnv?.CoreMountPointManager.StartCoreAndWaitForMountPoint(yCoreName, yMandantID, yTimeOutAfterStart, yEnsureCheckedInstallation));
			}

			CALNETEC.Common.SQL.SqlServerConnectionData IScheduleActionEnvironment.DbConnectionmanager_GetDBConnectionData(string yDBUniqueName)
			{
				return CAEnv?.DbConnectionManager.GetDBConnectionData(yDBUniqueName);
			}
			Session.ClientSessionData[] IScheduleActionEnvironment.SessionManager_GetAllClientSessions()
			{
				return CAEnv?.SessionManager.GetAllClientSessions();
			}
			void IScheduleActionEnvironment.SubscriptionManager_ActivateSubscription(CALNETEC.Subscriptions.SubscriptionActivationArgs activationArgs)
			{
				// Unlike the other forwarders this call has no null-conditional, so it needs the
				// provider still set.
				CAEnv.SubscriptionManager.ActivateSubscription(activationArgs);
			}

			/// <summary>
			/// Returns the wrapper itself, since it also implements IScheduleActionEnvironment.
			/// </summary>
			IScheduleActionEnvironment IScheduleActionEnvironmentProvider.SchedEnvironment
			{
				get { return this; }
			}
		}


		/// <summary>
		/// Each entry is a ScheduleActionDef snapshot pushed by BeginEdit; nested edits stack up,
		/// and InEditMode stays true while any snapshot remains.
		/// </summary>
		private System.Collections.Stack _editStack = new System.Collections.Stack();

		public bool InEditMode
		{
			get { return _editStack.Count > 0; }
		}

		/// <summary>
		/// Commits the innermost edit by dropping its snapshot; with an empty stack nothing
		/// happens.
		/// </summary>
		public void EndEdit()
		{
			if (_editStack.Count > 0)
			{
				_editStack.Pop();
			}
		}

		/// <summary>
		/// Restores the values saved by the innermost BeginEdit; an empty stack makes it a no-op.
		/// </summary>
		public void CancelEdit()
		{
			if (_editStack.Count > 0)
			{
				ScheduleActionDef backup = _editStack.Pop() as ScheduleActionDef;
				ImportFrom(backup);
			}
		}

		/// <summary>
		/// The snapshot is a new definition filled through ImportFrom, so its own edit stack stays
		/// empty.
		/// </summary>
		public void BeginEdit()
		{
			ScheduleActionDef backup = new ScheduleActionDef();
			backup.ImportFrom(this);
			_editStack.Push(backup);
		}
		#endregion
		#region Felder
		private string _fullClassName = "";
		private string _assemblyName = "";

		/// <summary>
		/// Same default that ReadFromXmlNode uses when the attribute is missing.
		/// </summary>
		private string _threadCulture = "de-AT";
		private System.Threading.ThreadPriority _threadPriority = System.Threading.ThreadPriority.Normal;
		#endregion


		#region Konstruktoren und Destruktoren
		/// <summary>
		/// Will have FullClassName and AssemblyName set
		/// </summary>
		public ScheduleActionDef()
		{
		}
		#endregion

		/// <summary>
		/// True only when both class and assembly name are non-empty, so a definition fresh from
		/// the constructor returns false.
		/// </summary>
		public bool SomeThingToDo
		{
			get { return this.FullClassName != "" && this.AssemblyName != ""; }
		}

		public string FullClassName
		{
			get { return _fullClassName; }
			set { _fullClassName = value; }
		}
		public string AssemblyName
		{
			get { return _assemblyName; }
			set { _assemblyName = value; }
		}

		public string ThreadCulture
		{
			get { return _threadCulture; }
			set { _threadCulture = value; }
		}

		public System.Threading.ThreadPriority ThreadPriority
		{
			get { return _threadPriority; }
			set { _threadPriority = value; }
		}


		/// <summary>
		/// The result stays a default ActionResult unless the action returns its own; exceptions go
		/// into a sub-listener named after this method instead of escaping.
		/// </summary>
		public ActionResult PerformAction(string yAppDomainName, ICoreAdminEnvironmentProvider yCAEnvPro, string yXmlDocumentStringForParameters, CALNETEC.Common.IAssemblyImageProviderProvider yAIPPro, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			ActionResult actRes = new ActionResult();
			CALNETEC.Common.Exceptions.ExceptionListener listener = yListener.NewSubListener(System.Reflection.MethodBase.GetCurrentMethod().Name);
			System.AppDomain myOwnAppDomain = null;

			try
			{
				// The wrapper is disposed at the end of this block, after holder and action are
				// closed and before the outer finally unloads the domain.
				using (MyOwnProviderWrapper myHelper = new MyOwnProviderWrapper(yCAEnvPro, yAIPPro))
				{
					// The new domain takes the current evidence and setup information, so it
					// probes the same application base and configuration.
					myOwnAppDomain = System.AppDomain.CreateDomain(yAppDomainName
						, AppDomain.CurrentDomain.Evidence
						, AppDomain.CurrentDomain.SetupInformation
						);

					{
						Type schedActHolderType = typeof(ScheduleActionHolder);
						// Creates the holder inside the new domain; Unwrap yields a proxy whose
						// calls run there.
						System.Runtime.Remoting.ObjectHandle oh = myOwnAppDomain.CreateInstance(schedActHolderType.Assembly.FullName, schedActHolderType.FullName);
						if (oh != null)
						{
							ScheduleActionHolder holder = oh.Unwrap() as ScheduleActionHolder;
							if (holder != null)
							{
								try
								{
									holder.Connect(myHelper);
									// No constructor arguments are passed, so the action type
									// needs a parameterless constructor.
									ScheduleActionBase schedAct = holder.CreateInstance(this.AssemblyName, this.FullClassName, new object[0]);
									if (schedAct != null)
									{
										try
										{
											// The wrapper fills three roles in this call,
											// alongside the XML parameter string and the current
											// logging switch.
											schedAct.Connect(myHelper, myHelper, yXmlDocumentStringForParameters, myHelper, CALNETEC.Common.DebugLog.DoLogging);
											actRes = schedAct.PerformAction(listener);
										}
										finally
										{
											// Close runs even when PerformAction throws; that
											// exception then reaches the outer catch.
											schedAct.Close();
										}
									}
									else
									{
										listener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(new SystemException(string.Format("Die zu erzeugende Aktion vom Typ {0}, {1} konnte nicht erstellt werden.", _fullClassName, _assemblyName))));
									}
								}
								finally
								{
									// Stops the holder's lease renewals whether or not the action
									// could be created.
									holder.Close();
								}
							}
							else
							{
								listener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(new SystemException(string.Format("Es konnte keine Instanz des Typs {0}, {1} erstellt werden.", _fullClassName, _assemblyName))));
							}

						}
					}
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			finally
			{
				// Errors from unloading the domain are swallowed, so they neither escape nor mark
				// the result as failed.
				listener.DebugLogIfCatchedExceptions();
				try
				{
					if (myOwnAppDomain != null)
					{
						System.AppDomain.Unload(myOwnAppDomain);
					}
				}
				catch
				{
				}
			}

			// Any recorded exception, even one thrown by the action's Close after it succeeded,
			// sets Success to false.
			if (listener.HasCatchedExceptions)
			{
				actRes.Success = false;
			}
			return actRes;
		}

		#region IXmlNodeSaveable Members
		/// <summary>
		/// Copies only the four definition values; the target's edit stack is left as it is.
		/// </summary>
		public void ImportFrom(ScheduleActionDef yOtherObject)
		{
			//Keinesfalls hier rekursiv ImportFrom verwenden
			_fullClassName = yOtherObject._fullClassName;
			_assemblyName = yOtherObject._assemblyName;
			_threadCulture = yOtherObject._threadCulture;
			_threadPriority = yOtherObject._threadPriority;
		}

		/// <summary>
		/// Missing attributes fall back to empty names, "de-AT" and Normal; the class name is read
		/// from the attribute "ClassName".
		/// </summary>
		public void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			_assemblyName = CALNETEC.Common.XmlHelper.GetAttributeValue("AssemblyName", "", yNode);
			_fullClassName = CALNETEC.Common.XmlHelper.GetAttributeValue("ClassName", "", yNode);
			_threadCulture = CALNETEC.Common.XmlHelper.GetAttributeValue("ThreadCulture", "de-AT", yNode);
			_threadPriority = CALNETEC.Common.XmlHelper.GetAttributeValue("ThreadPriority", System.Threading.ThreadPriority.Normal, yNode);
		}

		/// <summary>
		/// Writes the same four attributes that ReadFromXmlNode reads, so a round trip restores the
		/// definition.
		/// </summary>
		public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			CALNETEC.Common.XmlHelper.SetAttributeValue("AssemblyName", _assemblyName, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("ClassName", _fullClassName, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("ThreadCulture", _threadCulture, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("ThreadPriority", _threadPriority, yNode, yDocument);
		}

		#endregion
	}
}

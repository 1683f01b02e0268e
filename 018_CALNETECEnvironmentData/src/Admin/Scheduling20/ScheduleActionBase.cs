/*
 * Base for a scheduled action reached through remoting: a subclass implements PerformAction, and
 * this class holds the providers and the parameter XML given to Connect. Parameters parses that
 * XML on first access into a cached ScheduleActionArgs. The object sponsors its own lease and
 * keeps it alive until Close is called.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using System.Runtime.Remoting.Lifetime;
using System.Xml;
using System.Xml.Serialization;


using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	public abstract class ScheduleActionBase : MarshalByRefObject, ISponsor
	{
		#region member

		private ICoreAdminEnvironmentProvider _caEnvPro;
		private IScheduleActionEnvironmentProvider _schedEnvPro;
		private ScheduleActionArgs _parameters;
		private IAssemblyImageProviderProvider _assemblyImageProviderProvider;

		public abstract ActionResult PerformAction(ExceptionListener yListener);

		#endregion

		#region Ctor

		public ScheduleActionBase()
		{
		}

		#endregion

		#region ue
		/// <summary>
		/// Must run before Parameters is first read, because the XML string is only parsed then; a
		/// later Connect does not refresh Parameters once it has been built.
		/// </summary>
		public void Connect(IScheduleActionEnvironmentProvider ySchedEnvProvider, ICoreAdminEnvironmentProvider yCAEnvProvider, string yXmlDocumentForParameters, IAssemblyImageProviderProvider yAIPPro, bool yUseDebugLog)
		{
			DebugLog.DoLogging = yUseDebugLog;
			_caEnvPro = yCAEnvProvider;
			_schedEnvPro = ySchedEnvProvider;
			_assemblyImageProviderProvider = yAIPPro;
			_parameterXmlDocument = yXmlDocumentForParameters;
		}
		#endregion

		#region properties
		
		/// <summary>
		/// Falls back step by step: empty or unparsable XML gets an empty DocumentNode root, and a
		/// result that is not a ScheduleActionArgs, for example a plain ActionArgs when
		/// ArgsClassName is missing, is replaced by an empty ScheduleActionArgs, so this never
		/// returns null.
		/// </summary>
		public ScheduleActionArgs Parameters
		{
			get
			{
				if (_parameters == null)
				{
					ExceptionListener listener = new ExceptionListener("CreateScheduleArgs");
					try
					{
						XmlDocument document = new XmlDocument();
						try
						{
							document.LoadXml(this._parameterXmlDocument);
						}
						catch(Exception ex)
						{
							listener.AddExceptionInfo(new ExceptionInfo(ex));
						}

						if (document.DocumentElement == null)
						{
							XmlNode xNode = document.CreateElement("DocumentNode");
							document.AppendChild(xNode);
						}
						_parameters = ActionArgs.CreateArgsFromXmlNode(document.DocumentElement, listener) as ScheduleActionArgs;
					}
					catch(Exception ex)
					{
						listener.AddExceptionInfo(new ExceptionInfo(ex));
					}
					// Errors are only written to the debug log and never thrown to the caller.
					if (listener.HasCatchedExceptions)
					{
						DebugLog.WriteLine("Fehler beim Erzeugen/Reinladen der ScheduleArgs:\r\n{0}", listener);
					}
					if (_parameters == null)
					{
						_parameters = new ScheduleActionArgs();
					}
				}
				return _parameters;
			}
		}

		/// <summary>
		/// Reads through the provider given to Connect, so Connect must run first.
		/// </summary>
		public ICoreAdminEnvironment Intern_CoreAdminEnvironmentProxy
		{
			get
			{
				return _caEnvPro.CoreAdminEnvironmentProxy;
			}
		}


		public IScheduleActionEnvironment SchedEnvironment
		{
			get
			{
				return _schedEnvPro.SchedEnvironment;
			}
		}

		public string EventLogMessage
		{
			get
			{
				return _eventLogMessageBuilder.ToString();
			}
		}

		/// <summary>
		/// Subclasses append text here, and EventLogMessage returns what has been collected.
		/// </summary>
		protected StringBuilder EventLogMessageBuilder
		{
			get
			{
				return _eventLogMessageBuilder;
			}
		}
		#endregion

		#region ue
		public void Close()
		{
			_alive = false;
		}
		#endregion

		#region MarshalByRef
		private bool _alive = true;

		private ArrayList _alNamesLoading = new ArrayList();

		/// <summary>
		/// Registers this object as the sponsor of its own lease, once, while the lease is still in
		/// its initial state.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			ILease lease = (ILease)base.InitializeLifetimeService();
			if (lease.CurrentState == LeaseState.Initial)
			{
				lease.Register(this);
			}
			return lease;
		}

		#endregion

		#region ISponsor Members

		/// <summary>
		/// Extends the lease by five minutes at each renewal until Close clears _alive; after that,
		/// returning zero lets the lease expire.
		/// </summary>
		TimeSpan ISponsor.Renewal(ILease lease)
		{
			if (_alive)
			{
				return TimeSpan.FromMinutes(5);
			}
			else
			{
				return TimeSpan.Zero;
			}
		}

		#endregion

		private string _parameterXmlDocument = "";



		private StringBuilder _eventLogMessageBuilder = new StringBuilder();

	}
}

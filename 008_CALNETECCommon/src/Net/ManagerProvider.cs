/*
 * Keeps a registry of manager objects under case-insensitive names and an ordered list of nested
 * providers, and answers lookups by name, interface or class. Each lookup scans its own managers
 * first, then asks the nested providers in registration order, takes the first non-null result and
 * logs when none is found. A nested entry may be a provider itself or an object that hands one out
 * through a property, and both lookups and Dispose unwrap either form. Dispose releases the nested
 * providers before the managers and empties both collections.
 */
using System;
using System.Collections;

namespace CALNETEC.Common.Net
{
	public class ManagerProvider : MarshalByRefObject, IManagerProvider, IDisposable, IManagerServiceProvider, IManagerProviderRegistrar, IManagerServiceProviderRegistrar
	{
		/// <summary>
		/// Keys are upper-cased names; registering a name again replaces the earlier manager.
		/// </summary>
		private Hashtable _htManagers = new Hashtable();
		/// <summary>
		/// Holds objects of the four provider and provider-provider interfaces; their order decides
		/// lookup precedence.
		/// </summary>
		private ArrayList _alProviders = new ArrayList();

		public ManagerProvider()
		{
		}

		~ManagerProvider()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		protected virtual void Dispose(bool yInDispose)
		{
			// A manager provider is disposed before a service provider is tried, and both before
			// plain IDisposable, so an object implementing several interfaces is disposed once
			// here.
			foreach(object o in _alProviders)
			{
				
				IManagerProvider o2 = o as IManagerProvider;
				IManagerProviderProvider o3 = o as IManagerProviderProvider;
				if(o2 == null && o3 != null)
				{
					o2 = o3.ManagerProvider;
				}
				if(o2 != null)
				{
					o2.Dispose();
				}
				else
				{
					IManagerServiceProviderProvider o4 = o as IManagerServiceProviderProvider;
					IManagerServiceProvider o5 = o as IManagerServiceProvider;
					if(o5 == null && o4 != null)
					{
						o5 = o4.ServiceProvider;
					}
					if(o5 != null)
					{
						o5.Dispose();
					}
					else
					{
						IDisposable o6 = o as IDisposable;
						if(o6 != null)
						{
							o6.Dispose();
						}
					}
				}
			}
			// Clearing both collections means a later call, as from the finalizer, disposes
			// nothing a second time.
			_alProviders.Clear();
			foreach(object o in _htManagers.Values)
			{
				IDisposable o2 = o as IDisposable;
				if(o2 != null)
				{
					o2.Dispose();
				}
			}
			_htManagers.Clear();
		}

		public void RegisterManager(object yManager, string yName)
		{
			_htManagers[yName.ToUpper()] = yManager;
		}

		public void RegisterManagerProvider(IManagerProvider yManagerProvider)
		{
			_alProviders.Add(yManagerProvider);
		}

		public void RegisterManagerProviderProvider(IManagerProviderProvider yManagerProviderPro)
		{
			_alProviders.Add(yManagerProviderPro);
		}

		public void RegisterService(object yService)
		{
			if(yService is IManagerServiceProvider || yService is IManagerServiceProviderProvider)
			{
				_alProviders.Add(yService);
			}
			else
			{
				// A plain service is stored under a fresh GUID name, so it is found by type and
				// removed by reference, not by a chosen name.
				RegisterManager(yService, System.Guid.NewGuid().ToString("G"));
			}
		}
		
		public void RegisterServiceProvider(IManagerServiceProvider yManagerServiceProvider)
		{
			_alProviders.Add(yManagerServiceProvider);
		}

		public void RegisterServiceProvider(IManagerServiceProviderProvider yManagerServiceProviderProvider)
		{
			_alProviders.Add(yManagerServiceProviderProvider);
		}

		public void UnregisterServiceOrServiceProvider(object yService)
		{
			int ydx = _alProviders.IndexOf(yService);
			if(ydx >= 0)
			{
				_alProviders.RemoveAt(ydx);
			}
			else
			{
				UnregisterManager(yService);
			}
		}

		public void UnregisterManager(object yManager)
		{
			object key = null;
			// Matches by reference; an object under several names loses only the last key found.
			foreach(DictionaryEntry de in _htManagers)
			{
				if(de.Value == yManager)
				{
					key = de.Key;
				}
			}
			if(key != null)
			{
				_htManagers.Remove(key);
			}
			if(_alProviders.Contains(yManager))
			{
				_alProviders.Remove(yManager);
			}
		}

		public void UnregisterManagerByName(string yName)
		{
			if(_htManagers.ContainsKey(yName.ToUpper()))
			{
				_htManagers.Remove(yName.ToUpper());
			}
		}

		public object GetService(Type yType)
		{
			object result = null;
			foreach(object o in _htManagers.Values)
			{
				Type oT = o.GetType();
				// Hashtable order is unspecified, so with several matching managers any one of
				// them may be returned. IsAssignableFrom also covers interfaces the type
				// implements.
				if(oT == yType || oT.IsSubclassOf(yType) || yType.IsAssignableFrom(oT))
				{
					result = o;
					break;
				}
			}
			if(result == null)
			{
				result = GetManagerFromSubManagers(yType);
			}
			if(result == null)
			{
				DebugLogP.WriteLine(_logChannel, "Das Service {0} konnte nicht gefunden werden.", yType.FullName);
			}
			return result;
		}

		public object this[string yName]
		{
			get
			{
				object result = _htManagers[yName.ToUpper()];
				if(result == null)
				{
					// Only manager providers are asked for names; service providers are skipped.
					foreach(object o in _alProviders)
					{
						IManagerProviderProvider o1 = o as IManagerProviderProvider;
						IManagerProvider o2 = o as IManagerProvider;
						if(o2 == null && o1 != null)
						{
							o2 = o1.ManagerProvider;
						}
						if(o2 != null)
						{
							result = o2[yName];
						}
						if(result != null)
						{
							break;
						}
					}
				}
				if(result == null)
				{
					DebugLogP.WriteLine(_logChannel, "Der Manager mit Namen {0} konnte nicht gefunden werden.", yName);
				}
				return result;
			}
		}

		public object GetManagerByInterface(Type yType)
		{
			object result = null;
			string inam = yType.FullName;
			foreach(object o in _htManagers.Values)
			{
				// GetInterface matches the full name ignoring case; for a class type it finds
				// nothing, which leaves the search to the nested providers.
				if(o.GetType().GetInterface(inam, true) != null)
				{
					result = o;
					break;
				}
			}
			if(result == null)
			{
				result = GetManagerFromSubManagers(yType);
			}
			if(result == null)
			{
				DebugLogP.WriteLine(_logChannel, "Der Manager mit Interface {0} konnte nicht gefunden werden.", yType.FullName);
			}
			return result;
		}

		public object GetManagerByClass(Type yType)
		{
			object result = null;
			foreach(object o in _htManagers.Values)
			{
				Type oT = o.GetType();
				// Unlike GetService, implemented interfaces do not count here.
				if(oT == yType || oT.IsSubclassOf(yType))
				{
					result = o;
					break;
				}
			}
			if(result == null)
			{
				result = GetManagerFromSubManagers(yType);
			}
			if(result == null)
			{
				DebugLogP.WriteLine(_logChannel, "Der Manager mit dem Typ oder abgeleitet von {0} konnte nicht gefunden werden.", yType.FullName);
			}
			return result;
		}

		private object GetManagerFromSubManagers(Type yType)
		{
			object result = null;
			// Manager providers are asked by interface or by class according to this flag; service
			// providers always get GetService.
			bool isInterface = yType.IsInterface;
			foreach(object o in _alProviders)
			{
				IManagerServiceProviderProvider o1 = o as IManagerServiceProviderProvider;
				IManagerServiceProvider o2 = o as IManagerServiceProvider;
				if(o2 == null && o1 != null)
				{
					o2 = o1.ServiceProvider;
				}
				if(o2 != null)
				{
					result = o2.GetService(yType);
				}
				else
				{
					IManagerProviderProvider mPro = o as IManagerProviderProvider;
					IManagerProvider m = o as IManagerProvider;
					if(m == null && mPro != null)
					{
						m = mPro.ManagerProvider;
					}
					if(m != null)
					{
						if(isInterface)
						{
							result = m.GetManagerByInterface(yType);
						}
						else
						{
							result = m.GetManagerByClass(yType);
						}
					}
				}
				if(result != null)
				{
					break;
				}
			}
			return result;
		}

		#region Logging
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("ManagerProvider");
		#endregion
	}
}

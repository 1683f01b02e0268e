/*
 * Gives callers a typed, path-based view onto an IInfoStore obtained from the InfoManager: every
 * call passes its relative InfoNodePath through the PathTeller (EnhancePath for the normal
 * location, EnhanceDefaultPath for the default location) and forwards to the store. Reads that
 * return the caller's default together with a not-found or no-content exception are retried once
 * at the default location. Writes can be mirrored to that default location through
 * CreateDefaultValues. Each call logs into its own sub-listener of the caller's ExceptionListener
 * and judges success from both the store's return value and what that sub-listener recorded.
 * GetInfoNode and GetSubNodesFromInfoNode rewrite returned paths relative to the namespace base.
 */
using System;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Infos
{
	/// <summary>
	/// Summary description for InfoNamespace.
	/// </summary>
	[Serializable]
	public class InfoNamespace : MarshalByRefObject, IInfoNamespace
	{
		/// <summary>
		/// Flag for the setter overloads that take it: InternSetInfo compares only against Yes, so
		/// Yes adds a second write at the default location and No, or any other value, writes the
		/// normal location alone.
		/// </summary>
		public enum CreateDefaultValues : int
		{
			No = 0,
			Yes = 1,
		}

		/// <summary>
		/// A fresh Guid for each instance; Close passes it to InfoManager.ReleaseInfoNamespace.
		/// </summary>
		private Guid _id = Guid.NewGuid();
		/// <summary>
		/// The store is fetched from this manager on every access to KonfigurationInfo; this class
		/// keeps no store reference of its own.
		/// </summary>
		private InfoManager    _infoManager;
		/// <summary>
		/// Used by every member except CheckConnection and the Guid-based delete to translate
		/// caller paths; it is set once in the constructor and never replaced.
		/// </summary>
		private PathTeller     _PathTeller;

		#region *** Public Properties  ***
		/// <summary>
		/// Internal only, read by Close.
		/// </summary>
		internal Guid ID
		{
			get { return _id; }
		}

		/// <summary>
		/// MoveTo takes a separate PathTeller for its destination, which a caller can obtain from
		/// another namespace through this property.
		/// </summary>
		public PathTeller GetPathTeller
		{
			get { return _PathTeller; }
		}

		/// <summary>
		/// Re-read from the InfoManager on each access, so each call goes to whatever store the
		/// manager returns at that moment.
		/// </summary>
		public IInfoStore KonfigurationInfo
		{
			get { return _infoManager.KonfigurationInfo; }
		}
		#endregion *** Public Properties  ***

		#region *** Construction ***
		/// <summary>
		/// Internal constructor. Both arguments must be non-null, because they are stored without
		/// checks and dereferenced by the other members.
		/// </summary>
		internal InfoNamespace(InfoManager yInfoManager, PathTeller yPathTeller)
		{
         _infoManager = yInfoManager;
         _PathTeller = yPathTeller;
		}
		#endregion *** Construction ***

		#region *** Getter ***
		/// <summary>
		/// Two-step read. Example: default "x". If the normal location is missing, the store
		/// returns "x" and records InfoNodeNotFoundException, so the default location is read next.
		/// If that location holds "y", the caller gets "y"; if it is also missing or empty, the
		/// caller gets "x". The string == operator compares values, so any string equal to the
		/// default counts.
		/// </summary>
		public string GetInfo(InfoNodePath yRelPath, string yDefaultValue, ExceptionListener yListener)
		{
			// Exceptions are inspected on this sub-listener rather than on yListener, so the
			// checks below look only at what it recorded.
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			string result = String.Empty;

			// First lookup at the translated normal location; the caller's default is handed to
			// the store along with the path.
			result = KonfigurationInfo.GetInfo(
							 GetPathTeller.EnhancePath(yRelPath),yDefaultValue,
							 localListener);

			// The fallback needs both conditions. A stored value that merely equals the default,
			// with nothing recorded on localListener, is returned without a second lookup.
			if ((result == yDefaultValue) && (localListener.LastExceptionInfo != null))
			{
				// Exception types are matched by exact full type name, so a recorded exception of
				// any other type, including a derived one, leaves the result of the first lookup
				// in place.
				if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					// The retry logs into its own sub-listener nested in localListener, so its
					// outcome can be checked apart from the first lookup's.
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result = KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					// If the default location is missing or empty as well, the caller's default
					// wins; any other exception from the retry leaves whatever the store returned.
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}

				else if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					// Same retry, taken when the node exists at the normal location but holds no
					// content.
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result = KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}
			}		
		
			return result;
		}

		/// <summary>
		/// Same two-step read for int. Example: default 0 and the normal node absent. The store
		/// returns 0 and records a not-found exception, so the default location is read; if it
		/// holds 30 the caller gets 30, and if it is missing too the caller gets 0.
		/// </summary>
		public int GetInfo(InfoNodePath yRelPath, int yDefaultValue, ExceptionListener yListener)
		{
			int result = 0;
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");

			result =  KonfigurationInfo.GetInfo(
								GetPathTeller.EnhancePath(yRelPath), yDefaultValue,localListener);

			// A stored 0 with nothing recorded is returned directly even when the default is 0.
			if ((result == yDefaultValue) && (localListener.LastExceptionInfo != null))
			{
				if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
				   result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}

				else if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result = KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}
			}		
			return result;
		}

		/// <summary>
		/// Guid compares by value, so a Guid.Empty default enters the fallback whenever the store
		/// returns Guid.Empty together with a not-found or no-content exception.
		/// </summary>
		public Guid GetInfo(InfoNodePath yRelPath, Guid yDefaultValue, ExceptionListener yListener)
		{
			Guid result = Guid.Empty;
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			result =  KonfigurationInfo.GetInfo(
								GetPathTeller.EnhancePath(yRelPath), yDefaultValue,localListener);

			if ((result == yDefaultValue) && (localListener.LastExceptionInfo != null))
			{
				if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}

				else if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}
			}		
			return result;
		}

		/// <summary>
		/// With only two possible values, a stored value often equals the default; it is still
		/// returned directly unless localListener also recorded an exception.
		/// </summary>
		public bool GetInfo(InfoNodePath yRelPath, bool yDefaultValue, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			result =  KonfigurationInfo.GetInfo(
								GetPathTeller.EnhancePath(yRelPath), yDefaultValue,localListener);

			if ((result == yDefaultValue) && (localListener.LastExceptionInfo != null))
			{
				if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}

				else if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}
			}		


			return result;
		}

		/// <summary>
		/// Same two-step read for double. A NaN default never compares equal under ==, so with NaN
		/// as default the fallback lookup is not taken.
		/// </summary>
		public double GetInfo(InfoNodePath yRelPath, double yDefaultValue, ExceptionListener yListener)
		{
			double result = 0;
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			result =  KonfigurationInfo.GetInfo(
								GetPathTeller.EnhancePath(yRelPath), yDefaultValue,localListener);

			if ((result == yDefaultValue) && (localListener.LastExceptionInfo != null))
			{
				if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}

				else if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}
			}		
			return result;
		}

		/// <summary>
		/// decimal == compares numeric value, so a result of 1.00m counts as equal to a default of
		/// 1.0m.
		/// </summary>
		public decimal GetInfo(InfoNodePath yRelPath, decimal yDefaultValue, ExceptionListener yListener)
		{
			decimal result = new decimal();
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			result =  KonfigurationInfo.GetInfo(
								GetPathTeller.EnhancePath(yRelPath), yDefaultValue,localListener);

			if ((result == yDefaultValue) && (localListener.LastExceptionInfo !=null))
			{
				if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}

				else if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}
			}		
			return result;
		}

		/// <summary>
		/// Both operands are typed as the interface, so == is reference identity: the fallback
		/// needs the store to return the same object that was passed as default, and a null default
		/// matches a null result.
		/// </summary>
		public System.Runtime.Serialization.ISerializable GetInfo(InfoNodePath yRelPath, System.Runtime.Serialization.ISerializable yDefaultValue, ExceptionListener yListener)
		{
			System.Runtime.Serialization.ISerializable result = null;
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			result = KonfigurationInfo.GetInfo(
								GetPathTeller.EnhancePath(yRelPath), yDefaultValue,localListener);

			if ((result == yDefaultValue) && (localListener.LastExceptionInfo !=null))
			{
				if (localListener.LastExceptionInfo != null && localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result = KonfigurationInfo.GetInfo(
								  GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								  subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}

				else if (localListener.LastExceptionInfo != null && localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}
			}		
			return result;
		}

		/// <summary>
		/// Arrays compare by reference here, so a returned array with the same bytes as the default
		/// but a different instance does not trigger the fallback; a null default matches a null
		/// result.
		/// </summary>
		public byte[] GetInfo(InfoNodePath yRelPath, byte[] yDefaultValue, ExceptionListener yListener)
		{
			byte[] result = null;
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			result = KonfigurationInfo.GetInfo(
								GetPathTeller.EnhancePath(yRelPath), yDefaultValue,localListener);

			if ((result == yDefaultValue) && (localListener.LastExceptionInfo !=null))
			{
				if (localListener.LastExceptionInfo != null && localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result = KonfigurationInfo.GetInfo(
								  GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								  subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}

				else if (localListener.LastExceptionInfo != null && localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}
			}		
			return result;
		}

		/// <summary>
		/// Same two-step read as the string overload, typed for InfoSettingsCollection; the
		/// default-location result replaces the first one only after a not-found or no-content
		/// exception.
		/// </summary>
		public InfoSettingsCollection GetInfo(InfoNodePath yRelPath, InfoSettingsCollection yDefaultValue, ExceptionListener yListener)
		{
			InfoSettingsCollection result = null;
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			result = KonfigurationInfo.GetInfo(
								GetPathTeller.EnhancePath(yRelPath), yDefaultValue,localListener);

			if ((result == yDefaultValue) && (localListener.LastExceptionInfo !=null))
			{
				if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result = KonfigurationInfo.GetInfo(
								  GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								  subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}

				else if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result =  KonfigurationInfo.GetInfo(
								 GetPathTeller.EnhanceDefaultPath(yRelPath), yDefaultValue,
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = yDefaultValue;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = yDefaultValue;
				}
			}		
			return result;
		}

		/// <summary>
		/// Untyped read with no default. The retry at the default location runs whenever the first
		/// lookup records InfoNodeNotFoundException, whatever it returned. A no-content result from
		/// the first lookup is handed back as the store gave it, without a retry.
		/// </summary>
		public InfoNodeContent GetInfo(InfoNodePath yRelPath, ExceptionListener yListener)
		{
			InfoNodeContent result = null;
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			result = KonfigurationInfo.GetInfo(
								GetPathTeller.EnhancePath(yRelPath),localListener);

			if (localListener.LastExceptionInfo != null && localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
			{
				ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
				result = KonfigurationInfo.GetInfo(
							GetPathTeller.EnhanceDefaultPath(yRelPath),
							subListener);
				// If the default location is also missing or empty the result is null; any other
				// exception from the retry keeps the store's return value.
				if (subListener.LastExceptionInfo != null)
				{
					if (subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = null;
					if (subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = null;
				}

			}		

			return result;
		}

		/// <summary>
		/// Reads a node with its sub-nodes using the same two-step lookup, with null in place of a
		/// caller default as the marker for a failed lookup, then rewrites the returned paths
		/// relative to this namespace's base.
		/// </summary>
		public InfoNode GetInfoNode(InfoNodePath yRelPath, ExceptionListener yListener)
		{
			ExceptionListener localListener = yListener.NewSubListener("GetInfo");
			InfoNode result = null;

			result = KonfigurationInfo.GetInfoNode(
							 GetPathTeller.EnhancePath(yRelPath),
							 localListener);

			// The retry needs both a null node and a recorded exception, and it runs only for
			// not-found or no-content.
			if ((result == null) && (localListener.LastExceptionInfo != null))
			{
				if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
				{
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result = KonfigurationInfo.GetInfoNode(
								 GetPathTeller.EnhanceDefaultPath(yRelPath),
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = null;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = null;
				}

				else if (localListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName))
				{
					// Same retry for a node that exists at the normal location but reports no
					// content.
					ExceptionListener subListener = localListener.NewSubListener("GetDefaultInfo");
					result = KonfigurationInfo.GetInfoNode(
								 GetPathTeller.EnhanceDefaultPath(yRelPath),
								 subListener);
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName)) result = null;
					if (subListener.LastExceptionInfo != null && subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName)) result = null;
				}
			}

			// Path rewriting applies to a node found at either location, and it is skipped when
			// both lookups came back empty.
			if (result != null)
			{
				// The base is obtained by translating a one-segment path and taking its parent,
				// which yields the translated form of this namespace's root without this class
				// knowing what the PathTeller adds.
				InfoNodePath basePath = GetPathTeller.EnhancePath(new InfoNodePath("Test"));
				basePath = basePath.ParentNodePath;
				// A node without a path keeps its null path.
				if (result.Path != null)
				{
					result.Path = result.Path.GetPathRelativeTo(basePath);
				}
				// Each node returned by SubNodes.GetAllNodes is rewritten against the same base as
				// the top node, and sub-nodes with a null path are left as they are.
				foreach(InfoNode subNode in result.SubNodes.GetAllNodes())
				{
					if (subNode.Path != null)
					{
						subNode.Path = subNode.Path.GetPathRelativeTo(basePath);
					}
				}
			}

			return result;
		}
		#endregion *** Getter ***

		#region *** Setter  ***

		/// <summary>
		/// The setters without a flag forward to InternSetInfo with CreateDefaultValues.No, so only
		/// the normal location is written; yDefaultValue is the value being stored.
		/// </summary>
		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, string yDefaultValue, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, CreateDefaultValues.No, yListener);
		}

		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, bool yDefaultValue, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, CreateDefaultValues.No, yListener);
		}
	
		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, double yDefaultValue, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, CreateDefaultValues.No, yListener);
		}

		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, decimal yDefaultValue, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, CreateDefaultValues.No, yListener);
		}
		
		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, int yDefaultValue, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, CreateDefaultValues.No, yListener);
		}
		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, Guid yValue, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yValue, CreateDefaultValues.No, yListener);
		}

		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, byte[] yValue, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yValue, CreateDefaultValues.No, yListener);
		}
		
		/// <summary>
		/// The overloads that take the flag pass it through unchanged; with Yes the value also
		/// lands at the default location.
		/// </summary>
		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, string yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, yCreateDefaultVal, yListener);
		}

		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, System.Runtime.Serialization.ISerializable yDefaultValue, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, CreateDefaultValues.No, yListener);
		}

		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, bool yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, yCreateDefaultVal, yListener);
		}
	
		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, InfoSettingsCollection yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, yCreateDefaultVal, yListener);
		}

		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, InfoSettingsCollection yDefaultValue, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, CreateDefaultValues.No, yListener);
		}
		
		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, double yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, yCreateDefaultVal, yListener);
		}
		
		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, decimal yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, yCreateDefaultVal, yListener);
		}

		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, int yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, yCreateDefaultVal, yListener);
		}

		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, System.Runtime.Serialization.ISerializable yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, yCreateDefaultVal, yListener);
		}


		public bool SetInfo(Guid ySessionId, InfoNodePath yRelPath, byte[] yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			return InternSetInfo(ySessionId, yRelPath, yDefaultValue, yCreateDefaultVal, yListener);
		}

		/// <summary>
		/// Clears the content at the translated path and returns the store's answer as is; unlike
		/// the delete methods, exceptions recorded on localListener do not change this result.
		/// </summary>
		public bool DeleteInfoContent(InfoNodePath yRelPath, ExceptionListener yListener)
		{
			ExceptionListener localListener = yListener.NewSubListener("DeleteInfo");

			return KonfigurationInfo.ClearNodeContent(
										   GetPathTeller.EnhancePath(yRelPath),
										   localListener
										   );
		}
	

		/// <summary>
		/// Only the path is translated; yNewName goes to the store as given.
		/// </summary>
		public bool RenameNode(InfoNodePath yRelPath, string yNewName, ExceptionListener yListener)
		{
			ExceptionListener localListener = yListener.NewSubListener("DeleteInfo");
			return KonfigurationInfo.RenameNode(
					GetPathTeller.EnhancePath(yRelPath),yNewName,
					localListener
					);
		}

		/// <summary>
		/// Removes the node itself. The result is true only if the store reports success and
		/// nothing was recorded on localListener, so a success flag that comes with a logged
		/// exception still yields false.
		/// </summary>
		public bool DeleteInfoContentAndPath(InfoNodePath yRelPath, ExceptionListener yListener)
		{
			ExceptionListener localListener = yListener.NewSubListener("DeleteInfo");
			return (KonfigurationInfo.DeleteNode(
											GetPathTeller.EnhancePath(yRelPath),
											localListener)
									&& (localListener.LastExceptionInfo == null) );
		}

		/// <summary>
		/// Deletes by node id, so no path translation happens; the result rule is the same as for
		/// the path-based delete. This overload is not part of IInfoNamespace.
		/// </summary>
		public bool DeleteInfoContentAndPath(Guid yNodeId, ExceptionListener yListener)
		{
			ExceptionListener localListener = yListener.NewSubListener("DeleteInfo");
			return (KonfigurationInfo.DeleteNode(
										   yNodeId,localListener) 
					&& (localListener.LastExceptionInfo == null) );
		}

		/// <summary>
		/// Same delete and result rule, with the caller's SerializableTProvider passed through to
		/// the store's DeleteNode after the listener.
		/// </summary>
		public bool DeleteInfoContentAndPath(InfoNodePath yRelPath, SerializableTProvider yTransactionProvider, ExceptionListener yListener)
		{
			ExceptionListener localListener = yListener.NewSubListener("DeleteInfo");
			return (KonfigurationInfo.DeleteNode(
										GetPathTeller.EnhancePath(yRelPath),
										localListener,
										yTransactionProvider)
					&& (localListener.LastExceptionInfo == null) );
		}

		/// <summary>
		/// Shared write path for the setters. It writes at the translated normal location and, when
		/// the flag is Yes, writes again at the default location, using the same session id and the
		/// same sub-listener both times.
		/// </summary>
		private bool InternSetInfo(Guid ySessionId, InfoNodePath yRelPath, System.Runtime.Serialization.ISerializable yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");
			result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhancePath(yRelPath),yDefaultValue,ySessionId,localListener
										);
		
			// Only Yes triggers the second write.
			if(yCreateDefaultVal.Equals(CreateDefaultValues.Yes))
			{
				// The second result overwrites the first, so with Yes the return value reflects
				// only the default-location write. Example: first write true and second false
				// returns false; first false and second true returns true.
				result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhanceDefaultPath(yRelPath),yDefaultValue,ySessionId,localListener
										);
			}
			return result;
		}

		/// <summary>
		/// Each typed InternSetInfo repeats the same two writes; only the value type differs, and
		/// it selects the matching IInfoStore.SetInfo overload.
		/// </summary>
		private bool InternSetInfo(Guid ySessionId, InfoNodePath yRelPath, byte[] yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");
			result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhancePath(yRelPath),yDefaultValue,ySessionId,localListener
										);
		
			if(yCreateDefaultVal.Equals(CreateDefaultValues.Yes))
			{
				result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhanceDefaultPath(yRelPath),yDefaultValue,ySessionId,localListener
										);
			}
			return result;
		}

		private bool InternSetInfo(Guid ySessionId, InfoNodePath yRelPath, InfoSettingsCollection yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");
			result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhancePath(yRelPath),yDefaultValue,ySessionId,localListener
										);
		
			if(yCreateDefaultVal.Equals(CreateDefaultValues.Yes))
			{
				result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhanceDefaultPath(yRelPath),yDefaultValue,ySessionId,localListener
										);
			}
			return result;
		}

		/// <summary>
		/// The string version follows the same pattern; an empty or null string is passed to the
		/// store unchanged.
		/// </summary>
		private bool InternSetInfo(Guid ySessionId, InfoNodePath yRelPath, string yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");
			result =KonfigurationInfo.SetInfo(
				GetPathTeller.EnhancePath(yRelPath),yDefaultValue,ySessionId,localListener
				);
		
			if(yCreateDefaultVal.Equals(CreateDefaultValues.Yes))
			{
				result =KonfigurationInfo.SetInfo(
					GetPathTeller.EnhanceDefaultPath(yRelPath),yDefaultValue,ySessionId,localListener
					);
			}
			return result;
		}

		private bool InternSetInfo(Guid ySessionId, InfoNodePath yRelPath, bool yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");
			result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhancePath(yRelPath),yDefaultValue,ySessionId,localListener
												);

			if(yCreateDefaultVal.Equals(CreateDefaultValues.Yes))
			{
				result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhanceDefaultPath(yRelPath),yDefaultValue,ySessionId,localListener
										);
			}
			return result;
		}

		private bool InternSetInfo(Guid ySessionId, InfoNodePath yRelPath, double yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");
			result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhancePath(yRelPath),yDefaultValue,ySessionId,localListener
										);

			if(yCreateDefaultVal.Equals(CreateDefaultValues.Yes))
			{
				result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhanceDefaultPath(yRelPath),yDefaultValue,ySessionId,localListener
										);
			}
			return result;
		}

		private bool InternSetInfo(Guid ySessionId, InfoNodePath yRelPath, decimal yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");
			result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhancePath(yRelPath),yDefaultValue,ySessionId,localListener
										);

			if(yCreateDefaultVal.Equals(CreateDefaultValues.Yes))
			{
				result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhanceDefaultPath(yRelPath),yDefaultValue,ySessionId,localListener
										);
			}
			return result;
		}

		private bool InternSetInfo(Guid ySessionId, InfoNodePath yRelPath, int yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");
			result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhancePath(yRelPath),yDefaultValue,ySessionId,localListener
										);

			if(yCreateDefaultVal.Equals(CreateDefaultValues.Yes))
			{
				result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhanceDefaultPath(yRelPath),yDefaultValue,ySessionId,localListener
										);
			}
			return result;
		}


		/// <summary>
		/// No public setter in this class takes both a Guid value and a flag, so this version is
		/// reached only with CreateDefaultValues.No.
		/// </summary>
		private bool InternSetInfo(Guid ySessionId, InfoNodePath yRelPath, Guid yDefaultValue, CreateDefaultValues yCreateDefaultVal, ExceptionListener yListener)
		{
			bool result = false;
			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");
			result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhancePath(yRelPath),yDefaultValue,ySessionId,localListener
										);

			if(yCreateDefaultVal.Equals(CreateDefaultValues.Yes))
			{
				result =KonfigurationInfo.SetInfo(
									GetPathTeller.EnhanceDefaultPath(yRelPath),yDefaultValue,ySessionId,localListener
										);
			}
			return result;
		}

	
		#endregion *** Setter  ***

		/// <summary>
		/// The source path is translated by this namespace's PathTeller and the destination path by
		/// the PathTeller supplied, so the two paths may come from different namespaces; the move
		/// itself always runs on this namespace's store.
		/// </summary>
		public bool MoveTo(InfoNodePath ySourceRelPath, PathTeller yDestinationPathTeller, InfoNodePath yDestinationRelPath, Guid ySessionId, ExceptionListener yListener)
		{
			bool result = false;

			ExceptionListener localListener = yListener.NewSubListener("MoveToListener");
			
			InfoNodePath sourcePath = this.GetPathTeller.EnhancePath(ySourceRelPath);
			InfoNodePath destinationPath = yDestinationPathTeller.EnhancePath(yDestinationRelPath);
			// If either translation yields null, the store is not called and the result is false.
			if(destinationPath != null && sourcePath != null)
			{
				// The result is true only when MoveNodeTo succeeds and localListener recorded
				// nothing.
				if(KonfigurationInfo.MoveNodeTo(sourcePath,destinationPath,ySessionId,localListener))
				{
					if(localListener.LastExceptionInfo == null)
					{
						result = true;
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// Only ActivateCacheHint.Yes reaches the store. The return value says whether the hint was
		/// sent, because nothing recorded on localListener is checked.
		/// </summary>
		public bool SetCacheHint(InfoNodePath yRelPath, ActivateCacheHint yActivate, ExceptionListener yListener)
		{
			ExceptionListener localListener = yListener.NewSubListener("SetCacheHint");
			bool retval = false;
			if(yActivate == ActivateCacheHint.Yes)
			{
				KonfigurationInfo.SetCacheHint(
					this.GetPathTeller.EnhancePath(yRelPath),
					localListener
					);
				retval=true;
			}
			return retval;
		}

		/// <summary>
		/// Lists the entries under a node with no default-location fallback and rewrites each
		/// entry's path relative to the namespace base.
		/// </summary>
		public InfoNodeInfo[] GetSubNodesFromInfoNode(InfoNodePath yRelPath, ExceptionListener yListener)
		{
			ExceptionListener localListener = yListener.NewSubListener("GetSubNodesFromInfoNode");
			
			InfoNodePath relativePath =  GetPathTeller.EnhancePath(yRelPath);
			// Here the base is the translation of an empty path, while GetInfoNode takes the
			// parent of a translated one-segment path.
			InfoNodePath basePath = 	GetPathTeller.EnhancePath( new InfoNodePath() );
			InfoNodeInfo [] result = KonfigurationInfo.GetSubNodesFromInfoNode( relativePath, localListener );
			
			// Entries are changed in place, so the array returned by the store call is handed back
			// with its paths rewritten.
			foreach(InfoNodeInfo nodeInfo in result)
			{
				nodeInfo.Path = nodeInfo.Path.GetPathRelativeTo(basePath);
			}

			return result;
		}

		/// <summary>
		/// Passes this instance's ID to the InfoManager; the fields here are not reset.
		/// </summary>
		public void Close()
		{
			_infoManager.ReleaseInfoNamespace(this.ID);
		}

		/// <summary>
		/// Writes a batch of nodes under one root: only the root is translated, and the array is
		/// passed on unchanged.
		/// </summary>
		public bool SetInfoNodes(Guid ySessionID, InfoNodePath yRelRootPath, InfoNode[] yNodesToSet,  ExceptionListener yListener)
		{

			ExceptionListener localListener = yListener.NewSubListener("InternSetInfo");		

			InfoNodePath absolutePath = GetPathTeller.EnhancePath(yRelRootPath);
			return KonfigurationInfo.SetInfoNodes(ySessionID,absolutePath,yNodesToSet,localListener);
		}

		/// <summary>
		/// Direct pass-through to the store, with no path and no listener involved.
		/// </summary>
		public bool CheckConnection()
		{
			return KonfigurationInfo.CheckConnection();
		}

		#region *** IInfoNamespace ***

		/// <summary>
		/// The string-path members of IInfoNamespace are implemented explicitly, so they are
		/// reachable only through an IInfoNamespace reference. Each wraps the string in a new
		/// InfoNodePath and calls the public overload, so setters get CreateDefaultValues.No and
		/// typed getters get the full two-step lookup.
		/// </summary>
		bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, InfoSettingsCollection yDefault, ExceptionListener yListener)
		{
			return SetInfo(ySessionId, new InfoNodePath(yRelpath), yDefault, yListener);
		}

		bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, System.Runtime.Serialization.ISerializable yDefault, ExceptionListener yListener)
		{
			return SetInfo(ySessionId, new InfoNodePath(yRelpath), yDefault, yListener);
		}

		bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, decimal yDefault, ExceptionListener yListener)
		{
			return SetInfo(ySessionId, new InfoNodePath(yRelpath), yDefault, yListener);
		}

		bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, double yDefault, ExceptionListener yListener)
		{
			return SetInfo(ySessionId, new InfoNodePath(yRelpath), yDefault, yListener);
		}

		bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, bool yDefault, ExceptionListener yListener)
		{
			return SetInfo(ySessionId, new InfoNodePath(yRelpath), yDefault, yListener);
		}

		bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, int yDefault, ExceptionListener yListener)
		{
			return SetInfo(ySessionId, new InfoNodePath(yRelpath), yDefault, yListener);
		}

		bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, Guid yDefault, ExceptionListener yListener)
		{
			return SetInfo(ySessionId, new InfoNodePath(yRelpath), yDefault, yListener);
		}

		bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, string yDefault, ExceptionListener yListener)
		{
			return SetInfo(ySessionId, new InfoNodePath(yRelpath), yDefault, yListener);
		}

		bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, byte[] yDefault, ExceptionListener yListener)
		{
			return SetInfo(ySessionId, new InfoNodePath(yRelpath), yDefault, yListener);
		}

		/// <summary>
		/// The untyped string read ends in the same not-found-only fallback as its InfoNodePath
		/// counterpart.
		/// </summary>
		InfoNodeContent IInfoNamespace.GetInfo(string yRelpath, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yListener);
		}

		InfoSettingsCollection IInfoNamespace.GetInfo(string yRelpath, InfoSettingsCollection yDefault, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yDefault, yListener);
		}

		System.Runtime.Serialization.ISerializable IInfoNamespace.GetInfo(string yRelpath, System.Runtime.Serialization.ISerializable yDefault, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yDefault, yListener);
		}

		decimal IInfoNamespace.GetInfo(string yRelpath, decimal yDefault, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yDefault, yListener);
		}

		double IInfoNamespace.GetInfo(string yRelpath, double yDefault, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yDefault, yListener);
		}

		bool IInfoNamespace.GetInfo(string yRelpath, bool yDefault, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yDefault, yListener);
		}

		int IInfoNamespace.GetInfo(string yRelpath, int yDefault, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yDefault, yListener);
		}

		Guid IInfoNamespace.GetInfo(string yRelpath, Guid yDefault, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yDefault, yListener);
		}

		string IInfoNamespace.GetInfo(string yRelpath, string yDefault, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yDefault, yListener);
		}

		byte[] IInfoNamespace.GetInfo(string yRelpath, byte[] yDefault, ExceptionListener yListener)
		{
			return GetInfo(new InfoNodePath(yRelpath), yDefault, yListener);
		}

		/// <summary>
		/// These three explicit members forward to the public methods with the same parameters, so
		/// both call routes behave the same.
		/// </summary>
		bool IInfoNamespace.DeleteInfoContentAndPath(InfoNodePath yRelPath, ExceptionListener yListener)
		{
			return DeleteInfoContentAndPath(yRelPath, yListener);
		}

		InfoNode IInfoNamespace.GetInfoNode(InfoNodePath yRelPath, ExceptionListener yListener)
		{
			return GetInfoNode(yRelPath, yListener);
		}

		InfoNodeInfo[] IInfoNamespace.GetSubNodesFromInfoNode(InfoNodePath yRelPath, ExceptionListener yListener)
		{
			return GetSubNodesFromInfoNode(yRelPath, yListener);
		}

		#endregion *** IInfoNamespace ***
	}
}

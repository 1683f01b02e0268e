/*
 * Keeps NamedClass registrations as XML entries in an InfoStore below the root node
 * "NamedClasses", with one node per class name and one node per Id beneath it. Registration writes
 * an entry. The query methods walk the stored tree recursively and rebuild objects with
 * NamedClass.LoadFrom. Unregistration walks the same tree and deletes the matching entries. The
 * methods that talk to the store collect failures in an ExceptionListener and log them instead of
 * throwing, so callers see errors only as missing entries or an empty result.
 */
using System;

using CALNETEC.Common;
using Exceptions = CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Environment.Data;
using System.Collections;

//-------------------------------------------------------------------------------------------
namespace CALNETEC.Environment
{
	//-------------------------------------------------------------------------------------------
	public class NamedClassManager:MarshalByRefObject, INamedClassesManager
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("NamedClassManager");

		private InfoStore _store;
		/// <summary>
		/// Parent node of all registrations; everything this class reads, writes or deletes lies
		/// below it.
		/// </summary>
		private InfoNodePath _rootNodePath;
		//-------------------------------------------------------------------------------------------
		public NamedClassManager(InfoStore yInfoStore)
		{
			_store=yInfoStore;
			_rootNodePath=new InfoNodePath(InfoNodePath.RootPath,"NamedClasses");
		}
		//-------------------------------------------------------------------------------------------
		public void RegisterNamedClass(NamedClass yNClass)
		{
			Exceptions.ExceptionListener listener=new Exceptions.ExceptionListener("RegisterNamedClass");
			try
			{
				try 
				{
					// The path becomes NamedClasses/<Name>/<Id in "B" format>, so one name can
					// hold several registrations that differ by Id, and registering the same name
					// and Id again writes to the same path.
					InfoNodePath path=new InfoNodePath(_rootNodePath,yNClass.Name);
					path=new InfoNodePath(path,yNClass.Id.ToString("B"));

					string xmlContent = NamedClass.GetXmlContent(yNClass);

					_store.SetInfo(path,xmlContent,Guid.Empty,listener);
				}
				catch(Exception ex)
				{
					listener.AddExceptionInfo(new Exceptions.ExceptionInfo(ex));
				}
				// A failure here is logged with the class details; because the listener keeps it,
				// the check after the outer catch logs it a second time.
				if(listener.HasCatchedExceptions) 
				{
					DebugLog.WriteLine(_logChannel,"Fehler beim Registrieren der NamedClass {0} aus Assembly {1} und TypeName {2}:\r\n{3}",yNClass.Name,yNClass.AssemblyShortName,yNClass.ClassFullName,listener);
				}
			}
			catch(Exception ex)
			{
				// Reached when the detailed logging itself throws: with a null yNClass, the path
				// line throws inside the inner try and the log line throws again on yNClass.Name.
				listener.AddExceptionInfo(new Exceptions.ExceptionInfo(ex));
			}
			if(listener.HasCatchedExceptions) 
			{
				DebugLog.WriteLine(_logChannel,"Fehler:\r\n{0}",listener);
			}
		}
		//-------------------------------------------------------------------------------------------
		/// <summary>
		/// Lädt alle NamedClasses die mit yNamedClassName bezeichnet sind.
		/// Ist yNamedClassName leer, werden alle benannten Klassen geladen
		/// </summary>
		public NamedClass[] GetRegisteredNamedClasses(string yNamedClassName)
		{
			ArrayList arl=new ArrayList();

			Exceptions.ExceptionListener listener=new Exceptions.ExceptionListener("GetRegisteredNamedClasses");
			try
			{
				InfoNodePath path=_rootNodePath;
				// Only the exact empty string selects the whole tree; any other value narrows the
				// walk to that name's node.
				if(yNamedClassName!="")
				{
					path=new InfoNodePath(path,yNamedClassName);
				}

				InfoNode root=_store.GetInfoNode(path,listener);
				// Turns store errors reported through the listener into an exception, so the catch
				// below logs them and the method returns an empty array rather than partial
				// results.
				listener.ThrowIfHasCatchedExceptions();

				// A missing node, such as an unknown name, also gives an empty array rather than
				// null.
				if(root!=null)
				{
					arl.AddRange(LoadFromSubNodes(root));
				}
			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new Exceptions.ExceptionInfo(ex));
			}
			if(listener.HasCatchedExceptions) 
			{
				DebugLog.WriteLine(_logChannel,"Fehler:\r\n{0}",listener);
			}

			return (arl.ToArray(typeof(NamedClass)) as NamedClass[]);
		}
		//-------------------------------------------------------------------------------------------
		public string[] GetAllRegisteredNamedClassesNames()
		{
			ArrayList arl=new ArrayList();
			Hashtable map=new Hashtable();
			NamedClass[] ncs=GetRegisteredNamedClasses("");
			// Names are de-duplicated by their upper-case form and the first spelling met is kept,
			// so "Foo" followed by "FOO" yields only "Foo".
			foreach(NamedClass nc in ncs) 
			{
				string upper=nc.Name.ToUpper();
				if(!map.ContainsKey(upper))
				{
					arl.Add(nc.Name);
					map[upper]=true;
				}
			}
			arl.Sort();
			return (arl.ToArray(typeof(string)) as string[]);
		}
		//-------------------------------------------------------------------------------------------
		public NamedClass[] GetAllRegisteredNamedClasses()
		{
			return GetRegisteredNamedClasses("");
		}
		//-------------------------------------------------------------------------------------------
		/// <summary>
		/// Löscht alle Registrierungen zu den Klassen in yNClass
		/// </summary>
		public void UnRegisterNamedClasses(NamedClass[] yNClass)
		{
			Exceptions.ExceptionListener listener=new Exceptions.ExceptionListener("UnRegisterNamedClass");
			try 
			{
				InfoNodePath path=_rootNodePath;
                // The walk starts at the root whatever classes are given, so matches are found
                // under any name node.
                InfoNode root=_store.GetInfoNode(path,listener);
				DeleteSubNodeIfMatch(root,yNClass,listener);
			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new Exceptions.ExceptionInfo(ex));
			}
			if(listener.HasCatchedExceptions) 
			{
				DebugLog.WriteLine(_logChannel,"Fehler:\r\n{0}",listener);
			}
		}
		//-------------------------------------------------------------------------------------------
		private NamedClass[] LoadFromSubNodes(InfoNode yNode)
		{
			// Depth-first: a sub node's descendants are added before the sub node itself, and
			// every node below yNode at any depth is offered to NamedClass.LoadFrom, with null
			// results skipped. yNode itself is never loaded.
			ArrayList all=new ArrayList();
			foreach(InfoNode sub in yNode.SubNodes) 
			{
				if(sub.SubNodes.Count>0) 
				{
					all.AddRange(LoadFromSubNodes(sub));
				}
				NamedClass nc=NamedClass.LoadFrom(sub);
				if(nc!=null) 
				{
					all.Add(nc);
				}
			}
			return (all.ToArray(typeof(NamedClass)) as NamedClass[]);
		}
		//-------------------------------------------------------------------------------------------
		private void DeleteSubNodeIfMatch(InfoNode yNode,NamedClass[] yNCs,Exceptions.ExceptionListener yListener)
		{
			// The try wraps the whole loop, so an exception stops the remaining siblings at this
			// level while the caller's level carries on with its next node.
			try
			{
				foreach(InfoNode sub in yNode.SubNodes) 
				{
					// Children are handled before their parent.
					DeleteSubNodeIfMatch(sub,yNCs,yListener);
					NamedClass nc=NamedClass.LoadFrom(sub);
					if(nc!=null) 
					{
						foreach(NamedClass x in yNCs) 
						{
							// A match needs equal Name, AssemblyShortName and ClassFullName,
							// ignoring case. Id is not compared, so every registration of that
							// class is deleted, whatever its Id.
							if(String.Compare(x.Name,nc.Name,true)==0 && String.Compare(x.AssemblyShortName,nc.AssemblyShortName,true)==0 && String.Compare(x.ClassFullName,nc.ClassFullName,true)==0)
							{
								_store.DeleteNode(sub.Path,yListener);
								// One deletion per node is enough, so the remaining candidates are
								// skipped.
								break;
							}
						}
					}
				}
			}
			catch(Exception ex) 
			{
				yListener.AddExceptionInfo(new Exceptions.ExceptionInfo(ex));
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Admin;
using CALNETEC.Common;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Environment.Data.Admin.WebSites;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store;
using CALNETEC.Environment.Data;
using InfoNamespace = CALNETEC.Infos.IInfoNamespace;

#if CADBMSSQL
using CALNETEC.Common.SQL.Connectors;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.SQL.FileSpace;
#endif

namespace CALNETEC.CoreAdmin.WebSites
{
    [Serializable]
	public class PELMETRAWebSiteManager : MarshalByRefObject, IE2KWebSiteManager
	{
		#region Member

		CAServiceRunTimeEnvironment _cart;

		#endregion

		#region Constructor

		public PELMETRAWebSiteManager(CAServiceRunTimeEnvironment yCART)
		{
			_cart = yCART;
		}

		#endregion		
	
		#region IE2KWebSiteManager Members

		public bool SetWebSite(Guid ySessionID, PELMETRAWebSite yWS, ExceptionListener yListener)
		{
			if (yWS == null)
				return false;

			bool ret = false;

			ExceptionListener listener = new ExceptionListener("SetWebSite");

			try
			{
				string wsid = String.Format("{0:D}", yWS.ID);

				InfoNodePath webSiteStructure = InfoNodePath.CombinePath(new InfoNodePath("WebSites"), wsid);

				InfoNamespace infoNamespace = _cart.Environment.CoreAdminConfigManager.InfoNamespace;
				
				string content = XmlHelper.WriteToStringAsXmlDocument(yWS);

				ret = infoNamespace.SetInfo(ySessionID, webSiteStructure.NodePath, content, listener);

				listener.ThrowIfHasCatchedExceptions();
			}
			catch (Exception exp)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exp));
			}
			finally
			{
				// Die Exceptions an den Client geben
				listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			return ret;
		}
		public PELMETRAWebSite GetWebSite(Guid yWSID, ExceptionListener yListener)
		{
			PELMETRAWebSite ret = null;

			ExceptionListener listener = new ExceptionListener("GetWebSite");

			try
			{
				string id = string.Format("{0:D}", yWSID);

				InfoNodePath webSiteStructure = InfoNodePath.CombinePath(new InfoNodePath("WebSites"), id);

				InfoNamespace infoNamespace = _cart.Environment.CoreAdminConfigManager.InfoNamespace;

				string info = infoNamespace.GetInfo(webSiteStructure.NodePath, "", listener);;

				listener.ThrowIfHasCatchedExceptions();

                if (!info.IsNullOrEmptyTrimmed())
				{
					ret = new PELMETRAWebSite();

					XmlHelper.FillFromStringAsXmlDocument(ret, info);
				}
			}
			catch (Exception exp)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exp));
			}
			finally
			{
				// Die Exceptions an den Client geben
				listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			return ret;
		}

		public PELMETRAWebSite[] GetAllWebSites(ExceptionListener yListener)
		{
			List<PELMETRAWebSite> ret = new List<PELMETRAWebSite>();

			ExceptionListener listener = new ExceptionListener("GetWebSite");

			try
			{
				// Get WebSite Node
				InfoNodePath webSiteStructure = new InfoNodePath("WebSites");

				InfoNamespace infoNamespace = _cart.Environment.CoreAdminConfigManager.InfoNamespace;

				InfoNode webSiteNode = infoNamespace.GetInfoNode(webSiteStructure, listener);;

				listener.ThrowIfHasCatchedExceptions();

				// Get Web Site Content
				foreach (InfoNode webSite in webSiteNode.SubNodes)
				{
					string info = webSite.Content.Content as string;
                    if (!info.IsNullOrEmptyTrimmed())
					{
						PELMETRAWebSite ws = new PELMETRAWebSite();

						XmlHelper.FillFromStringAsXmlDocument(ws, info);

						ret.Add(ws);
					}
				}
			}
			catch (Exception exp)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exp));
			}
			finally
			{
				// Die Exceptions an den Client geben
				listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			return ret.ToArray();

		}

		public bool RemoveWebSite(Guid ySessionID, Guid yWSID, ExceptionListener yListener)
		{
			bool ret = false;

			ExceptionListener listener = new ExceptionListener("RemoveWebSite");

			try
			{
				string id = String.Format("{0:D}", yWSID);

				InfoNodePath webSiteStructure = InfoNodePath.CombinePath(new InfoNodePath("WebSites"), id);

				InfoNamespace infoNamespace = _cart.Environment.CoreAdminConfigManager.InfoNamespace;

				ret = infoNamespace.DeleteInfoContentAndPath(webSiteStructure, listener);

				listener.ThrowIfHasCatchedExceptions();
			}
			catch (Exception exp)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exp));
			}
			finally
			{
				// Die Exceptions an den Client geben
				listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			return ret;
		}
		#endregion
	}
}

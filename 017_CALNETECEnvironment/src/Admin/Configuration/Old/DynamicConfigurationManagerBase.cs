/*
 * Maps a flat, self-storing configuration object onto a tree of info nodes in a shared namespace.
 * Saving first deletes the nodes for names the object marks as removed, then writes values for
 * either all keys or only the changed names, turning each "/" in a name into a path separator
 * below the config's node. Loading walks the config node's sub nodes and turns each relative path
 * back into a "/"-joined name. A separate recursive delete removes a node together with all its
 * sub nodes. The namespace is created lazily and shared by all these operations.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Admin.Configuration.Old;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Update.Shared;
using System;
using System.Linq;
using System.Text;

namespace CALNETEC.Environment.Admin.Configuration.Old
{
    public class DynamicConfigurationManagerBase : MarshalByRefObject
    {
        private InfoManager _infoManager;
        private InfoNamespace _commonNamespace;
		
		public DynamicConfigurationManagerBase(InfoManager yInfoManager)
        {
                _infoManager = yInfoManager;
        }

        /// <summary>
        /// Created on first access from the InfoManager's configuration path teller for an empty
        /// session id, then reused.
        /// </summary>
        public InfoNamespace CommonNamespace
        {
            get
            {
                if (_commonNamespace == null)
                {
                    PathTeller pt = _infoManager.GetConfigurationPathTeller(Guid.Empty);
                    _commonNamespace = _infoManager.GetInfoNamespace(pt);
                }
                return _commonNamespace;
            }
        }

        /// <summary>
        /// Introduced a new save mode that optionally stores only changed values instead of a complete
        /// configuration. In order to prevent permanent overwrite by default, this change seems the best way.
        /// See also TRAC #857.
        /// </summary>
        /// <param name="yConfigRelativeNodePath"></param>
        /// <param name="ySelfStoringConfig"></param>
        /// <param name="ySessionId"></param>
        /// <param name="yExListener"></param>
		protected void InternSetConfiguration(
            InfoNodePath yConfigRelativeNodePath,
            DynamicConfigSaveMode ySaveMode,
            SelfStoringDynamicConfigurationBase ySelfStoringConfig,
            Guid ySessionId,
            ExceptionListener yExListener
            )
        {
            // 2010-02-25: Cast to ISelfStoringFlatInfoHolder to access DataHolder that contains changed property names. Required
            // to implement partial (changed) storage - see save mode enum DynamicConfigSaveMode:
            ISelfStoringFlatInfoHolder infoHolder = ySelfStoringConfig;

            ExceptionListener subListener = yExListener.NewSubListener("DeleteListener");
            // A name marked for removal is only deleted when the object no longer holds a key of
            // that name.
            foreach (string toRemove in infoHolder.DataHolder.NamesToRemove)
            {
                if (StringHelpers.IndexOf(toRemove, infoHolder.DataHolder.Keys) < 0)
                {
                        ExceptionListener dnListener = yExListener.NewSubListener("DeleteNodeListener");
                        string toRemove2 = toRemove;
                        // For example, the name "Login/InstanceName" becomes the node path Login,
                        // then InstanceName, below yConfigRelativeNodePath.
                        toRemove2 = toRemove2.Replace("/", InfoNodePath.SeparationString);
                        InfoNodePath pathToRemove =
                            yConfigRelativeNodePath +
                            new InfoNodePath(toRemove2);
                        CommonNamespace.DeleteInfoContentAndPath(pathToRemove, dnListener);
                }
            }
            // The removal list is cleared whether or not the deletes succeeded, so a failed delete
            // is not repeated on the next save.
            infoHolder.DataHolder.ResetNamesToRemove();

            string[] namesToSave = null;
            if (ySaveMode == DynamicConfigSaveMode.FullSave)
            {
                DebugLog.WriteLine("DYNAMICMANAGERBASE: SetConfiguration: Es werden alle Inhalte gespeichert.");
                // FullSave writes every key the object holds; the other mode writes only the names
                // recorded as changed.
                namesToSave = infoHolder.DataHolder.Keys;
            }
            else            // save changed only
            {
                namesToSave = infoHolder.DataHolder.NamesChanged;
                DebugLog.WriteLine("DYNAMICMANAGERBASE: SetConfiguration: Es werden nur folgende Inhalte gespeichert: "
                    + StringHelpers.ConcatWithDelimiter(",", ",", namesToSave));
            }

            foreach (string nameChanged in namesToSave)
            {
                string nameChanged2 = nameChanged;
                ExceptionListener infoListener = yExListener.NewSubListener("SetInfoListener");
                // A null value is only logged and not written, and its name stays in the changed
                // list.
                object o = infoHolder.GetInfo(nameChanged2);
                if (o != null)
                {
                    Type oType = o.GetType();
                    nameChanged2 = nameChanged2.Replace("/", InfoNodePath.SeparationString);
                    InfoNodePath pathChanged = yConfigRelativeNodePath + new InfoNodePath(nameChanged2);
                    try
                    {
                        // The value's exact runtime type picks the typed SetInfo overload, and
                        // each call carries ySessionId; a value of any other type is not written.
                        if (oType == typeof(string))
                        {
                            CommonNamespace.SetInfo(ySessionId, pathChanged, (string)o, infoListener);
                        }
                        else if (oType == typeof(bool))
                        {
                            CommonNamespace.SetInfo(ySessionId, pathChanged, (bool)o, infoListener);
                        }
                        else if (oType == typeof(int))
                        {
                            CommonNamespace.SetInfo(ySessionId, pathChanged, (int)o, infoListener);
                        }
                        else if (oType == typeof(double))
                        {
                            CommonNamespace.SetInfo(ySessionId, pathChanged, (double)o, infoListener);
                        }
                        else if (oType == typeof(decimal))
                        {
                            CommonNamespace.SetInfo(ySessionId, pathChanged, (decimal)o, infoListener);
                        }
                        else if (oType == typeof(InfoSettingsCollection))
                        {
                            CommonNamespace.SetInfo(ySessionId, pathChanged, (InfoSettingsCollection)o, infoListener);
                        }
                        // This line is reached after the type dispatch runs without an exception,
                        // so the name leaves the changed list even when its type had no branch. On
                        // an exception the name stays changed, and a later SaveOnlyChanged call
                        // tries it again.
                        infoHolder.DataHolder.RemoveNameChanged(nameChanged);
                    }
                    catch (Exception ex)
                    {
                        // Write errors are recorded per name, and the loop goes on with the next
                        // name.
                        infoListener.AddExceptionInfo(new ExceptionInfo(ex));
                    }
                }
                else
                {
                    DebugLog.WriteLine("DYNAMICMANAGERBASE: Der Wert des Info-Feldes " + nameChanged + " war NULL!!!");
                }
            }
        }

        /// <summary>
        /// Returns true only if at least one value was read; false covers both a read error, such
        /// as a missing node, and a node with no content beneath it.
        /// </summary>
        protected bool InternFillConfiguration(InfoNodePath yConfigRelativePath, SelfStoringDynamicConfigurationBase yConfigToFill, ExceptionListener yExListener)
        {
            ExceptionListener subListener = yExListener.NewSubListener("FillConfiguration");
            return FillConfigFromNode(yConfigRelativePath, yConfigToFill, subListener);
        }

        private bool FillConfigFromNode(InfoNodePath yConfigRelativePath, SelfStoringDynamicConfigurationBase yConfig, ExceptionListener yListener)
        {
            return InternFillConfigFromNode(yConfigRelativePath, "", yConfig, yListener);
        }

        private bool InternFillConfigFromNode(InfoNodePath yPath, string yNodeNameSoLong, SelfStoringDynamicConfigurationBase ySelfSoringConfig, ExceptionListener yListener)
        {
            bool hadValues = false;
            ExceptionListener subListener = yListener.NewSubListener("FillConfigFromNode");
            ISelfStoringFlatInfoHolder infoHolder = ySelfSoringConfig;

            // Read DynamicConfig-Infos:
            InfoNode node = CommonNamespace.GetInfoNode( yPath, subListener);
            // If the node cannot be read, nothing is set and the errors stay in the sub listener
            // under yListener.
            if (!subListener.HasCatchedExceptions)
            {
                foreach (InfoNode subNode in node.SubNodes.GetAllNodes())
                {
                    // Only sub nodes that carry content produce a value.
                    if(subNode.Content != null && subNode.Content.Content != null)
                    {
                        // Create name of property corresponding to node path:
                        string[] np = subNode.Path.GetPathRelativeTo(yPath).Names;
                        StringBuilder nameBuilder = new StringBuilder();
                        bool isFirst = true;
                        foreach (string n in np)
                        {
                            if (isFirst) isFirst = false;
                            else nameBuilder.Append("/");
                            nameBuilder.Append(n);
                        }
                        string name = nameBuilder.ToString();

                        // Set property corresponding to node path:
                        infoHolder.SetInfo(name, subNode.Content.Content);
                        hadValues = true;
                    }
                }

            }

            return hadValues;
        }
		
		public void DeleteNodeRecursive(InfoNodePath yNodePath, ExceptionListener yListener)
		{
			ExceptionListener subListener = yListener.NewSubListener("DeleteNodeRecursive");
			
			InternDeleteNode(yNodePath, this.CommonNamespace, subListener);
		}
		
		/// <summary>
		/// First tries to delete the node directly. Only when that fails because sub nodes exist
		/// does it list them, delete leaf nodes by ID, recurse into nodes that have children, and
		/// then delete the node itself.
		/// </summary>
		private void InternDeleteNode(InfoNodePath yNodePath, InfoNamespace yNamespace, ExceptionListener yListener)
		{
			ExceptionListener subListener = yListener.NewSubListener("InternDeleteNode");
			// This first attempt uses its own listener, so its errors, including any other than
			// sub-nodes-exist, are not passed on to yListener.
			ExceptionListener exListener = new ExceptionListener("SpecialTryOfDeletingNode");
			yNamespace.DeleteInfoContentAndPath(yNodePath, exListener);
			if (exListener.LastExceptionInfo != null
				&& exListener.LastExceptionInfo.TypeName == typeof(InfoNodeSubNodesExistException).FullName)
			// Knoten hat noch Unterknoten, also diese erst löschen.
			{
				// Zu löschende Unterknoten holen:
				InfoNodeInfo[] nodeInfos = yNamespace.GetSubNodesFromInfoNode(yNodePath, subListener);
				if (subListener.LastExceptionInfo == null)		// Es konnten die Unterknoten gefunden werden
				{
					ExceptionListener delListener = subListener.NewSubListener("DeleteNodes");
					// In Schleife über alle Unterknoten
					foreach (InfoNodeInfo nodeInfo in nodeInfos)
					{
						ExceptionListener delListener2 = delListener.NewSubListener("DeleteNode" + nodeInfo.Name);
						if (nodeInfo.SubNodeCount > 0)		// Wenn Knoten wiederum Unterknoten hat, Methode rekursiv aufrufen
						{
							InternDeleteNode(nodeInfo.Path, yNamespace, delListener2);
						}
						else	// Ansonsten, löschen
						{
							yNamespace.DeleteInfoContentAndPath(nodeInfo.ID, delListener2);
						}
					}
					// Wenn alle Unterknoten gelöscht sind, übergeordneten Knoten auch löschen
					if (delListener.LastExceptionInfo == null)
					{
						// Runs only when delListener reports no exception after the loop over the
						// sub nodes.
						yNamespace.DeleteInfoContentAndPath(yNodePath, subListener);
					}
				}
			}
		}
    }
}

using System;
using System.Collections;
using System.Configuration;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
	/// <summary>
	/// Diese Klasse stellt die Basis für alle Klassen zur Verfügung, welche dynamische Konfigurationen verwalten möchten
	/// <para>Diese Klasse bietet weitere Basisfunktionalitäten und ermöglicht den sicheren Zugriff auf verwaltete Konfigurationen.</para>
	/// <para>Diese Klasse benötigt .net-remoting!</para>
	/// <para>Der Parameter yConfigRelativePath von diversen Methoden sollte vom InfoSpace relative sein!</para>
	/// </summary>
	/// <threadsafety static="true" instance="true" />
	public abstract class DynamicConfigurationManagerBaseBase : MarshalByRefObject
	{
		/// <summary>
		/// Der verwendete Info-Namensraum
		/// </summary>
		public abstract IInfoNamespace InfoNamespace
		{
			get;
		}

		/// <summary>
		/// ctor
		/// </summary>
		public DynamicConfigurationManagerBaseBase()
		{
		}

		/// <summary>
		/// Intern zu verwendende Methode, um die Konfiguration zu speichern
		/// </summary>
		/// <param name="yConfigRelativeNodePath">Der zu verwendende relative Baum, auf welchem auch gearbeitet werden soll</param>
		/// <param name="ySaveMode">Der zu verwendende Speichermodus</param>
		/// <param name="ySelfStoringConfig">Die zu speichernde kKonfiguration</param>
		/// <param name="ySessionId">Die Session-Id zur Verwendung für den Namensraum</param>
		/// <param name="yExListener">ExceptionListener, um Fehler zu melden</param>
		protected void InternSetConfiguration(InfoNodePath yConfigRelativeNodePath, DynamicConfigSaveMode ySaveMode, SelfStoringDynamicConfigurationBase ySelfStoringConfig, Guid ySessionId, ExceptionListener yExListener)
		{
			// The config is used only through its flat info holder view; the DataHolder tracks
			// keys, changed names and names pending removal.
			ISelfStoringFlatInfoHolder lConfig = ySelfStoringConfig;
			string[]	lNames = null;
			// FullSave mode writes every key; any other mode writes only names changed since the
			// last successful save.
			if(ySaveMode == DynamicConfigSaveMode.FullSave)
			{
				lNames = lConfig.DataHolder.Keys;
				DebugLog.WriteLine("DYNAMICMANAGERBASE: SetConfiguration: Es werden alle Inhalte gespeichert, welche sind: {0}", CommaSeparated.GetList(lNames));
			}
			else
			{
				lNames = lConfig.DataHolder.NamesChanged;
				DebugLog.WriteLine("DYNAMICMANAGERBASE: SetConfiguration: Es werden nur folgende Inhalte gespeichert: {0}", CommaSeparated.GetList(lNames));
			}

			string					lInfo				=		"Zu entfernende Felder:\r\n";

			// The returned sub-listener is discarded, so errors still report to yExListener
			// itself.
			yExListener.NewSubListener( "DeleteListener");

			ArrayList				lNamesToRemove		=		new ArrayList();
			foreach(string lNameToRemove in (lConfig.DataHolder.NamesToRemove))
				lNamesToRemove.Add(lNameToRemove);
			// Sorting keeps the removal nodes and the log in a stable order.
			lNamesToRemove.Sort();

			ArrayList				lNodesToSet			=		new ArrayList();
			foreach(string lRemoveName in lNamesToRemove)
			{
				// A name that is both removed and saved again is not sent as a removal, so the
				// store never gets a delete and a set for the same path in one batch.
				if (StringHelpers.IndexOf(lRemoveName, lNames)<0)
				{
					string lRemoveNameToSet = lRemoveName;

					// Names use "/" as their separator; it is mapped to the node path separator,
					// so "A/B" becomes a two-level path below yConfigRelativeNodePath.
					lRemoveNameToSet											=		lRemoveNameToSet.Replace("/", InfoNodePath.SeparationString);

					InfoNode lNodeToSet											=		new InfoNode();
					lNodeToSet.NodeId											=		Guid.Empty;
					// An empty NodeId leaves the store to locate the node by path alone.
					lNodeToSet.Path												=		yConfigRelativeNodePath + new InfoNodePath(lRemoveNameToSet);
					lNodeToSet.RemoveNode										=		true;
					lNodesToSet.Add(											lNodeToSet);
					lInfo += string.Format(										"\t{0}\r\n", lRemoveNameToSet);
				}
				else
				{
					lInfo															+= 		string.Format("\t{0}(wird nicht entfernt, weil nachher wieder dabei)\r\n", lRemoveName);
				}
			}

			lInfo																	+=		"Gespeicherte Informationen:\r\n";

			ArrayList				lSaveNames			=		new ArrayList();
			lSaveNames.AddRange(								lNames);
			lSaveNames.Sort();
			foreach(string lName in lSaveNames)
			{
				string				lNameToSet			=		lName;
				yExListener.NewSubListener(					"SetInfoListener");
				object				lInfotoSet			=		lConfig.GetInfo(lName);
				// Null values are logged but produce no node, so the stored value stays as it was.
				if(lInfotoSet != null)
				{
					Type			lTypeToSet			=		lInfotoSet.GetType();
					lNameToSet															=		lNameToSet.Replace("/",InfoNodePath.SeparationString);

					InfoNode lNodeToSet													=		new InfoNode();
					lNodeToSet.NodeId													=		Guid.Empty;
					lNodeToSet.RemoveNode												=		false;
					lNodeToSet.Path														=		yConfigRelativeNodePath + new InfoNodePath(lNameToSet);
					lNodeToSet.Content													=   new InfoNodeContent(lInfotoSet);
					lNodesToSet.Add(													lNodeToSet);
					lInfo																+=		string.Format("\t{0}={1}\r\n", lName, lInfotoSet);
				}
				else
				{
					lInfo																+=		string.Format( "DYNAMICMANAGERBASE: Der Wert des Info-Feldes "+lName+" war NULL!!!\r\n");
				}

			}

			// Removals precede sets in the array because they were added first.
			InfoNode[]			lNodesToSetArray											=		(InfoNode[])lNodesToSet.ToArray(typeof(InfoNode));
			// Change tracking is cleared only when the whole batch succeeds; on failure the same
			// names are sent again on the next save.
			if(InfoNamespace.SetInfoNodes(ySessionId, null,lNodesToSetArray, yExListener))
			{
				lConfig.DataHolder.ResetNamesToRemove();
				// Names with a null value are also cleared here, though nothing was written for
				// them.
				foreach(string lName in lSaveNames)
					lConfig.DataHolder.RemoveNameChanged(lName);
			}
			DebugLog.WriteLine( "DYNAMICMANAGERBASE: Config gespeichert:\r\n" + lInfo);
		}

		/// <summary>
		/// Intern zu verwendende Methode, um die Konfiguration zu untersuchen
		/// </summary>
		/// <param name="yConfigRelativePath">Der zu verwendende relative Baum, auf welchem auch gearbeitet werden soll</param>
		/// <param name="yConfigToFill">Die zu füllende Konfiguration</param>
		/// <param name="yExListener">ExceptionListener, um Fehler zu melden</param>
		protected bool InternFillConfiguration(InfoNodePath yConfigRelativePath, SelfStoringDynamicConfigurationBase yConfigToFill, ExceptionListener yExListener)
		{
			ExceptionListener lExListener = yExListener.NewSubListener("FillConfiguration");
			return FillConfigFromNode(yConfigRelativePath, yConfigToFill, lExListener);
		}

		/// <summary>
		/// Löscht einen InfoNode-Inhalt rekursiv
		/// </summary>
		public void DeleteNodeRecursive(InfoNodePath yNodePath, ExceptionListener yListener)
		{
			ExceptionListener lExL = yListener.NewSubListener("DeleteNodeRecursive");
			InternDeleteNode(yNodePath, InfoNamespace, lExL);
		}

		/// <summary>
		/// Fügt alle Inhalte eines Infonodes in die gegebene Konfiguration
		/// </summary>
		/// <param name="yConfigRelativePath">Der zu füllende Pfad</param>
		/// <param name="yConfig">Die zu füllende Konfiguration</param>
		/// <param name="yListener">ExceptionListener, um Fehler zu melden</param>
		private bool FillConfigFromNode(InfoNodePath yConfigRelativePath, SelfStoringDynamicConfigurationBase yConfig, ExceptionListener yListener)
		{
			// The empty prefix makes names relative to yConfigRelativePath itself.
			return InternFillConfigFromNode(yConfigRelativePath, "", yConfig, yListener);	
		}

		/// <summary>
		/// Fügt alle Inhalte eines Infonodes in eine Konfiguration
		/// </summary>
		/// <param name="yPath">Der ggf. relative Pfad auf welchem gearbeitet werden soll</param>
		/// <param name="yNodeNameSoLong">Der vorherige Pfad des letzten Aufrufs der rekursiven Methode</param>
		/// <param name="ySelfSoringConfig">Die zu füllende Konfiguration</param>
		/// <param name="yListener">ExceptionListener, um Fehler zu melden</param>
		private bool InternFillConfigFromNode(InfoNodePath yPath, string yNodeNameSoLong, SelfStoringDynamicConfigurationBase ySelfSoringConfig, ExceptionListener yListener)
		{
			bool				lProcessedSomething	=		false;
			ExceptionListener		lListener		=		yListener.NewSubListener("FillConfigFromNode");
			ISelfStoringFlatInfoHolder	lFlatInfoHolder		=		ySelfSoringConfig;
			ArrayList			lSortHelper		=		new ArrayList();

			// Only direct sub-nodes are read; deeper nodes are reached only if GetAllNodes returns
			// them.
			InfoNode node = InfoNamespace.GetInfoNode(yPath, lListener);
			if (!lListener.HasCatchedExceptions && node != null)
			{
				InfoNode[] nodes = node.SubNodes.GetAllNodes();

				foreach (InfoNode lNode in nodes)
				{
					// ist der InfoNode befüllt
					if (lNode.Content != null && lNode.Content.Content != null)
					{
						// The relative path is joined back with "/", the reverse of the mapping
						// used when saving.
						string[] lNames = lNode.Path.GetPathRelativeTo(yPath).Names;
						System.Text.StringBuilder	lNameSL = new System.Text.StringBuilder();
						bool				lFirstName = true;
						foreach (string lNamePart in lNames)
						{
							if (lFirstName)
								lFirstName = false;
							else
								lNameSL.Append("/");
							lNameSL.Append(lNamePart);
						}
						string lName = lNameSL.ToString();
						lFlatInfoHolder.SetInfo(lName, lNode.Content.Content);

						// etwas wurde bearbeitet
						lProcessedSomething = true;
						string l = "\t"+lName+"="+lNode.Content.Content.ToString();
						lSortHelper.Add(l);
					}
				}
				string lInfo = string.Format( "DYNAMICCONFIGURATIONMANAGERBASEBASE: Befülle Konfiguration vom Typ {0}:", ySelfSoringConfig.GetType().Name);
				lSortHelper.Sort();
				foreach (string l in lSortHelper)
					lInfo += "\r\n"+l;

				DebugLog.WriteLine(lInfo);
			}
			else
			{
				// A failed read is only logged; the method then returns false, the same as for an
				// empty subtree.
				DebugLog.WriteLine( "DYNAMICCONFIGURATIONMANAGERBASEBASE: Fehler beim Befüllen einer Konfiguration vom Typ {0}:{1}\r\n{2}", ySelfSoringConfig.GetType().Name, lListener, System.Environment.StackTrace);
			}
			// True when at least one value was set, so callers can tell an empty or missing
			// subtree apart.
			return lProcessedSomething;
		}


		/// <summary>
		/// Löscht einen InfoNode-Inhalt rekursiv
		/// </summary>
		private void InternDeleteNode(InfoNodePath yNodePath, IInfoNamespace yNamespace, ExceptionListener yListener)
		{
			ExceptionListener	lExL = yListener.NewSubListener("InternDeleteNode");

			// A separate listener takes the first delete attempt, so its expected failure on a
			// node with children is not reported to the caller.
			ExceptionListener lSpecialEL = new ExceptionListener("SpecialTryOfDeletingNode");
			yNamespace.DeleteInfoContentAndPath(yNodePath, lSpecialEL);

			// Only the "sub-nodes exist" error leads to deleting children; any other error on the
			// first attempt is reported by repeating the attempt on the caller's listener.
			if (lSpecialEL.LastExceptionInfo != null && lSpecialEL.LastExceptionInfo.TypeName == typeof(InfoNodeSubNodesExistException).FullName)
			{
				InfoNodeInfo[] nodeInfos = yNamespace.GetSubNodesFromInfoNode(yNodePath, lExL);
				if (lExL.LastExceptionInfo==null)
				{
					ExceptionListener lMyExL = lExL.NewSubListener("DeleteNodes");
					foreach(InfoNodeInfo ninfo in nodeInfos)
					{
						ExceptionListener lMyExL1 = lMyExL.NewSubListener("DeleteNode"+ninfo.Name);
						// Nodes with children recurse by path; leaves are deleted directly by ID.
						if(ninfo.SubNodeCount > 0)
						{
							InternDeleteNode(ninfo.Path, yNamespace, lMyExL1);
						}
						else
							yNamespace.DeleteInfoContentAndPath(ninfo.ID, lMyExL1);
					}
					// The parent is deleted only if no child deletion reported an error, so a
					// partial failure leaves the parent in place.
					if (lMyExL.LastExceptionInfo==null)
						yNamespace.DeleteInfoContentAndPath(yNodePath, lExL);
				}
			}
			else if (lSpecialEL.LastExceptionInfo != null)
			{
				yNamespace.DeleteInfoContentAndPath(yNodePath, lExL);
			}

		}
	}
}

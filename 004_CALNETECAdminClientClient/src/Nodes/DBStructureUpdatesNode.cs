/*
 * A console tree node lists the structure updates that one database still needs and offers two
 * actions: run all of them, or refresh the list. The constructor stores the database name, sets
 * the caption and image, then registers both actions. The run-all handler shows a wait notice,
 * asks the client's update service to perform the updates, and logs and reports any failure. It
 * then rebuilds the list and hides the notice. The refresh action and the StructureUpdateChanged
 * message also rebuild the list through ReloadContent, which creates one child node per UpdateInfo
 * the service returns.
 */
#region Using directives

using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Update.Data;

#endregion

namespace CALNETEC.AdminClient.Client.Nodes
{
  /// <summary>Class for a structure updates node.</summary>
  public class DBStructureUpdatesNode : AdminConsoleNode
  {
    #region fields

    /// <summary>
    /// Name of the database this node covers; it is set once in the constructor and passed to the
    /// service calls, log text and child nodes.
    /// </summary>
    string _dbName = string.Empty;

    #endregion fields

    #region constructor

    /// <summary>Constructor</summary>

    public DBStructureUpdatesNode(
      AdministrationClient yClient,
      string yNodeName,
      string yDatabaseName,
      ICurrentCoreAdminConfigProviderNode yCACProvider)
      : base(yClient, yNodeName, yCACProvider)
    {
      DetailNodesAreaCaption = "Benötigte Struktur Updates für Datenbank " + yDatabaseName;
      _dbName                = yDatabaseName;
      ImageIndex             = 13;
      // The actions are registered once here, and their handlers read _dbName only when they run.
      DefineActions();
    }

    #endregion constructor

    #region private methods

    /// <summary>
    /// Define the possible node actions
    /// </summary>
    private void DefineActions()
    {
      // Unlike the refresh action below, this action does not set VisibleInSubNode.
      ConsoleNodeAction vDoUpdatesForDB= Actions.AddNewAction("Alle notwendigen Updates für diese DB durchführen...");
      vDoUpdatesForDB.OnAction += new PerformConsoleNodesActionDelegate(actionDoUpdatesForDB_OnAction);

      Actions.AddSeparator(true);

      ConsoleNodeAction vRefresh = Actions.AddNewAction("Aktualisieren");
      vRefresh.VisibleInSubNode = true;
      vRefresh.ShortCut = Shortcut.F5;
      vRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
    }

    private void actionDoUpdatesForDB_OnAction(object sender, ConsoleNodesPerformActionArgs e)
    {
      // The notice stays up during the update call and the reload that follows, and the finally
      // block below hides it.
      BusyForm.ShowForm("Bitte warten... Alle notwendigen Updates für die Datenbank " + _dbName + " werden durchgeführt! \n Dieser Vorgang kann einige Minuten dauern!");

      try
      {
        // If this call fails, the list below is still reloaded, so it shows whatever updates the
        // service reports as still needed.
        Client.UpdatePerformingManagementService.PerformNeededUpdates(_dbName, Client.ClientSessionId);
      }
      catch(Exception enErr)
      {
        // The database name and the exception text fill the placeholders, so braces in the
        // exception text are written as they are.
        DebugLog.WriteLine("AdminClient: Fehler beim Durchführen aller notwendigen Struktur-Updates für DB {0}:\r\n{1}", _dbName, new ExceptionInfo(enErr));
        MessageBox.Show("Der Vorgang konnte nicht erfolgreich abgeschlossen werden.", "Fehler", MessageBoxButtons.OK);
      }

      try
      {
        // The node marks its sub nodes dirty before rebuilding them, just as Refresh does.
        SetDirty(ConsoleNodeDirtyTypes.SubNodes);
        ReloadContent();
      }
      finally
      {
        // The wait notice is hidden in finally, so an exception from ReloadContent does not leave
        // it showing.
        BusyForm.HideForm();
      }
    }

    #endregion private methods

    #region overrides

    protected override void Refresh()
    {
      // The node is marked filled, then its list is rebuilt in place in the same way as after
      // running updates.
      Filled = true;
      SetDirty(ConsoleNodeDirtyTypes.SubNodes);
      ReloadContent();
    }

    protected override MessageFlowDirection OnMessageReceived(string    yStringParameter,
                                                              object    yParameter,		
                                                              ConsoleNodeBase  sender,
                                                              MessageFlowDirection yOriginalIntendedDirection)
    {

      // Other messages leave the list untouched, and in either case the original direction is
      // returned unchanged.
      if (yStringParameter == NodeMessageNames.StructureUpdateChanged)
      {
        ReloadContent();
      }

      return yOriginalIntendedDirection;
    }

    private void ReloadContent()
    {
      BeginUpdate();

      // The list is cleared first, so it holds only the updates the service reports now, and an
      // empty array leaves the node with no children.
      ContentNodes.Clear();

      UpdateInfo[] vUpdateInfos = Client.UpdatePerformingManagementService.GetNeededUpdateInfosInDB(_dbName, Client.ClientSessionId);

      foreach (UpdateInfo vUpInfo in vUpdateInfos)
      {
        // Each child gets its own UpdateInfo but shares the client, database name and provider
        // with this node.
        SingleDBStructureUpdateNode vNewNode = new SingleDBStructureUpdateNode(Client, vUpInfo, _dbName, Cacprovider);
        ContentNodes.Add(vNewNode);
      }

      EndUpdate();
    }



    #region Action event handlers

    /// <summary>
    /// This handler runs from the menu entry or from F5.
    /// </summary>
    private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
    {
      Refresh();
    }
    #endregion

    #endregion

  }

}

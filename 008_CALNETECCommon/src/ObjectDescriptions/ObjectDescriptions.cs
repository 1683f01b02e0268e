/*
 * Looks up descriptions for a set of object IDs through a SQL temp table. GetObjectDescriptions
 * creates the table and inserts one row per requested ID. It passes the table name to every
 * registered IObjectDescriptionProvidingManager, in registration order, and then reads the rows
 * back into an ObjectDescriptionCollection keyed by ID. Failures are recorded in a sublistener
 * instead of being thrown.
 */
using System;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Common.ObjectDescriptions
{
  [Serializable]
  public class ObjectDescription : IIDTaintedObject
  {
    private Guid _id = Guid.Empty;
    private String _objektTypText = "";
    private String _name = "";
    private String _beschreibung = "";


    #region IIDTaintedObject Members

    Guid IIDTaintedObject.ID
    {
      get { return _id; }
    }

    #endregion

    public Guid ID
    {
      get { return _id; }
      set { _id = value; }
    }

    public String Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public String Beschreibung
    {
      get { return _beschreibung; }
      set { _beschreibung = value; }
    }

    public String ObjektTypText
    {
      get { return _objektTypText; }
      set { _objektTypText = value; }
    }
  }

  [Serializable]
  public class ObjectDescriptionCollection : IDTaintedCollectionBase
  {
    public ObjectDescriptionCollection() { }

    protected override bool MonitorChanges
    {
      get { return false; }
    }

    public void Add(ObjectDescription yDescription)
    {
      this.InternAdd(yDescription);
    }

    public ObjectDescription this[Guid yID]
    {
      get { return this.InternLookupByID(yID) as ObjectDescription; }
    }
  }

  public class ObjectDescriptionManager : MarshalByRefObject
  {
    private ITransactionManagerProvider _tmanPro;

    /// <summary>
    /// Filled by Register; duplicates are kept, so a manager registered twice is asked twice.
    /// </summary>
    private System.Collections.ArrayList _alManagers = new System.Collections.ArrayList();

    public ObjectDescriptionManager(ITransactionManagerProvider yTManPro)
    {
      this._tmanPro = yTManPro;
    }

    public void Register(IObjectDescriptionProvidingManager yProvidingManager)
    {
      this._alManagers.Add(yProvidingManager);
    }

    private TransactionManager TransactionManager
    {
      get
      {
        return _tmanPro.TransactionManager;
      }
    }


    /// <summary>
    /// Returns an empty collection when no IDs are given; when a step fails, the collection holds
    /// only the descriptions read so far and the failure is recorded in a sublistener of yListener.
    /// </summary>
    public ObjectDescriptionCollection GetObjectDescriptions(Guid[] yObjectIDs, TransactionProvider yTProvider, ExceptionListener yListener)
    {
      // All failures of this call, including those the managers report, are collected under this
      // sublistener.
      ExceptionListener el = yListener.NewSubListener("GetObjectDescriptions");
      ObjectDescriptionCollection objDescriptions = new ObjectDescriptionCollection();

      SqlCommand cmd = null;

      try
      {
        String tbName = "#tmpObjectDescriptions";
        // Dropping a leftover table of the same name first keeps the following CREATE TABLE from
        // failing when the session already has one.
        String sql = String.Format("IF OBJECT_ID('tempdb..{0}') IS NOT NULL\r\n" +
                                   "DROP TABLE {1}\r\n",
                                   tbName,
                                   tbName);

        //Tabelle fuer die ObjectIDs anlegen
        cmd = new SqlCommand();
        yTProvider.ApplyToSQLCommand(cmd);


        // Only ID is written here; the other columns stay NULL unless a manager fills them.
        // Because ID is the primary key, a duplicate ID in yObjectIDs fails the insert batch, and
        // the catch then returns an empty collection.
        String tbDef = "[ID] UNIQUEIDENTIFIER PRIMARY KEY, " +
                       "[ObjektTyp] VARCHAR(50), " +
                       "[Name] VARCHAR(50), " +
                       "[Description] TEXT";
       

        sql += String.Format("CREATE TABLE {0} ({1})\r\n",
                            tbName,
                            tbDef);


        // Each ID gets its own numbered parameter, so two IDs produce @SuchOID1 and @SuchOID2. An
        // empty array runs only the drop and create and yields an empty result.
        int counter = 0;
        foreach (Guid oid in yObjectIDs)
        {
          ++counter;
          String parName = String.Format("@SuchOID{0}", counter);
          sql += String.Format("INSERT INTO {0} (ID) VALUES ({1})\r\n",
                               tbName,
                               parName);

          SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, parName, oid);
        }

        cmd.CommandText = sql;
        // Drop, create and all inserts go to the server as one batch.
        cmd.E2XExecuteNonQuery();


        //An alle Manager die Aufforderung senden, die Descriptions zu komplettieren
        foreach (IObjectDescriptionProvidingManager manager in this._alManagers)
        {
          // Every manager receives the same table name, provider and listener.
          manager.CompleteDescription(tbName, yTProvider, el);
        }

        //dann alle eintragen
        TransactionProvider.DisposeIfNotNull(cmd);
        // A fresh command without the insert parameters is prepared by the provider just like the
        // first one.
        cmd = new SqlCommand();
        yTProvider.ApplyToSQLCommand(cmd);
        cmd.CommandText = String.Format("SELECT ID,ObjektTyp,Name,Description FROM {0}\r\n", tbName);


        using (yTProvider.PushPopDontReUseSection())
        {
          using (SqlDataReader reader = cmd.E2XExecuteReader())
          {
            while (reader.Read())
            {
              ObjectDescription desc = new ObjectDescription();
              desc.ID = reader.GetGuid(0);

              // A column left NULL keeps the property's default empty string.
              if (!reader.IsDBNull(1)) desc.ObjektTypText = reader.GetString(1);
              if (!reader.IsDBNull(2)) desc.Name = reader.GetString(2);
              if (!reader.IsDBNull(3)) desc.Beschreibung = reader.GetString(3);

              objDescriptions.Add(desc);
            }
          } //reader
        } //using


      }
      catch (Exception ex)
      {
        // cmd is passed along with the exception so the failing command can be reported; it is
        // still null if the failure happened before it was created.
        el.AddExceptionInfo(new ExceptionInfo(ex, cmd));
      }

      // Runs on both the success and the failure path, so the last command is always released.
      TransactionProvider.DisposeIfNotNull(cmd);

      return objDescriptions;
    }
  } //eoc
} //eons

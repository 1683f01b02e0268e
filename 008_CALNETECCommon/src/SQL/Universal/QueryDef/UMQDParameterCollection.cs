/*
 * Stores parameters in a tree: each collection has its own list, an ordered list of
 * sub-collections and a link to its parent, and the root is found by following parent links. Name
 * checks, uniqueness fixing and new-name generation all start from the root, so the whole tree
 * shares one case-insensitive name space. AllParameters flattens the tree with each collection's
 * own parameters first. Filling a SqlCommand visits sub-collections first and skips names the
 * command already has. XML mirrors the tree as nested UMQDParameterCollection nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
    #region UMQDParameterCollection
    /// <summary>
    /// eine Parametersammlung
    /// </summary>
    [Serializable()]
    public sealed class UMQDParameterCollection : CollectionBase, IXmlNodeSaveable
    {
        #region Members
        /// <summary>
        /// Set by AddSubCollection, InsertSubCollection and ReadFromXmlNode. It is cleared on
        /// removal only if it still points to the collection doing the removing.
        /// </summary>
        private UMQDParameterCollection _parentCollection = null;
        private List<UMQDParameterCollection> _subCollections = new List<UMQDParameterCollection>();
        #endregion
        #region Constructor(s)
        public UMQDParameterCollection()
        {
        }
        #endregion
        #region Properties
        public UMQDParameterCollection RootCollection
        {
            get
            {
                // Follows parent links upward; a collection with no parent is its own root.
                return _parentCollection != null ? _parentCollection.RootCollection : this;
            }
        }
        /// <summary>
        /// Searches only this collection's own list, not its sub-collections, and returns null when
        /// no ID matches.
        /// </summary>
        public UMQDParameter this[Guid yId]
        {
            get
            {
                UMQDParameter tReturnValue = null;
                foreach (UMQDParameter tParameter in List)
                    if (tParameter.ID == yId)
                    {
                        tReturnValue = tParameter;
                        break;
                    }
                return tReturnValue;
            }
        }
        #endregion
        #region ParameterNamespace
        /// <summary>
        /// Entscheidet, ob ein Parameter mit demselben Namen schon insgesamt existiert.
        /// Erst wird die eigene Liste abgesucht, dann die Liste(n) der Subkollektionen.
        /// </summary>
        /// <param name="yParameter">Der zu prÃžfende Parameter.</param>
        /// <returns>True, wenn ein Parameter mit demselben Namen schon existiert, ansonsten False</returns>
        public bool ParameterExistsWithName(UMQDParameter yParameter)
        {
            // Starts from the root so that parameters in sibling and ancestor collections are
            // checked too, not only this collection and its descendants.
            return RootCollection.InternParameterExistsWithName(yParameter);
        }
        private bool InternParameterExistsWithName(UMQDParameter yParameter)
        {
            bool tReturnValue = false;
            // Names are compared lower-invariant, and the parameter itself is skipped by
            // reference, so a parameter never clashes with itself.
            string tNameToCheck = yParameter.Name.ToLowerInvariant();
            foreach (UMQDParameter tParameter in List)
                if (tParameter.Name.ToLowerInvariant() == tNameToCheck
                    && tParameter != yParameter)
                {
                    tReturnValue = true;
                    break;
                }
            if (!tReturnValue)
                foreach (UMQDParameterCollection tSubCollection in _subCollections)
                {
                    if (tSubCollection.InternParameterExistsWithName(yParameter))
                        tReturnValue = true;
                }
            return tReturnValue;
        }
        #endregion
        #region Sammlungen von Parametern verwalten
        public void AddSubCollection(UMQDParameterCollection yCollection)
        {
            // The parent link is set even when the collection is already listed; the Contains
            // check only prevents listing it twice.
            yCollection._parentCollection = this;
            if (!_subCollections.Contains(yCollection))
                _subCollections.Add(yCollection);
            // Renaming runs over the whole tree from the root, so attaching a sub-collection can
            // rename parameters in collections other than the one attached.
            RootCollection.EnsureParameterNameUniqueness();
        }
        public void InsertSubCollection(UMQDParameterCollection yCollection)
        {
            yCollection._parentCollection = this;
            if (!_subCollections.Contains(yCollection))
                _subCollections.Insert(0, yCollection);
            RootCollection.EnsureParameterNameUniqueness();
        }
        public void RemoveSubCollection(UMQDParameterCollection yCollection)
        {
            // Removal does not rename anything, and names changed when the collection was attached
            // stay as they are.
            if (_subCollections.Contains(yCollection))
            {
                if (yCollection._parentCollection == this)
                    yCollection._parentCollection = null;
                _subCollections.Remove(yCollection);
            }
        }
        public void ClearSubCollections()
        {
            foreach (UMQDParameterCollection tSubCollection in _subCollections)
                if (tSubCollection._parentCollection == this)
                    tSubCollection._parentCollection = null;
            _subCollections.Clear();
        }
        public UMQDParameterCollection[] SubCollections
        {
            get
            {
                return _subCollections.ToArray();
            }
        }
        #endregion
        #region Struktur der Sammlung als Einzelliste
        public UMQDParameter[] AllParameters
        {
            get
            {
                // Depth-first, own parameters first. Example: root [p1] with sub A [p2], A's sub
                // A1 [p3], and sub B [p4] gives p1, p2, p3, p4. An empty tree gives a zero-length
                // array.
                UMQDParameter[] tReturner = new UMQDParameter[0];
                ArrayList tAllList = new ArrayList();
                tAllList.AddRange(List);
                foreach (UMQDParameterCollection tSubCollection in SubCollections)
                {
                    tAllList.AddRange(tSubCollection.AllParameters);
                }
                if (tAllList.Count > 0)
                {
                    tReturner = new UMQDParameter[tAllList.Count];
                    tAllList.CopyTo(tReturner);
                }
                return tReturner;
            }
        }
        #endregion
        #region AusfÃžhrungsmethoden
        public void AddConditionParametersToSqlCommand(SqlCommand yCommand)
        {
            InternAddConditionParametersToSqlCommand(yCommand);
        }
        private void InternAddConditionParametersToSqlCommand(SqlCommand yCommand)
        {
            // Sub-collections go first and names already in the command are skipped. So if the
            // same name appears in a sub-collection and in its parent, the sub-collection's value
            // is the one used.
            foreach (UMQDParameterCollection tSubCollection in _subCollections)
                tSubCollection.InternAddConditionParametersToSqlCommand(yCommand);
            foreach (UMQDParameter tParameter in List)
                if (!yCommand.Parameters.Contains(tParameter.Name))
                    SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters, tParameter.Name, tParameter.Value);
        }
        public Guid AddNewParameterAndReturnId(string ySollParameterName, object yValue)
        {
            string tPN = ySollParameterName;
            // Adds the @ prefix when missing. If the name is taken anywhere in the tree, a counter
            // from 1 is appended: with @Id and @Id1 taken, "Id" becomes "@Id2".
            if (!tPN.StartsWith("@"))
                tPN = "@" + tPN;
            UMQDParameter tNewParameter = new UMQDParameter();
            tNewParameter.Name = tPN;
            tNewParameter.Value = yValue;
            int tCounter = 0;
            UMQDParameterCollection tRootCollection = RootCollection;
            while (tRootCollection.InternParameterExistsWithName(tNewParameter))
            {
                //Name schon Vergeben
                tCounter++;
                tNewParameter.Name = tPN + tCounter.ToString(); 
            }
            // The parameter goes into this collection's own list, not the root's. The returned ID
            // can be used with the Guid indexer on this collection.
            List.Add(tNewParameter);
            return tNewParameter.ID;
        }
        #endregion
        /// <summary>
        /// Ãberarbeitet die Liste des Parameter - pro Wert darf es keine zwei gleichen Namen geben.
        /// </summary>
        public void EnsureParameterNameUniqueness()
        {
            // Walks only this collection and its descendants; AddSubCollection and
            // InsertSubCollection call it on the root so the whole tree is covered.
            HashtableEx<string, UMQDParameter> tGlobalParameters = new HashtableEx<string, UMQDParameter>();
            InternEnsureParameterNameUniqueness(tGlobalParameters);
        }
        private void InternEnsureParameterNameUniqueness(HashtableEx<string, UMQDParameter> yHtexGlobalParameters)
        {
            // Visits own parameters first, then sub-collections depth-first, so the first
            // parameter met under a name keeps it.
            foreach (UMQDParameter tParameterToCheck in this)
            {
                string tNameOfParameterToCheck = tParameterToCheck.Name.ToLowerInvariant();
                UMQDParameter tExistParameterWithSameName = yHtexGlobalParameters[tNameOfParameterToCheck];
                if (tExistParameterWithSameName == null)
                {
                    //Parameter existiert noch nicht
                    yHtexGlobalParameters[tNameOfParameterToCheck] = tParameterToCheck;
                }
                else if (tExistParameterWithSameName.ID != tParameterToCheck.ID)
                {
                    //bestehender Parameter ist nicht derselbe wie in der Abfrage
                    int tCounter = 0;
                    // The counter starts at 0. Example: a second @Id becomes @Id0, and a third @Id
                    // becomes @Id1 if @Id0 is taken. The check is case-insensitive because keys
                    // are lower-cased.
                    string tNewName = string.Format("{0}{1}", tParameterToCheck.Name, tCounter);
                    while (yHtexGlobalParameters.ContainsKey(tNewName.ToLowerInvariant()))
                    {
                        tCounter++;
                        tNewName = string.Format("{0}{1}", tParameterToCheck.Name, tCounter);
                    }
                    tParameterToCheck.Name = tNewName;
                    tNameOfParameterToCheck = tParameterToCheck.Name.ToLowerInvariant();
                    yHtexGlobalParameters[tNameOfParameterToCheck] = tParameterToCheck;
                }
            }
            foreach (UMQDParameterCollection tSubCollection in _subCollections)
            {
                tSubCollection.InternEnsureParameterNameUniqueness(yHtexGlobalParameters);
            }
        }
        #region Xml (De)Serialisation
        public void ReadTopLevelParametersFromXmlNode(XmlNode yNode)
        {
            // Replaces only this collection's own parameters; sub-collections are left as they
            // are.
            List.Clear();
            foreach (XmlNode tSubNode in yNode.ChildNodes)
                if (tSubNode.Name == "UMQDParameter")
                {
                    UMQDParameter tParameter = new UMQDParameter();
                    tParameter.ReadFromXmlNode(tSubNode);
                    List.Add(tParameter);
                }
        }
        public void ReadFromXmlNode(XmlNode yNode)
        {
            ReadTopLevelParametersFromXmlNode(yNode);
            // Sub-collections are rebuilt from nested nodes, and each gets its parent link before
            // its own recursive read. Names are not made unique during reading.
            _subCollections.Clear();
            foreach (XmlNode tSubNode in yNode.ChildNodes)
                if (tSubNode.Name == "UMQDParameterCollection")
                {
                    UMQDParameterCollection tSubCollection = new UMQDParameterCollection();
                    tSubCollection._parentCollection = this;
                    tSubCollection.ReadFromXmlNode(tSubNode);
                    _subCollections.Add(tSubCollection);
                }
        }
        public void WriteTopLevelParametersToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // Each parameter writes itself through IXmlNodeSaveable into its own UMQDParameter
            // node.
            foreach (IXmlNodeSaveable tParameter in List)
            {
                XmlNode tNode = XmlHelper.CreateSubNode("UMQDParameter", yNode, yDocument);
                tParameter.WriteToXmlNode(tNode, yDocument);
            }
        }
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // Own parameters are written before nested collections, the same order ReadFromXmlNode
            // reads them in.
            WriteTopLevelParametersToXmlNode(yNode, yDocument);
            foreach (UMQDParameterCollection tSubCollection in _subCollections)
            {
                XmlNode tNode = XmlHelper.CreateSubNode("UMQDParameterCollection", yNode, yDocument);
                tSubCollection.WriteToXmlNode(tNode, yDocument);
            }
        }
        #endregion
    }
    #endregion
}

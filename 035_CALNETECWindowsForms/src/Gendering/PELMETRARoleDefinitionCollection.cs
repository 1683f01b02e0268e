/*
 * Holds the role definitions of one scope in an ID-keyed list and tracks whether it has changed;
 * Add and both Remove overloads set the dirty flag, and IsDirty can also be set or cleared from
 * outside. It is stored as one XML child element per definition.
 */
using System;
using System.Linq;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Gendering
{

  [Serializable()]
  public class PELMETRARoleDefinitionCollection : IXmlNodeSaveable
  {
    private bool _isDirty;
    private IDTaintedList<PELMETRARoleDefinition> _liste = new IDTaintedList<PELMETRARoleDefinition>();
    public PELMETRARoleDefinitionCollection()
    {
    }


    public IDTaintedList<PELMETRARoleDefinition> InternalList
    {
      get { return _liste; }
    }

    /// <summary>
    /// Returns a copy, so enumerating it is unaffected by later changes to the collection.
    /// </summary>
    public System.Collections.Generic.IEnumerable<PELMETRARoleDefinition> GetList()
    {
      return _liste.ToList<PELMETRARoleDefinition>();
    }

    public PELMETRARoleDefinition this[Guid yRoleID]
    {
      get { return this.LookupByID(yRoleID); }
    }


    public void Add(PELMETRARoleDefinition yRoleDefinition)
    {
      _liste.Add(yRoleDefinition);
      _isDirty = true;
    }

    public void Remove(PELMETRARoleDefinition yRoleDefinition)
    {
      _liste.Remove(yRoleDefinition);
      _isDirty = true;
    }

    public void Remove(Guid yRoleID)
    {
      _liste.RemoveByID(yRoleID);
      _isDirty = true;
    }

    public bool IsDirty
    {
      get { return _isDirty; }
      set { _isDirty = value; }
    }

    public PELMETRARoleDefinition LookupByID(Guid yRoleID)
    {
      return _liste[yRoleID];
    }

    #region IXmlNodeSaveable Members

    /// <summary>
    /// Appends one definition per child node without clearing existing entries and without setting
    /// IsDirty, so freshly loaded data is not written back unless changed; element names are
    /// ignored and only the attributes count.
    /// </summary>
    public void ReadFromXmlNode(System.Xml.XmlNode yNode)
    {
      System.Xml.XmlNode child;
      foreach (System.Xml.XmlNode n in yNode.ChildNodes)
      {
        PELMETRARoleDefinition roleDefinition = new PELMETRARoleDefinition();
        roleDefinition.ReadFromXmlNode(child = n);
        _liste.Add(roleDefinition);
      }
    }

    public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
    {
      System.Xml.XmlNode child;
      foreach (PELMETRARoleDefinition d in _liste)
      {
        // The element is named after the role's name, encoded so that it is a valid XML element
        // name.
        child = CALNETEC.Common.XmlHelper.CreateSubNode(System.Xml.XmlConvert.EncodeLocalName(d.Name), yNode, yDocument);
        d.WriteToXmlNode(child, yDocument);
      }
    }

    #endregion
  }
}

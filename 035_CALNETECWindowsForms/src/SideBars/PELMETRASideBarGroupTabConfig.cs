/*
 * Holds three boolean tab options and round-trips them through XML attributes via XmlHelper.
 * ActivateTabsWithMouseOver lets hovering select a tab, and the other two are copied into the
 * multi drop-down pages by the tabbed control.
 */
using System;
using System.Xml;

using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.Images;

using CALNETEC.Common;
namespace CALNETEC.Windows.Forms.SideBars 
{
	//Configdaten

  [Serializable]
  public class PELMETRASideBarGroupTabConfig : IXmlNodeSaveable
  {
    /// <summary>
    /// All options start false; ReadFromXmlNode reuses these initial values as fallbacks.
    /// </summary>
    private bool _activateTabsWithMouseOver = false;
    private bool _selectWithSingleClick = false;
    private bool _hoverSelection = false;

    public PELMETRASideBarGroupTabConfig()
    {
    }    

    public bool HoverSelection
    {
      get {	return _hoverSelection; }
      set {	_hoverSelection = value; }
    }
    public bool ActivateTabsWithMouseOver
    {
      get { return _activateTabsWithMouseOver; }
      set { _activateTabsWithMouseOver = value; }
    }
    public bool SelectWithSingleClick
    {
      get { return _selectWithSingleClick; }
      set { _selectWithSingleClick = value; }
    }

    #region IXmlNodeSaveable Members
    public void ReadFromXmlNode(System.Xml.XmlNode yNode)
    {
      // Fallbacks come from a freshly constructed instance, so a missing attribute resets the
      // option to false rather than keeping its current value.
      PELMETRASideBarGroupTabConfig yDefaults = new PELMETRASideBarGroupTabConfig();
      this._activateTabsWithMouseOver = XmlHelper.GetAttributeValue("ActivateTabsWithMouseOver", yDefaults._activateTabsWithMouseOver, yNode); 
      this._selectWithSingleClick     = XmlHelper.GetAttributeValue("SelectWithSingleClick",     yDefaults._selectWithSingleClick,     yNode);
      this._hoverSelection            = XmlHelper.GetAttributeValue("HoverSelection"            ,yDefaults._hoverSelection,yNode); 
    }

    public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
    {
      // Writes every option on each save, so a read after a write restores the same three values.
      XmlHelper.SetAttributeValue("ActivateTabsWithMouseOver", this._activateTabsWithMouseOver, yNode, yDocument);
      XmlHelper.SetAttributeValue("SelectWithSingleClick"    , this._selectWithSingleClick,     yNode, yDocument);
      XmlHelper.SetAttributeValue("HoverSelection"           , this._hoverSelection,            yNode, yDocument);
    }
    #endregion
  }

}

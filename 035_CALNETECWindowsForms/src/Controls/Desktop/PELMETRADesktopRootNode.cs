/*
 * Marks the top of a desktop folder tree as a folder node with its own type name, so it inherits
 * the subtree search, node moving and XML handling unchanged.
 */
using System;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    #region PELMETRADesktopRootNode

    [Serializable]
    public class PELMETRADesktopRootNode : PELMETRADesktopFolderNode
    {
        public PELMETRADesktopRootNode(string yName)
            : base(yName)
        { }

        /// <summary>
        /// The parameterless form uses the caption "Arbeitsplatz" and swaps in its own image. The
        /// named form keeps the folder image set by the base.
        /// </summary>
        public PELMETRADesktopRootNode()
            : base("Arbeitsplatz")
        {
            this.ImageKeyName = "VIEW.Float";
        }
  
        #region Overrides
        public override string GetTypeNameHRI()
        {
            return "Arbeitsplatz";
        }

        /// <summary>
        /// Both XML overrides only delegate, so the root stores exactly the same attributes as any
        /// folder.
        /// </summary>
        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);
        }
        #endregion
    }
    #endregion
}

using System;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms.DragDrop
{
    [Serializable]
    public class PELMETRADragDropDataObjectDescriptor
    {
        public const string DATAFORMATNAME = "PELMETRADragDropDataObjectDescriptor";

        List<string> _typeNames = new List<string>();

        //---
        public PELMETRADragDropDataObjectDescriptor() { }
        /// <summary>
        /// der Deskriptor beinhaltet gleichnamige und gleichsortierte Zusatzdaten
        /// </summary>
        /// <param name="yDDO"></param>
        public PELMETRADragDropDataObjectDescriptor(PELMETRADragDropDataObject yDDO)
        {
            // Names are copied in the order the data object returns them, so the descriptor lists
            // the groups without carrying their items.
            foreach (string yName in yDDO.GetContainedTypeNames())
                AddTypeName(yName);
        }

        /// <summary>
        /// sichert die Benennung eines Zusatz-holders innerhalb des DDO, sortiert nach Einreihung
        /// </summary>
        /// <param name="yTypeName"></param>
        public void AddTypeName(string yTypeName)
        {
            // Duplicate names are ignored, so each name appears once, at the position where it was
            // first added.
            if (!_typeNames.Contains(yTypeName))
                _typeNames.Add(yTypeName);
        }

        /// <summary>
        /// prüft eine Benennung der Zusatz-Holder
        /// </summary>
        /// <param name="yTypeName"></param>
        /// <returns></returns>
        public bool Contains(string yTypeName)
        {
            return _typeNames.Contains(yTypeName);
        }

        /// <summary>
        /// Benennungen der Typen, gleichnamig und gleichsortiert zu DDO
        /// </summary>
        public List<string> TypeNames { get { return _typeNames; } }

    }
}

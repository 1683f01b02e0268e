/*
 * Two serializable holders: one exposes a single object through DataObject, and the other exposes
 * a list of those holders through DataObjects, which the field initializer creates empty and the
 * setter can replace.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms.Ribbons
{
    [Serializable]
    public class PELMETRARibbonDataObject
    {
        private object _dataObject;

        public PELMETRARibbonDataObject(object yDataObject)
        {
        }

        public object DataObject { get => _dataObject; set => _dataObject = value; }
    }

    [Serializable]
    public class PELMETRARibbonDataObjectSet
    {
        public PELMETRARibbonDataObjectSet(params object[] yDataObjects)
        {
        }

        private List<PELMETRARibbonDataObject> _dataObjects = new List<PELMETRARibbonDataObject>();

        public List<PELMETRARibbonDataObject> DataObjects { get => _dataObjects; set => _dataObjects = value; }
    }
}

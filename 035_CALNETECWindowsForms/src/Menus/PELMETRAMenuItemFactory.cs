/*
 * Holds menu item definitions both as an ordered list and as a lookup by Name, and Clear and Add
 * keep the two in step. The shorter Add overloads build a definition and route it through the
 * single-definition Add.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CALNETEC.Windows.Forms.Menus;
using System.ComponentModel.Design;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Menus
{  
    [Serializable]
    public class PELMETRAMenuItemFactory
    {
        private List<PELMETRAMenuItemDefinition> _items = new List<PELMETRAMenuItemDefinition>();
        private HashtableEx<string, PELMETRAMenuItemDefinition> _htxSourceItemByKey = new HashtableEx<string, PELMETRAMenuItemDefinition>();

        public List<PELMETRAMenuItemDefinition> Items => _items;

        /// <summary>
        /// Looks up the definition stored under yName; when several share a name, the last one
        /// added wins.
        /// </summary>
        public PELMETRAMenuItemDefinition this[string yName] => _htxSourceItemByKey[yName];

        public void Clear()
        {
            _items.Clear();
            _htxSourceItemByKey.Clear();
        }

        public PELMETRAMenuItemDefinition Add(PELMETRAMenuItemDefinition yItem)
        {
            _items.Add(yItem);
            // A repeated name adds a second list entry but replaces the earlier one in the lookup.
            _htxSourceItemByKey[yItem.Name] = yItem;
            return yItem;
        }

        public PELMETRAMenuItemDefinition Add(string yName, string yText, string yImageKeyPath, string yToolTipText)
        {
            PELMETRAMenuItemDefinition item = new PELMETRAMenuItemDefinition(yName, yText, yImageKeyPath, yToolTipText);
            return Add(item);
        }

        public PELMETRAMenuItemDefinition Add(string yName, string yText, string yImageKeyPath)
        {
            // Passes an empty tooltip text.
            return Add(yName, yText, yImageKeyPath, "");
        }
    }
}

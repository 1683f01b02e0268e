/*
 * Event arguments in which a drop target states, per type name, which drag-drop effects it
 * accepts. Both setters go through the base class's EnsureTypeName, so each name gets at most one
 * entry. AcceptedEffects then folds the entries' Effective values into one flag set.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DragDrop
{
    [Serializable]
    public class PELMETRADragDropAcceptDataEventArgs : PELMETRADragDropAllowedDropEventArgs
    {
        public PELMETRADragDropAcceptDataEventArgs(IDataObject yNativeDataObject, bool yIsClipboard)
            : base(yNativeDataObject, yIsClipboard)
        {
        }

        /// <summary>
        /// Overwrites only Allowed. A name seen for the first time gets Default None from
        /// EnsureTypeName, while an existing entry keeps its Default.
        /// </summary>
        public void SetAllowedEffectsByAcceptedTypeNames(DragDropEffects yEffect, params string[] yTypeNames)
        {
            foreach (string myTypeName in yTypeNames)
            {
                PELMETRADragDropTypeNamedEffects myTypeNamedEffects = EnsureTypeName(myTypeName);
                myTypeNamedEffects.Allowed = yEffect;
            }
        }

        public void SetAllowedEffectsByAcceptedTypeNames(DragDropEffects yEffect, DragDropEffects yDefault, params string[] yTypeNames)
        {
            foreach (string myTypeName in yTypeNames)
            {
                PELMETRADragDropTypeNamedEffects myTypeNamedEffects = EnsureTypeName(myTypeName);
                myTypeNamedEffects.Allowed = yEffect;
                myTypeNamedEffects.Default = yDefault;
            }
        }

        /// <summary>
        /// Reads Effective, not Allowed, so an entry whose Effective was never set inside the
        /// assembly adds nothing. Example: entries with Effective Copy and Move give Copy|Move; an
        /// empty list gives None.
        /// </summary>
        public DragDropEffects AcceptedEffects
        {
            get
            {
                DragDropEffects myResult = DragDropEffects.None;
                foreach (PELMETRADragDropTypeNamedEffects myTypeNamedEffect in _namedEffects)
                {
                    myResult |= myTypeNamedEffect.Effective;
                }
                return myResult;
            }
        }
    }
}

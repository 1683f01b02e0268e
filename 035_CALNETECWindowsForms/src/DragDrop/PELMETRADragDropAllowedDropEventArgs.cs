/*
 * Event arguments that hold a list of type-named effect entries and offer ways to query it.
 * AllowedEffects combines every entry's Allowed flags with bitwise OR. The lookup methods and the
 * indexer scan the list in order and use the first entry whose name is equal by ordinal,
 * case-sensitive string comparison. EnsureTypeName is the only member of this class that adds
 * entries, and it appends only when no entry with that name exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DragDrop
{
    [Serializable]
    public class PELMETRADragDropAllowedDropEventArgs : PELMETRADragDropDataObjectEventArgs
    {
        /// <summary>
        /// Protected so subclasses can fill it; insertion order decides which entry
        /// FirstAcceptedNamedEffects returns.
        /// </summary>
        protected List<PELMETRADragDropTypeNamedEffects> _namedEffects = new List<PELMETRADragDropTypeNamedEffects>();

        public PELMETRADragDropAllowedDropEventArgs(IDataObject yNativeDataObject, bool yIsClipboard)
            : base(yNativeDataObject, yIsClipboard)
        {
        }

        /// <summary>
        /// An empty list gives None. Example: entries with Allowed Copy and Copy|Link give
        /// Copy|Link.
        /// </summary>
        public DragDropEffects AllowedEffects
        {
            get
            {
                DragDropEffects myResult = DragDropEffects.None;
                foreach (PELMETRADragDropTypeNamedEffects myTypeNamedEffect in _namedEffects)
                {
                    myResult |= myTypeNamedEffect.Allowed;
                }
                return myResult;
            }
        }
        /// <summary>
        /// Builds a new array on each call, so adding to the array does not change the list, but
        /// the entries in it are shared objects.
        /// </summary>
        public PELMETRADragDropTypeNamedEffects[] AcceptedNamedEffects
        {
            get
            {
                return _namedEffects.ToArray();
            }
        }
        public PELMETRADragDropTypeNamedEffects FirstAcceptedNamedEffects
        {
            get
            {
                return (_namedEffects.Count > 0) ? _namedEffects[0] : null;
            }
        }
        /// <summary>
        /// A missing name and a name whose Allowed is None both return None; ContainsTypeName tells
        /// the two apart.
        /// </summary>
        public DragDropEffects GetAllowedEffectsByAcceptedTypeName(String yTypeName)
        {
            foreach (PELMETRADragDropTypeNamedEffects myTypeNamedEffect in _namedEffects)
            {
                if (myTypeNamedEffect.TypeName == yTypeName)
                {
                    return myTypeNamedEffect.Allowed;
                }
            }
            return DragDropEffects.None;
        }
        public DragDropEffects GetEffectivEffectsByAcceptedTypeName(String yTypeName)
        {
            foreach (PELMETRADragDropTypeNamedEffects myTypeNamedEffect in _namedEffects)
            {
                if (myTypeNamedEffect.TypeName == yTypeName)
                {
                    return myTypeNamedEffect.Effective;
                }
            }
            return DragDropEffects.None;
        }
        public Boolean ContainsTypeName(string yTypeName)
        {
            foreach (PELMETRADragDropTypeNamedEffects myTypeNamedEffect in _namedEffects)
            {
                if (myTypeNamedEffect.TypeName == yTypeName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the existing entry or appends a new one with Allowed and Default None, so
        /// repeated calls for one name never create duplicates.
        /// </summary>
        protected PELMETRADragDropTypeNamedEffects EnsureTypeName(String yTypeName)
        {
            foreach (PELMETRADragDropTypeNamedEffects myTypeNamedEffect in _namedEffects)
            {
                if (myTypeNamedEffect.TypeName == yTypeName)
                {
                    return myTypeNamedEffect;
                }
            }
            PELMETRADragDropTypeNamedEffects myTypeNamedEffectNew = new PELMETRADragDropTypeNamedEffects(yTypeName, DragDropEffects.None, DragDropEffects.None);
            _namedEffects.Add(myTypeNamedEffectNew);
            return myTypeNamedEffectNew;
        }

        /// <summary>
        /// Unlike EnsureTypeName this only reads: an unknown name yields null and nothing is added.
        /// </summary>
        public PELMETRADragDropTypeNamedEffects this[String yTypeName]
        {
            get
            {
                foreach (PELMETRADragDropTypeNamedEffects myTypeNamedEffect in _namedEffects)
                {
                    if (myTypeNamedEffect.TypeName == yTypeName)
                    {
                        return myTypeNamedEffect;
                    }
                }
                return null;
            }
        }
    }
}

/*
 * A mutable record that ties one type name to three drag-drop effect sets: allowed, default and
 * effective. The name is fixed at construction, Allowed and Default can be set by anyone, and
 * Effective starts as None and can be set only within the assembly. The constructor's optional
 * default is Copy, whereas EnsureTypeName passes None explicitly.
 */
using System;

using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DragDrop
{
    [Serializable]
    public class PELMETRADragDropTypeNamedEffects
    {
        string _typeName = "";
        DragDropEffects _default;
        DragDropEffects _allowed;
        DragDropEffects _effective;

        public PELMETRADragDropTypeNamedEffects(string yTypeName, DragDropEffects yAllowed, DragDropEffects yDefault = DragDropEffects.Copy)
        {
            _typeName = yTypeName;
            _allowed = yAllowed;
            _default = yDefault;
        }

        public string TypeName
        {
            get
            {
                return _typeName;
            }
        }
        public DragDropEffects Allowed
        {
            get
            {
                return _allowed;
            }
            set
            {
                _allowed = value;
            }
        }
        public DragDropEffects Default
        {
            get
            {
                return _default;
            }
            set
            {
                _default = value;
            }
        }
        public DragDropEffects Effective
        {
            get
            {
                return _effective;
            }
            // Internal, so code outside this assembly can read the effective effects but cannot
            // choose them.
            internal set
            {
                _effective = value;
            }
        }
    }
}

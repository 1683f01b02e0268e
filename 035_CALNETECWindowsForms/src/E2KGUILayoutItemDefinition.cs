/*
 * Wraps one named entry of a layout set, either a nested section or a single value, and forwards
 * every read and write to that set by the entry's name. Instances come only from the two static
 * factories, because the constructor is private. NewLayoutSet also pushes comment attributes from
 * the set's properties down into its nested sets. The value accessors index the set with Name and
 * do not check for a missing set, while the color setters do nothing when no set is attached.
 */
using CALNETEC.Common;
using System.Drawing;
using System.Reflection;

namespace CALNETEC.Windows.Forms
{
    [System.Serializable]
    public class E2KGUILayoutItemDefinition
    {
        private E2KGUILayoutSetBase _layoutSet = null;

        /// <summary>
        /// Builds a section entry; reading yLayoutSet.Comment means a null set throws here rather
        /// than later.
        /// </summary>
        public static E2KGUILayoutItemDefinition NewLayoutSet(E2KGUILayoutSetBase yLayoutSet, string yName)
        {
            E2KGUILayoutItemDefinition vResult = new E2KGUILayoutItemDefinition();

            vResult._layoutSet = yLayoutSet;
            vResult._name = yName;
            vResult._isValue = false;
            vResult._comment = yLayoutSet.Comment;

            // For each public property carrying a comment attribute, the attribute text is copied
            // into the nested set of the same name, but only when the set reports that name as a
            // nested layout set; other properties are left alone.
            foreach (PropertyInfo prop in yLayoutSet.GetType().GetProperties())
            {
                E2KGUILayoutSetCommentAttribute vAttr = prop.GetCustomAttribute<E2KGUILayoutSetCommentAttribute>();

                if (vAttr != null)
                {
                    if (yLayoutSet.IsLayoutSet(prop.Name))
                    {
                        yLayoutSet.AsLayoutSet(prop.Name).Comment = vAttr.Comment;
                    }
                }
            }

            return vResult;
        }

        /// <summary>
        /// Builds a value entry, which keeps an empty comment because none is copied from the set.
        /// </summary>
        public static E2KGUILayoutItemDefinition NewValue(E2KGUILayoutSetBase yLayoutSet, string yName)
        {
            return new E2KGUILayoutItemDefinition()
            {
                _layoutSet = yLayoutSet,
                _name = yName,
                _isValue = true
            };
        }

        #region Fields

        private string _name = "";
        private string _displayName = "";
        /// <summary>
        /// True marks a single value, false a section; IsSection is simply its negation.
        /// </summary>
        private bool _isValue = true;
        private string _comment = "";

        #endregion

        /// <summary>
        /// Private so that every entry is created through NewLayoutSet or NewValue with its set and
        /// name filled in.
        /// </summary>
        private E2KGUILayoutItemDefinition()
        {
        }

        public void SetColor(string yName, Color yColor)
        {
            if (_layoutSet != null)
            {
                _layoutSet.SetColor(yName, yColor);
            }
        }

        public void SetPELMETRAColor(string yName, PELMETRAColorPair yColor)
        {
            if (_layoutSet != null)
            {
                _layoutSet.SetPELMETRAColor(yName, yColor);
            }
        }

        public string DisplayName
        {
            get
            {
                // Falls back to the internal name whenever no separate display name is stored.
                if (_displayName == "") { return _name; }
                return _displayName;
            }
        }

        public bool IsSection
        {
            get { return !_isValue; }
        }

        public bool IsValue
        {
            get { return _isValue; }
        }

        public object Value
        {
            get { return _layoutSet[this.Name]; }
        }

        public void SetValue(object value)
        {
            _layoutSet[this.Name] = value;
        }

        public Color ValueAsColor
        {
            get { return _layoutSet.GetColor(this.Name); }
        }

        public PELMETRAColorPair ValueAsPELMETRAColor
        {
            get { return _layoutSet.GetPELMETRAColor(this.Name); }
        }

        /// <summary>
        /// The direct cast needs the stored object to be exactly T when T is a value type,
        /// otherwise it throws; a null value cast to a value type also throws.
        /// </summary>
        public T ValueAs<T>()
        {
            return (T)_layoutSet[this.Name];
        }

        public void ValueSetColor(Color yColor)
        {
            if (_layoutSet != null)
            {
                _layoutSet.SetColor(this.Name, yColor);
            }
        }

        public void ValueSetPELMETRAColor(PELMETRAColorPair yColor)
        {
            if (_layoutSet != null)
            {
                _layoutSet.SetPELMETRAColor(this.Name, yColor);
            }
        }

        public E2KGUILayoutSetBase LayoutSet
        {
            get { return _layoutSet; }
        }

        /// <summary>
        /// Throws InvalidCastException when the attached set is not a T.
        /// </summary>
        public T LayoutSetAs<T>()
            where T : E2KGUILayoutSetBase
        {
            return (T)_layoutSet;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Comment
        {
            get { return _comment; }
        }
    }
}

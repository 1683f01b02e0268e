/*
 * Gives a tag typed access to jQuery Mobile data-* attributes, all stored as text in the parent
 * tag's attribute collection. Each property calls an overloaded GetAttributeValue that parses the
 * text into an enum, an XMLBoolean or a bool, and a SetAttributeValue that turns the value back
 * into text. Most setters remove the attribute when given the type's neutral value, so markup
 * carries only values that differ from it. Role, icon and icon position translate between enum
 * underscores and attribute hyphens in both directions.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.HTML.JQuery
{

    [Serializable]
    public class JQAttributes
    {
        /// <summary>
        /// Owns no attributes of its own; every read and write goes straight to this tag's
        /// collection.
        /// </summary>
        private HTMLTag _parent;



        public JQAttributes(HTMLTag yParent)
        {
            _parent = yParent;
        }

        #region "geparsete Properties"
        /// <summary>
        /// Reading without a data-role attribute gives noRole, and writing noRole removes it.
        /// </summary>
        public JQDataRole DataRole
        {
            get { return GetAttributeValue("data-role", JQDataRole.noRole); }
            set { SetAttributeValue("data-role", value); }
        }

        public JQDataTheme DataTheme
        {
            get { return GetAttributeValue("data-theme", JQDataTheme.a); }
            set { SetAttributeValue("data-theme", value); }
        }

        public JQDataTheme DataContentTheme
        {
            get { return GetAttributeValue("data-content-theme", JQDataTheme.a); }
            set { SetAttributeValue("data-content-theme", value); }
        }

        public JQDataIcon DataCollapsedIcon
        {
            get { return GetAttributeValue("data-collapsed-icon", JQDataIcon.noIcon); }
            set { SetAttributeValue("data-collapsed-icon", value); }
        }
        
        public JQDataIcon DataExpandedIcon
        {
            get { return GetAttributeValue("data-expanded-icon", JQDataIcon.noIcon); }
            set { SetAttributeValue("data-expanded-icon", value); }
        }
        
        public JQDataIcon DataIcon
        {
            get { return GetAttributeValue("data-icon", JQDataIcon.noIcon); }
            set { SetAttributeValue("data-icon", value); }
        }
        
        public JQDataIconPos DataIconPos
        {
            get { return GetAttributeValue("data-iconpos", JQDataIconPos.left); }
            set { SetAttributeValue("data-iconpos", value); }
        }
        
        /// <summary>
        /// Absent reads as false; setting false removes the attribute, true writes "true".
        /// </summary>
        public bool DataMini
        {
            get { return GetAttributeValue("data-mini", false); }
            set { SetAttributeValue("data-mini", value, false); }
        }
        
        public XMLBoolean DataInset
        {
            get { return GetAttributeValue("data-inset", XMLBoolean.NotSet); }
            set { SetAttributeValue("data-inset", value); }
        }
        
        public XMLBoolean DataCollapsed
        {
            get { return GetAttributeValue("data-collapsed", XMLBoolean.NotSet); }
            set { SetAttributeValue("data-collapsed", value); }
        }
        
        /// <summary>
        /// Absent reads as true; only false is written, as data-ajax="false", and setting true
        /// removes it again.
        /// </summary>
        public bool DataAJAX
        {
            get { return GetAttributeValue("data-ajax", true); }
            set { SetAttributeValue("data-ajax", value, true); }
        }
        
        public JQDataRel DataRel
        {
            get { return GetAttributeValue("data-rel", JQDataRel.none); }
            set { SetAttributeValue("data-rel", value); }
        }

        /// <summary>
        /// Any value other than exactly "fixed" reads as false.
        /// </summary>
        public bool DataPositionFixed
        {
            get { return _parent.Attributes["data-position"] == "fixed"; }
            set
            {
                if (value) _parent.Attributes["data-position"] = "fixed";
                else _parent.Attributes.Remove("data-position");
            }
        }
        
        /// <summary>
        /// Wenn gesetzt, wird die Reihenfolge der Popups umgekehrt
        /// Standard: false
        /// </summary>
        public bool DataDirectionReverse
        {
            get { return _parent.Attributes["data-direction"] == "reverse"; }
            set
            {
                if (value) _parent.Attributes["data-direction"] = "reverse";
                else _parent.Attributes.Remove("data-direction");
            }
        }

        /// <summary>
        /// window setzen um falsche Menü Positionierungen zu vermeiden....
        /// https://github.com/jquery/jquery-mobile/issues/3345
        /// Default: origin
        /// data-position-to="window"
        /// </summary>
        public string DataPositionTo
        {
            // The indexer's second argument supplies "origin" when the attribute is absent;
            // setting "origin" assigns null instead of writing that text.
            get { return _parent.Attributes["data-position-to", "origin"]; }
            set
            {
                if (value != "origin") _parent.Attributes["data-position-to"] = value;
                else _parent.Attributes["data-position-to"] = null;
            }
        }
        
        public JQDataTransition DataTransition
        {
            get { return GetAttributeValue("data-transition", JQDataTransition.none); }
            set { SetAttributeValue("data-transition", value); }
        }
        public XMLBoolean DataInLine
        {
            get { return GetAttributeValue("data-inline", XMLBoolean.NotSet); }
            set { SetAttributeValue("data-inline", value); }
        }



        
        #endregion

        #region "AttributeValues <-> Value"
        /// <summary>
        /// Unlike the other enum getters, this one catches parse failures, and its setter always
        /// writes the name, so a theme attribute is present once set.
        /// </summary>
        public JQDataTheme GetAttributeValue(string yAttributeName, JQDataTheme yDefault)
        {
            string attrValue = _parent.Attributes[yAttributeName];
            // A missing or unknown name returns yDefault.
            object result;
            try { result = Enum.Parse(typeof(JQDataTheme), attrValue, true); }
            catch (ArgumentException) { return yDefault; }

            if (result is JQDataTheme) return (JQDataTheme)result;
            return yDefault;
        }
        
        /// <summary>
        /// The attribute's hyphens are turned into underscores before parsing, matching the
        /// replacement the role setter makes in the other direction.
        /// </summary>
        public JQDataRole GetAttributeValue(string yAttributeName, JQDataRole yDefault)
        {
            string attrValue = _parent.Attributes[yAttributeName];
            if (attrValue == null) return yDefault;
            attrValue = attrValue.Replace("-", "_");
            // Parsing ignores case; a name with no matching member lets Enum.Parse's
            // ArgumentException reach the caller.
            object result    = Enum.Parse(typeof(JQDataRole), attrValue, true);

            if (result is JQDataRole) return (JQDataRole)result;
            // A missing attribute gives yDefault; a result that is not a role gives JQDataRole.none.
            return JQDataRole.none;
        }

        public JQDataIcon GetAttributeValue(string yAttributeName, JQDataIcon yDefault)
        {
            string attrValue = _parent.Attributes[yAttributeName];
            if (attrValue == null) return yDefault;
            attrValue = attrValue.Replace("-", "_");
            object result = Enum.Parse(typeof(JQDataIcon), attrValue, true);

            if (result is JQDataIcon) return (JQDataIcon)result;
            return JQDataIcon.noIcon;
        }

        public JQDataIconPos GetAttributeValue(string yAttributeName, JQDataIconPos yDefault)
        {
            string attrValue = _parent.Attributes[yAttributeName];
            if (attrValue == null) return yDefault;
            attrValue = attrValue.Replace("-", "_");

            object result = Enum.Parse(typeof(JQDataIconPos), attrValue, true);

            if (result is JQDataIconPos) return (JQDataIconPos)result;
            return JQDataIconPos.left;
        }

        /// <summary>
        /// No hyphen translation here, so the attribute text must match an enum name apart from
        /// case.
        /// </summary>
        public JQDataRel GetAttributeValue(string yAttributeName, JQDataRel yDefault)
        {
            string attrValue = _parent.Attributes[yAttributeName];
            
            if (attrValue == null) return yDefault;
            object result = Enum.Parse(typeof(JQDataRel), attrValue, true);

            if (result is JQDataRel) return (JQDataRel)result;
            return JQDataRel.none;
        }

        public JQDataTransition GetAttributeValue(string yAttributeName, JQDataTransition yDefault)
        {
            string attrValue = _parent.Attributes[yAttributeName];

            if (attrValue == null) return yDefault;
            object result    = Enum.Parse(typeof(JQDataTransition), attrValue, true);

            if (result is JQDataTransition) return (JQDataTransition)result;
            return JQDataTransition.none;
        }


        /// <summary>
        /// Only the exact lowercase texts "true" and "false" are recognised; an empty attribute, a
        /// missing one, or any other text, such as "True", gives NotSet.
        /// </summary>
        public XMLBoolean GetAttributeValue(string yAttributeName, XMLBoolean yDefault)
        {
            string attrValue = _parent.Attributes[yAttributeName, ""];

            if (!StringHelpers.IsNullOrEmptyTrimmed(attrValue))
                switch (attrValue)
                {
                    case "true":  return XMLBoolean.True;
                    case "false": return XMLBoolean.False;
                }

            return XMLBoolean.NotSet;
        }

        /// <summary>
        /// Example: DataAJAX with no attribute gets NotSet and returns its default true, while
        /// data-ajax="false" returns false.
        /// </summary>
        public bool GetAttributeValue(string yAttributeName, bool yDefault)
        {
            XMLBoolean boolXML = GetAttributeValue(yAttributeName, XMLBoolean.NotSet);
            if (boolXML == XMLBoolean.NotSet) return yDefault;
            return boolXML == XMLBoolean.True;
        }


        /// <summary>
        /// Writes the enum name as it is, with no removal for any value.
        /// </summary>
        public void SetAttributeValue(string yAttributeName, JQDataTheme yValue)
        {
            string attrValue = yValue.ToString();
            _parent.Attributes[yAttributeName] = attrValue;
        }

        /// <summary>
        /// Example: an enum name containing an underscore is written with a hyphen in its place, so
        /// the getter's reverse replacement finds the member again.
        /// </summary>
        public void SetAttributeValue(string yAttributeName, JQDataRole yValue)
        {
            string attrValue = null;
            if (yValue != JQDataRole.noRole) attrValue = yValue.ToString();
            

            if (attrValue != null)
            {
                attrValue = attrValue.Replace("_", "-");
                _parent.Attributes[yAttributeName] = attrValue;
            }
            else
                _parent.Attributes.Remove(yAttributeName);
        }
        
        public void SetAttributeValue(string yAttributeName, JQDataIcon yValue)
        {
            string attrValue = null;
            if (yValue != JQDataIcon.noIcon) attrValue = yValue.ToString();

            if (attrValue != null)
            {
                attrValue = attrValue.Replace("_", "-");
                _parent.Attributes[yAttributeName] = attrValue;
            }
            else
                _parent.Attributes.Remove(yAttributeName);
        }

        /// <summary>
        /// left is the neutral position, so it is removed rather than written.
        /// </summary>
        public void SetAttributeValue(string yAttributeName, JQDataIconPos yValue)
        {
            string attrValue = null;
            if (yValue != JQDataIconPos.left) attrValue = yValue.ToString();

            if (attrValue != null)
            {
                attrValue = attrValue.Replace("_", "-");
                _parent.Attributes[yAttributeName] = attrValue;
            }
            else
                _parent.Attributes.Remove(yAttributeName);
        }

        public void SetAttributeValue(string yAttributeName, JQDataRel yValue)
        {
            string attrValue = null;
            if (yValue != JQDataRel.none) attrValue = yValue.ToString();

            if (attrValue != null)
                _parent.Attributes[yAttributeName] = attrValue;
            else
                _parent.Attributes.Remove(yAttributeName);
        }

        public void SetAttributeValue(string yAttributeName, JQDataTransition yValue)
        {
            string attrValue = null;
            if (yValue != JQDataTransition.none) attrValue = yValue.ToString();

            if (attrValue != null)
                _parent.Attributes[yAttributeName] = attrValue;
            else
                _parent.Attributes.Remove(yAttributeName);
        }


        /// <summary>
        /// NotSet removes the attribute; True and False write lowercase text that the XMLBoolean
        /// getter reads back.
        /// </summary>
        public void SetAttributeValue(string yAttributeName, XMLBoolean yValue)
        {
            if (yValue != XMLBoolean.NotSet)
                _parent.Attributes[yAttributeName] = yValue == XMLBoolean.True ? "true" : "false"; 
            else
                _parent.Attributes.Remove(yAttributeName);
        }

        /// <summary>
        /// A value equal to the default removes the attribute, so only a departure from the default
        /// appears in the markup.
        /// </summary>
        public void SetAttributeValue(string yAttributeName, bool yValue, bool yDefaultValue)
        {
            if (yValue != yDefaultValue)
                SetAttributeValue(yAttributeName, yValue ? XMLBoolean.True : XMLBoolean.False);
            else
                SetAttributeValue(yAttributeName, XMLBoolean.NotSet);
        }
        #endregion 
    }
}

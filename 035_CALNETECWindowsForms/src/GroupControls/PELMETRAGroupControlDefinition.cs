/*
 * Serializable record of how a group control is presented: class name, caption, image key, tooltip
 * header and text, preferred size, and whether content is loaded just in time. The full
 * constructor fills every field and derives a missing tooltip header from the caption. ImportFrom
 * copies all values from any IE2KControlGroupDefinition, and Clear puts every field back to the
 * same empty values the field initializers give. The property setters store values without checks
 * or derivation.
 */
using System;
using System.Drawing;
namespace CALNETEC.Windows.Forms.GroupControls
{
    [Serializable]
    public class PELMETRAGroupControlDefinition : IE2KControlGroupDefinition
    {
        #region Felder

        private string _className = "";
        /// <summary>
        /// Both names fall back to the class name; they are virtual, so derived definitions can
        /// return other names.
        /// </summary>
        public virtual string SideBarGroupName()
        {
            return _className;
        }

        public virtual string ToolWindowName()
        {
            return _className;
        }

        private string _caption = "";

        private string _imageKeyName = "";

        private string _toolTipHeader = "";

        private string _toolTipText = "";

        /// <summary>
        /// Size.Empty, meaning 0 by 0, is the unset value here and in Clear.
        /// </summary>
        private Size _preferredSize = Size.Empty;

        private bool _useJITContent = false;
        #endregion  // Felder
        //--------------------------------------------------------------------


        #region Konstruktoren

        public PELMETRAGroupControlDefinition(
                    string yClassName,
                    string yCaption,
                    string yImageKeyName,
                    string yToolTipHeader,
                    string yToolTipText,
                    Size yPreferredSize,
                    bool yUseJITContent)
            : this()
        {
            _className = yClassName;
            _caption = yCaption;
            _imageKeyName = yImageKeyName;

            // Example: caption "Orders" with an empty header gives the header "Orders:"; when the
            // caption is also empty the header stays empty. A null header is not equal to "", so
            // it is stored as null.
            if (yToolTipHeader == "" && yCaption != "")
            {
                _toolTipHeader = yCaption + ":";
            }
            else
            {
                _toolTipHeader = yToolTipHeader;
            }
            _toolTipText = yToolTipText;

            _preferredSize = yPreferredSize;
            _useJITContent = yUseJITContent;
        }


        /// <summary>
        /// The parameterless constructor leaves every field at its initializer: empty strings,
        /// Size.Empty and false.
        /// </summary>
        public PELMETRAGroupControlDefinition()
        {
        }
        #endregion  // Konstruktoren
        //--------------------------------------------------------------------

        #region Implementation of IE2KControlGroupDefinition

        public void ImportFrom(IE2KControlGroupDefinition yOther)
        {
            // A null source resets this definition instead of keeping its old values.
            if (yOther == null)
            {
                Clear();
                return;
            }

            _className = yOther.ClassName;
            _caption = yOther.Caption;
            _imageKeyName = yOther.ImageKeyName;
            // The header is copied as it is; the caption-based default from the constructor is not
            // applied here.
            _toolTipHeader = yOther.ToolTipHeader;
            _toolTipText = yOther.ToolTipText;
            _preferredSize = yOther.PreferredSize;
            _useJITContent = yOther.UseJITContent;
        }

        /// <summary>
        /// Resets to exactly the values the field initializers set, so a cleared definition equals
        /// one built with the parameterless constructor.
        /// </summary>
        public void Clear()
        {
            _className = "";
            _caption = "";
            _imageKeyName = "";
            _toolTipHeader = "";
            _toolTipText = "";
            _preferredSize = System.Drawing.Size.Empty;
            _useJITContent = false;
        }

        public string ClassName
        {
            get
            {
                return _className;
            }

            set
            {
                _className = value;
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }

            set
            {
                // Setting Caption later does not change ToolTipHeader; the derived header is only
                // computed in the constructor.
                _caption = value;
            }
        }

        public string ImageKeyName
        {
            get
            {
                return _imageKeyName;
            }

            set
            {
                _imageKeyName = value;
            }
        }

        public string ToolTipText
        {
            get
            {
                return _toolTipText;
            }

            set
            {
                _toolTipText = value;
            }
        }

        public string ToolTipHeader
        {
            get
            {
                return _toolTipHeader;
            }

            set
            {
                _toolTipHeader = value;
            }
        }

        public Size PreferredSize
        {
            get
            {
                return _preferredSize;
            }

            set
            {
                _preferredSize = value;
            }
        }

        public bool UseJITContent
        {
            get
            {
                return _useJITContent;
            }

            set
            {
                _useJITContent = value;
            }
        }
        #endregion
    }
}

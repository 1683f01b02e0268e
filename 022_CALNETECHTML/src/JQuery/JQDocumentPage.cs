/*
 * A jQuery Mobile page div, marked with data-role page and theme a for both the page and its
 * content. Header, Content and Footer are created on first read, each with its data-role, and are
 * kept in page order inside Objects: header first, content after the header or before the footer,
 * footer last. Their setters remove the old part and insert the new one at the same position, and
 * the version passed in decides whether content gets the 1.4.5 class.
 */
using System;

namespace CALNETEC.HTML.JQuery
{
    [System.Serializable]
    public class JQDocumentPage : JQDiv
    {
        private JQDiv _header;
        private JQDiv _content;
        private JQDiv _footer;

        private JQMVersion _jqmVersion;

        /// <summary>
        /// Only Content reads the stored version.
        /// </summary>
        public JQDocumentPage(JQMVersion yVersion)
        {
            _jqmVersion = yVersion;
            JQAttribute.DataRole  = JQDataRole.page;
            JQAttribute.DataTheme = JQDataTheme.a;
            JQAttribute.DataContentTheme = JQDataTheme.a;
        }

        public JQDiv Header
        {
            get 
            {
                if (_header == null)
                {
                    _header = new JQDiv();
                    _header.JQAttribute.DataRole = JQDataRole.header;
                    // A header created on demand always goes to the front, ahead of anything
                    // already in the page.
                    Objects.Insert(0, _header);
                }
                return _header;
            }
            set
            {
                if (_header != value)
                {
                    // Setting null removes the current header and adds nothing.
                    if (_header != null) Objects.Remove(_header);
                    _header = value;
                    if (_header != null) Objects.Insert(0, _header);
                }
            }
        }

        public JQDiv Content
        {
            get
            {
                if (_content == null)
                {
                    _content = new JQDiv();
                    _content.JQAttribute.DataRole = JQDataRole.content;
                    // Only 1.4.5 gets the ui-content class; every version gets role="main".
                    if (_jqmVersion == JQMVersion.V1_4_5) _content.Class = "ui-content";
                    _content.Attributes["role"] = "main";
                    // index stays int.MaxValue when the page has neither header nor footer.
                    int index = int.MaxValue;
                    
                    if (_footer != null) index = Objects.IndexOf(_footer);
                    else if (_header != null)
                    {
                        index = Objects.IndexOf(_header);
                        // Example: Objects [header, X] and no footer gives index 1, placing
                        // content directly after the header and before X; with [header, X, footer]
                        // the footer's index 2 is used instead, so content goes just before the
                        // footer.
                        if (index >= 0) index++;
                    }

                    // Objects.Insert receives the index chosen above.
                    Objects.Insert(index, _content);
                }
                return _content;
            }
            set
            {
                if (_content != value)
                {
                    // The replacement is placed by the same rule as in the getter, so a swapped
                    // content part keeps its slot between header and footer.
                    if (_content != null) Objects.Remove(_content);
                    _content = value;
                    if (_content != null)
                    {
                        int index = int.MaxValue;

                        if (_footer != null) index = Objects.IndexOf(_footer);
                        else if (_header != null)
                        {
                            index = Objects.IndexOf(_header);
                            if (index >= 0) index++;
                        }

                        Objects.Insert(index, _content);                        
                    }
                }
            }
        }
        
        public JQDiv Footer
        {
            get
            {
                if (_footer == null)
                {
                    _footer = new JQDiv();
                    _footer.JQAttribute.DataRole = JQDataRole.footer;
                    // The footer is appended after everything present at that moment, so objects
                    // added later come after it.
                    Objects.Add(_footer);
                }
                return _footer;
            }
            set
            {
                if (_footer != value)
                {
                    if (_footer != null) Objects.Remove(_footer);
                    _footer = value;
                    if (_footer != null) Objects.Add(_footer);
                }
            }
        }

    }
}

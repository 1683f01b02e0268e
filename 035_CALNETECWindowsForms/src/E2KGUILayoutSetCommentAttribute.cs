using System;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Comment of a layout set property; E2KGUILayoutItemDefinition copies it into the layout set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class E2KGUILayoutSetCommentAttribute : Attribute
    {
        private string _comment;

        public E2KGUILayoutSetCommentAttribute(string yComment)
        {
            _comment = yComment;
        }

        public string Comment
        {
            get { return _comment; }
        }
    }
}

using System.Windows.Forms;
using System.Drawing.Design;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Cursor Stack 
    /// </summary>
    public class PELMETRACursorStack : PELMETRAPropertyStackBase
    {
        /// <summary>
        /// Holds the cursor saved by the outermost push; restored when the count returns to zero.
        /// </summary>
        Cursor _cursor = Cursors.Default;
        bool _saved;

        /// <summary>
        /// Initiale Cursor Informationen von yControl im Stack speichern
        /// </summary>
        /// <param name="yControl"></param>
        public PELMETRACursorStack(Control yControl) : base(yControl) { }
        /// <summary>
        /// Eigenschaften Control yControl wiederherstellen 
        /// </summary>
        protected override void OnPop()
        {
            Control.Cursor = _cursor;
            _saved = false;
        }
        /// <summary>
        /// Eigenschaften Control yControl speichern 
        /// </summary>
        protected override void OnPush()
        {
            // Called on every push; only the outermost push saves the cursor.
            if (!_saved)
            {
                _cursor = Control.Cursor;
                _saved = true;
            }
        }
    }
}

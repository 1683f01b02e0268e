/*
 * Carries the class name a tool window is requested for, and lets an event handler hand back the
 * control it creates.
 */
using System;

namespace CALNETEC.Windows.Forms.ToolWindows
{
    [Serializable]
    public class PELMETRAToolWindowControlEventArgs : EventArgs
    {
        private PELMETRAToolWindowBaseControl _control;
        private string _className = "";

        public PELMETRAToolWindowControlEventArgs(string yClassName)
        {
            _className = yClassName;
        }

        public string ClassName
        {
            get { return _className; }
        }

        /// <summary>
        /// Null until a handler sets it.
        /// </summary>
        public PELMETRAToolWindowBaseControl Control
        {
            get { return _control; }
            set { _control = value; }
        }


    }
}

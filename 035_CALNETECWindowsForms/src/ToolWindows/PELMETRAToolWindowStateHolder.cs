/*
 * Pairs a tool window class name, fixed at construction, with a mutable state;
 * PELMETRAToolWindowDefinitionCollection keeps one per class in its States list.
 */
using System;

namespace CALNETEC.Windows.Forms.ToolWindows
{
    [Serializable]
    public class PELMETRAToolWindowStateHolder
    {
        /// <summary>
        /// Holds the enum's default value until State is set.
        /// </summary>
        private PELMETRAToolWindowState _state;
        private string _className = "";

        public PELMETRAToolWindowStateHolder(string yClassName)
        {
            _className = yClassName;
        }

        public string ClassName
        {
            get { return _className; }
        }

        public PELMETRAToolWindowState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }
    }
}

/*
 * Event data that hands handlers the selection-list label an event concerns; the label is fixed
 * when the data is constructed and can only be read afterwards.
 */
using System;
using System.Security.Permissions;

namespace CALNETEC.Windows.Forms.Selections
{
    /// <summary>
    /// 选择列表标签事件的变量对象
    /// </summary>
    [Serializable]
    public class PELMETRASelectionListLabelEventArgs : EventArgs
    {
        private PELMETRASelectionListLabel _label;

        public PELMETRASelectionListLabelEventArgs(PELMETRASelectionListLabel yLabel)
        {
            this._label = yLabel;
        }

        /// <summary>
        /// 事件相关的选择列表标签
        /// </summary>
        public PELMETRASelectionListLabel Label
        {
            get { return this._label; }
        }

    }
}

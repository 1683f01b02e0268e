/*
 * Hosts the labels of a selection list and tracks which one is selected through each child label's
 * Selected flag. Labels enter through PELMETRAAddSelectionLabel, which adds the label as a child,
 * moves it to the front of the child order, hooks its Click and sets its tooltip. A click goes
 * through retval_Click, which, when AutoSelectLabel is on, makes that label the only selected one
 * and then raises ListLabelClicked. SingleSelectLabel and its by-name variant select one label and
 * clear every other. Lookups by name or by position read Controls directly, so the child order set
 * during adding matters.
 */
using CALNETEC.Windows.Forms.Labels;
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Selections
{
    /// <summary>
    /// 选择列表的文本标签摆放集合区控件
    /// </summary>
    public class PELMETRASelectionListLabelsControl : PELMETRABorderedControlWithSplitter
    {
        #region " Event "

        [Category("PELMETRASelectionListLabelsControl")]
        public event PELMETRASelectionListLabelEventHandler PELMETRACustomizeListLabel
        {
            add
            {
                // Handlers are stored in the component's shared Events list under a private key
                // object, so nothing is allocated for this event until someone subscribes.
                base.Events.AddHandler(this._eventKeyPELMETRACustomizeListLabel, value);
            }
            remove
            {
                base.Events.RemoveHandler(this._eventKeyPELMETRACustomizeListLabel, value);
            }
        }
        /// <summary>
        /// 检查是否有注册此事件
        /// </summary>
        /// <returns></returns>
        protected bool IsHookedPELMETRACustomizeListLabel()
        {
            // Returns true only while at least one handler is registered; once the last handler is
            // removed, the entry holds null again.
            return (base.Events[this._eventKeyPELMETRACustomizeListLabel] != null);
        }

        /// <summary>
        /// 呼叫事件
        /// </summary>
        private void RaisePELMETRACustomizeListLabel(object ySender, PELMETRASelectionListLabelEventArgs yArgs)
        {

            // Fetches the combined delegate for the key and invokes it only when present; the
            // as-cast yields null when nothing is registered.
            PELMETRASelectionListLabelEventHandler handler = this.Events[this._eventKeyPELMETRACustomizeListLabel] as PELMETRASelectionListLabelEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// 当列表标签被点击时触发的事件
        /// </summary>
        [Category("PELMETRASelectionListLabelsControl")]
        public event PELMETRASelectionListLabelEventHandler ListLabelClicked
        {
            add
            {
                base.Events.AddHandler(_eventKeyListLabelClicked, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyListLabelClicked, value);
            }
        }

        //标签点击事件
        private object _eventKeyListLabelClicked = new object();
        //自定义事件
        private object _eventKeyPELMETRACustomizeListLabel = new object();

        /// <summary>
        /// 检查是否有注册此事件
        /// </summary>
        /// <returns></returns>
        protected bool IsHookedListLabelClicked()
        {
            return (base.Events[this._eventKeyListLabelClicked] != null);
        }

        /// <summary>
        /// 呼叫ListLabelClicked事件
        /// </summary>
        private void RaiseListLabelClicked(object ySender, PELMETRASelectionListLabelEventArgs yArgs)
        {

            PELMETRASelectionListLabelEventHandler handler = this.Events[this._eventKeyListLabelClicked] as PELMETRASelectionListLabelEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }
        #endregion

        /// <summary>
        /// When true, a click on a label makes it the only selected label before ListLabelClicked
        /// is raised; it is off by default, so clicks leave the selection as it is.
        /// </summary>
        private bool _autoSelectLabel = false;

        /// <summary>
        /// 自动单一选择标签
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoSelectLabel
        {
            get { return _autoSelectLabel; }
            set { _autoSelectLabel = value; }
        }

        public PELMETRASelectionListLabelsControl()
            : base()
        {
            this.Name = "PELMETRASelectionListLabelsControl";
        }

        /// <summary>
        /// Raises ListLabelClicked with this control as the sender, whereas label clicks handled in
        /// retval_Click pass the clicked label itself as the sender.
        /// </summary>
        protected virtual void OnE2KKListLabelClicked(PELMETRASelectionListLabelEventArgs e)
        {
            RaiseListLabelClicked(this, e);
        }

        protected virtual void OnPELMETRACustomizeListLabel(PELMETRASelectionListLabelEventArgs e)
        {
            RaisePELMETRACustomizeListLabel(this, e);
        }

        /// <summary>
        /// 索引存取子
        /// 返回指定名称的选择标签
        /// </summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public PELMETRASelectionListLabel this[string yName]
        {
            // Looks the label up by control name and returns null when no child has that name or
            // the matching child is not a selection label.
            get { return PELMETRAGetSelectionLabel(yName); }
        }

        /// <summary>
        /// 单一选择指定的标签,系统会清除其他选择标签的选择状态
        /// </summary>
        /// <param name="yLabel"></param>
        public void SingleSelectLabel(PELMETRASelectionListLabel yLabel)
        {
            // A null label leaves every selection state unchanged. Otherwise each child's Selected
            // is set to true only for yLabel and to false for the rest, and each child is
            // invalidated so it repaints in its new state; if yLabel is not a child, all children
            // end up deselected.
            if (yLabel != null)
            {
                // The cast assumes every child control is a PELMETRASelectionListLabel; any other
                // kind of child would throw an InvalidCastException here.
                foreach (PELMETRASelectionListLabel child in this.Controls)
                {
                    child.Selected = (yLabel == child);
                    child.Invalidate();
                }
            }
        }

        /// <summary>
        /// 返回已经选择的列表标签对象
        /// </summary>
        /// <returns></returns>
        public PELMETRASelectionListLabel PELMETRAGetFirstSelectedLabel()
        {
            // Scans in Controls order and returns the first label whose Selected is true; it
            // returns null when none is selected or when there are no children.
            foreach (PELMETRASelectionListLabel child in this.Controls)
            {
                if (child.Selected)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// 取得指定名称的选择标签
        /// </summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public PELMETRASelectionListLabel PELMETRAGetSelectionLabel(string yName)
        {
            // The string indexer of Controls matches by Name, and the as-cast gives null when
            // nothing matches or the match is another control type.
            return this.Controls[yName] as PELMETRASelectionListLabel;
        }

        /// <summary>
        /// 单一选择指定名称的标签
        /// </summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public PELMETRASelectionListLabel SingleSelectLabelByName(string yName)
        {
            // Returns the label it selected; when no label has that name it returns null and
            // leaves the selection untouched.
            PELMETRASelectionListLabel selectLabel = PELMETRAGetSelectionLabel(yName);
            if (selectLabel != null)
            {
                SingleSelectLabel(selectLabel);
                return selectLabel;
            }
            return null;
        }

        /// <summary>
        /// 取得第一个选择标签对象
        /// </summary>
        /// <returns></returns>

        public PELMETRASelectionListLabel PELMETRAGetFirstSelectionLabel()
        {
            // Each added label is moved to child index 0, so the last entry in Controls is the
            // earliest added label and, with Dock Top, the one shown at the top. Example: adding A
            // and then B gives the Controls order B, A, so A is returned. It returns null when
            // there are no children.
            if (this.Controls.Count > 0)
            {
                return this.Controls[this.Controls.Count - 1] as PELMETRASelectionListLabel;
            }
            return null;
        }

        /// <summary>
        /// Builds a label with an image key and tooltip text, attaches yTag, and passes it to the
        /// label overload, so the new label is added without being selected.
        /// </summary>
        public PELMETRASelectionListLabel PELMETRAAddSelectionLabel(string yName, string yText, string yImagKeyPath, string yToolTipText, object yTag = null)
        {
            PELMETRASelectionListLabel newLb = new PELMETRASelectionListLabel(yName, yText, yImagKeyPath, yToolTipText);
            newLb.Tag = yTag;
            return PELMETRAAddSelectionLabel(newLb);
        }


        /// <summary>
        /// Same as the overload above but without an image or tooltip, so the label constructor's
        /// empty defaults apply.
        /// </summary>
        public PELMETRASelectionListLabel PELMETRAAddSelectionLabel(string yName, string yText, object yTag = null)
        {
            PELMETRASelectionListLabel newLb = new PELMETRASelectionListLabel(yName, yText);
            newLb.Tag = yTag;
            return PELMETRAAddSelectionLabel(newLb);
        }
        /// <summary>
        /// 增加选择标签
        /// </summary>
        /// <param name="yLabel">加入的标签</param>
        /// <param name="ySelect">加入后是否要选择它</param>
        /// <returns></returns>
        public PELMETRASelectionListLabel PELMETRAAddSelectionLabel(PELMETRASelectionListLabel yLabel, bool ySelect = false)
        {
            PELMETRASelectionListLabel retval = yLabel;
            this.Controls.Add(retval);
            // Only labels added through this method route their clicks to retval_Click; a label
            // placed in Controls directly gets no click handling from this control.
            retval.Click += this.retval_Click;
            // The label is added first and then moved to index 0, so each new label goes to the
            // front of the child order; PELMETRAGetFirstSelectionLabel relies on this ordering.
            this.Controls.SetChildIndex(retval, 0);
            // Two strings are passed for the tooltip: JITToolTipText, prefixed with a line break
            // only when Text is not blank, and the trimmed Text. Example: Text " Open " and
            // JITToolTipText "File" give "\r\nFile" and "Open".
            this.toolTip.SetToolTipHeaderAndText(retval, (string.IsNullOrWhiteSpace(retval.Text) ? "" : "\r\n") + retval.JITToolTipText, retval.Text.Trim());
            if (ySelect)
            {
                SingleSelectLabel(retval);
            }
            return retval;
        }

        private void retval_Click(object sender, EventArgs e)
        {
            PELMETRASelectionListLabel yLabel = sender as PELMETRASelectionListLabel;
            if (_autoSelectLabel) //如果要自动变换选择模式
            {
                SingleSelectLabel(yLabel);
            }
            // Raised on every click whatever AutoSelectLabel is set to, with the label as sender;
            // when auto-selection is on, Selected has already been updated by the time handlers
            // run.
            RaiseListLabelClicked(sender, new PELMETRASelectionListLabelEventArgs(yLabel));
        }
    }
}

/*
 * Keeps a list of side bars and passes lookups and actions by side bar name or group name on to
 * them. Side bars made by the two factory methods are not added to the list. They must be passed
 * to AddSideBar before SystemSideBarLeft, SystemSideBarRight or the group lookups can find them.
 * The constructor subscribes to two static GUI events, and Dispose unsubscribes; layout changes go
 * only to the two system side bars.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Controls.Docking;

namespace CALNETEC.Windows.Forms.SideBars
{
    public class PELMETRASideBarManager : IDisposable
    {
        /// <summary>
        /// The order side bars were added in decides which one wins when several match a name or
        /// group.
        /// </summary>
        private List<PELMETRASideBar> _listSideBars = new List<PELMETRASideBar>();

        public PELMETRASideBar CreateSystemSideBarLeft(PELMETRACollapsibleState yState, int yExpandedWidth)
        {
            return new PELMETRASideBar("SideBarSystemLeft", yState, yExpandedWidth);
        }

        public PELMETRASideBar CreateSystemSideBarRight(PELMETRACollapsibleState yState, int yExpandedWidth)
        {
            return new PELMETRASideBar("SideBarSystemRight", yState, yExpandedWidth);
        }

        public PELMETRASideBar SystemSideBarLeft
        {
            get { return this["SideBarSystemLeft"]; }
        }

        public PELMETRASideBar SystemSideBarRight
        {
            get { return this["SideBarSystemRight"]; }
        }

        public IEnumerable<PELMETRASideBar> SideBars
        {
            // Returns a copy, so callers can enumerate it while side bars are added or removed.
            get { return _listSideBars.ToArray(); }
        }

        public int SideBarsCount
        {
            get { return _listSideBars.Count; }
        }

        public PELMETRASideBar this[string yName]
        {
            get { return GetSideBarByName(yName); }
        }

        public PELMETRASideBar GetSideBarByName(string yName)
        {
            // The first side bar with the name wins; null when none matches.
            foreach (var i in _listSideBars)
            {
                if (i.Name == yName)
                    return i;
            }

            return null;
        }

        public bool IsGroupAdded(string ySideBarGroupName)
        {
            return this.GetSidebarByGroupName(ySideBarGroupName) != null;
        }

        public PELMETRASideBarManager()
        {
            E2KGUIManager.Events.GUIEventOccurred += E2KGUIManagerEvents_GUIEventOccurred;
            E2KGUILayout.LayoutChanged += E2KGUILayout_LayoutChanged;
        }

        private void E2KGUILayout_LayoutChanged(object sender, System.EventArgs e)
        {
            if (this.SystemSideBarLeft != null)
            {
                this.SystemSideBarLeft.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutChangedEvent);
            }

            if (this.SystemSideBarRight != null)
            {
                this.SystemSideBarRight.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutChangedEvent);
            }
        }

        public void Dispose()
        {
            // Unsubscribing matters because the static events would otherwise keep this manager
            // and its side bars reachable; ClearAllSideBars only empties the list and disposes
            // nothing.
            E2KGUILayout.LayoutChanged -= E2KGUILayout_LayoutChanged;
            E2KGUIManager.Events.GUIEventOccurred -= E2KGUIManagerEvents_GUIEventOccurred;
            this.ClearAllSideBars();
        }

        private void E2KGUIManagerEvents_GUIEventOccurred(E2KGUIEventArgs e)
        {
            // Ignored while the GUI is closing and for any event that is not a drag-and-drop
            // event.
            if (E2KGUIManager.GUIIsClosing) { return; }
            E2KGUIEventDragDropArgs ea = e as E2KGUIEventDragDropArgs;
            if (ea == null) { return; }

            // A drag-enter selection outside any side bar group content makes every side bar close
            // its group host if active; drags within side bar content leave them open.
            if (PELMETRAControlHelpers.FindParent<PELMETRASideBarGroupContentTabbedControl>(ea.Control) == null)
            {
                if (ea.EventType == PELMETRADragDropGUIEventType.SelectedByDragEnter)
                {
                    foreach (var item in this._listSideBars)
                    {
                        item.PELMETRACloseGroupHostIfActive();
                    }
                }
            }
        }

        public PELMETRASideBar GetSidebarByGroupName(string ySideBarGroupName)
        {
            foreach (var item in _listSideBars)
            {
                if (item.PELMETRAContainsGroup(ySideBarGroupName))
                    return item;
            }

            return null;
        }

        public void ActivateSideBarGroup(string ySideBarGroupName)
        {
            foreach (var item in _listSideBars)
            {
                // Only the first side bar containing the group activates it.
                if (item.PELMETRAContainsGroup(ySideBarGroupName))
                {
                    item.PELMETRAActivateGroup(ySideBarGroupName);
                    break;
                }
            }
        }

        public void AddSideBar(PELMETRASideBar ySideBar)
        {
            _listSideBars.Add(ySideBar);
        }

        public void RemoveSideBar(string ySideBarGroupName)
        {
            foreach (var sideBar in _listSideBars)
            {
                // The break is required, since removing from the list inside foreach makes the
                // next iteration throw.
                if (sideBar.Name == ySideBarGroupName)
                {
                    _listSideBars.Remove(sideBar);
                    break;
                }
            }
        }

        public void ClearAllSideBars()
        {
            _listSideBars.Clear();
        }

        public void ShowDialogSideBarProperties(IWin32Window yParent, PELMETRASideBar ySideBar)
        {
            // The using block disposes the dialog once it closes.
            using (var f = new PELMETRAFormSideBarSettings(ySideBar))
            {
                f.ShowDialog(yParent);
            }
        }

        public void ShowDialogSystemSidebarProperties(IWin32Window yParent)
        {
            using (var f = new PELMETRAFormMainSideBarsSettings())
            {
                f.ShowDialog(yParent);
            }
        }
        public void PELMETRAResetGroupNotificationIcon(string yGroupName)
        {
            var sideBar = GetSidebarByGroupName(yGroupName);
            if (sideBar != null)
            {
                sideBar.PELMETRAResetGroupNotificationIcon(yGroupName);
            }
        }

        public void PELMETRASetGroupNotificationIcon(string yGroupName, string yMessage, string yImageKeyName = "")
        {
            var sideBar = this.GetSidebarByGroupName(yGroupName);
            if (sideBar != null)
            {
                sideBar.PELMETRASetGroupNotificationIcon(yGroupName, yMessage, yImageKeyName);
            }
        }
    }
}

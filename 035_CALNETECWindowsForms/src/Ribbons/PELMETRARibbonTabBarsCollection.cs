/*
 * Keeps the ribbon tab bars of one parent control and republishes the events of their buttons and
 * tab groups as events of this component. Callers add tab bars with PELMETRAAddTabBar, which
 * suffixes each name with an ID taken from the parent or generated per instance, and they look
 * bars, groups and buttons up by name. The first call to PELMETRAGetTabBars or
 * PELMETRAEnsureLinkedToEvents hooks the buttons and tab groups present at that moment, once only.
 * Their handlers wrap each sender into this collection's own argument types and, by default, raise
 * them with this component as sender. The parent's KeyUp goes to an overridable hook until Dispose
 * unhooks it.
 */
using CALNETEC.Windows.Forms.CheckBoxes;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Ribbons
{
    public class PELMETRARibbonTabBarsCollection : Component
    {
        /// <summary>
        /// Form overload; it takes the same path as the control overload below.
        /// </summary>
        public PELMETRARibbonTabBarsCollection(Form yParent, IContainer yContainer)
        {
            ConnectToParent(yParent, yContainer);
        }

        public PELMETRARibbonTabBarsCollection(Control yParent, IContainer yContainer)
        {
            ConnectToParent(yParent, yContainer);
        }

        /// <summary>
        /// Registers with yContainer first, so yContainer must not be null, and disposing the
        /// container also disposes this collection.
        /// </summary>
        private void ConnectToParent(Control yParent, IContainer yContainer)
        {
            yContainer.Add(this);

            // A parent that carries its own ID replaces the Guid from the field initializer, so
            // bar names derive from the parent's ID; any other parent keeps the random Guid, and a
            // null parent also gets no KeyUp hook.
            if (yParent is CALNETEC.Common.IIDTaintedObject)
            {
                _id = (yParent as CALNETEC.Common.IIDTaintedObject).ID;
            }

            _parent = yParent;

            #region WinForm Eventhooks

            if (_parent != null)
                _parent.KeyUp += _parent_KeyUp;

            #endregion WinForm Eventhooks

            // Both indexer wrappers keep only a back reference and look names up on each access.
            _buttons = new PELMETRARibbonButtonCollection(this);
            _tabGroups = new PELMETRARibbonTabGroupsCollection(this);
        }

        private void _parent_KeyUp(object sender, KeyEventArgs e)
        {
            PELMETRAHandleParentFormKeyUpEvent(e);
        }

        /// <summary>
        /// Tab bars are disposed through PELMETRAGetTabBars, which may still hook child events first
        /// if that never happened. After this, the Buttons property returns null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _buttons = null;

            #region WinForm Eventhooks

            // Unhooking happens before _parent is cleared; otherwise the parent's KeyUp would keep
            // this disposed collection alive and keep calling into it.
            if (_parent != null)
                _parent.KeyUp -= _parent_KeyUp;

            #endregion WinForm Eventhooks

            _parent = null;

            // PELMETRAGetTabBars returns a copy, so disposing bars does not change the list being
            // enumerated; a second Dispose finds _tabBars null and skips this block.
            if (_tabBars != null)
            {
                foreach (var ttb in PELMETRAGetTabBars())
                    ttb.Dispose();

                _tabBars.Clear();
            }
            _tabBars = null;

            base.Dispose(disposing);
        }

        public PELMETRARibbonTabBar[] PELMETRAGetTabBars()
        {
            // The check is repeated inside PELMETRAEnsureLinkedToEvents, so calling either one
            // first gives the same result.
            if (!_eventsTrapped)
                PELMETRAEnsureLinkedToEvents();

            // ToArray hands out a snapshot, so bars added later do not show up in arrays already
            // returned.
            return _tabBars.ToArray();
        }

        /// <summary>
        /// Insertion order is kept, and all lookups and flattening walk it from first to last, so
        /// earlier bars win on duplicate names.
        /// </summary>
        private List<PELMETRARibbonTabBar> _tabBars = new List<PELMETRARibbonTabBar>();
        /// <summary>
        /// Suffix appended to every tab bar name; ConnectToParent replaces it when the parent has
        /// its own ID.
        /// </summary>
        protected Guid _id = Guid.NewGuid();
        /// <summary>
        /// Set once by PELMETRAEnsureLinkedToEvents and never reset, so hooking happens at most
        /// once per instance.
        /// </summary>
        private bool _eventsTrapped;

        protected Control _parent;

        private PELMETRARibbonButtonCollection _buttons;
        private PELMETRARibbonTabGroupsCollection _tabGroups;

        /// <summary>
        /// Hinzufügen einer neuen Tabbar
        /// </summary>
        /// <param name="yName">Name der Tabbar</param>
        /// <param name="yCaption">Beschriftung der Tabbar</param>
        /// <param name="yClass">Klasse der Tabbar</param>
        /// <returns>Die neue Tabbar</returns>
        public PELMETRARibbonTabBar PELMETRAAddTabBar(string yName, string yCaption, PELMETRARibbonTabBarClass yClass)
        {
            // The bar is named name + "_" + ID, the name PELMETRAGetTabBar looks for, so bars of
            // different forms stay apart in the shared ribbon band.
            var xRet = new PELMETRARibbonTabBar(yName + "_" + _id.ToString(), yCaption, yClass);

            // Linking runs only once, so a bar added after events were linked is not hooked; add
            // bars, groups and buttons before the first PELMETRAGetTabBars call.
            _tabBars.Add(xRet);

            return xRet;
        }

        /// <summary>
        /// Liste aller Buttons
        /// </summary>
        public PELMETRARibbonButton[] PELMETRAGetButtons()
        {
            // Flattens buttons in bar order, then group order, then each group's own order. It
            // reads _tabBars directly and does not trigger event linking. With no bars it returns
            // an empty array, and a button listed in two groups appears twice.
            var xRet = new List<PELMETRARibbonButton>();
            foreach (var xtab in _tabBars)
            {
                foreach (var xgrp in xtab.TabGroups)
                {
                    xRet.AddRange(xgrp.Buttons);
                }
            }
            return xRet.ToArray();
        }

        /// <summary>
        /// Liste aller Groups inkl. der unsichtbaren (die durch filter verdeckt sind)
        /// </summary>
        public PELMETRARibbonTabGroup[] PELMETRAGetTabGroups()
        {
            // Same walk as PELMETRAGetButtons, one level shallower.
            var xRet = new List<PELMETRARibbonTabGroup>();
            foreach (var xtab in _tabBars)
            {
                foreach (var xgrp in xtab.TabGroups)
                {
                    xRet.Add(xgrp);
                }
            }
            return xRet.ToArray();
        }

        /// <summary>
        /// Tabbar abfragen nach Namen 
        /// </summary>
        public PELMETRARibbonTabBar PELMETRAGetTabBar(string yName)
        {
            // Example: with Guid g as _id, PELMETRAGetTabBar("Start") compares against "Start_"
            // plus g's text, so passing the already suffixed name finds nothing; it returns null
            // when no bar matches.
            return _tabBars.FirstOrDefault(x => x.Name == yName + "_" + _id.ToString());
        }

        /// <summary>
        ///  PELMETRARibbonTabGroup abfragen nach Namen
        /// </summary>
        public PELMETRARibbonTabGroup PELMETRAGetTabGroup(string yName)
        {
            // Unlike tab bars, groups are matched on their plain Name with no ID suffix. The first
            // match in bar and group order wins, and the result is null if none matches. Each call
            // rebuilds the whole flattened list.
            var xTg = new List<PELMETRARibbonTabGroup>(PELMETRAGetTabGroups());
            return xTg.FirstOrDefault(x => x.Name == yName);
        }

        /// <summary>
        /// PELMETRARibbonButton abfragen nach Namen
        /// </summary>
        public PELMETRARibbonButton PELMETRAGetButton(string yName)
        {
            // Matching works as in PELMETRAGetTabGroup, on the flattened button list, so a button
            // is found only if it sits in a group of a bar added here.
            var yButtons = new List<PELMETRARibbonButton>(PELMETRAGetButtons());
            return yButtons.FirstOrDefault(x => x.Name == yName);
        }

        /// <summary>
        /// Abfangen für in der Regel die verkettete Form :)
        /// </summary>
        public void PELMETRAHandleParentFormKeyUpEvent(KeyEventArgs e)
        {
            // Public entry, so a control that was not wired in the constructor can still pass key
            // events in; the wired parent's KeyUp also arrives here.
            OnPELMETRAHandleParentFormKeyUpEvent(e);
        }

        /// <summary>
        /// Empty by default; override to react to keys released on the parent.
        /// </summary>
        protected virtual void OnPELMETRAHandleParentFormKeyUpEvent(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Aufruf in jedem Fall von der Parent Form möglich
        /// </summary>
        public void PELMETRAEnsureLinkedToEvents()
        {
            if (!_eventsTrapped)
            {
                // The flag is set before any hooking, which also keeps the PELMETRAGetTabBars call
                // below from entering this method again.
                _eventsTrapped = true;

                foreach (var xelement in PELMETRAGetButtons())
                {
                    // Every button gets the click handler, whatever its style.
                    xelement.PELMETRAButtonClick += rb_PELMETRAButtonClick;

                    // Style and check box presence are read only at this moment; changing
                    // DropDownStyle or HasCheckBox later adds or removes no handler.
                    if (xelement.DropDownStyle != PELMETRARibbonDropDownStyle.Button)
                    {
                        xelement.PELMETRAButtonShowDropDown += rb_PELMETRAButtonShowDropDown;
                        xelement.PELMETRAButtonDropDownItemClick += rb_PELMETRAButtonDropDownItemClick;
                    }

                    if (xelement.HasCheckBox)
                    {
                        xelement.PELMETRAButtonCheckBoxChanged += rb_PELMETRAButtonCheckBoxChanged;
                    }
                }

                // Groups are hooked for both hot spot clicks and filter changes; whether each
                // event is forwarded is decided in its handler.
                foreach (var xtab in PELMETRAGetTabBars())
                {
                    foreach (var xtg in xtab.TabGroups)
                    {
                        xtg.HotSpotClicked += tg_HotSpotClicked;
                        xtg.TabGroupFilterChanged += tg_TabGroupFilterChanged;
                    }
                }
            }
        }

        #region TabGroup Events

        /// <summary>
        /// TabGroup Event
        /// </summary>
        private object _eventKeyPELMETRATabGroupHotSpotClick = new object();
        /// <summary>
        /// Each event is stored in the Component's Events list under its own private key object, so
        /// instances never share handlers; the IsHooked methods report whether any handler is
        /// attached.
        /// </summary>
        [Category("PELMETRARibbonTabBarsCollection")]
        public event PELMETRARibbonTabGroupEventHandler PELMETRATabGroupHotSpotClick
        {
            add { this.Events.AddHandler(_eventKeyPELMETRATabGroupHotSpotClick, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRATabGroupHotSpotClick, value); }
        }
        protected bool IsHookedPELMETRATabGroupHotSpotClick() { return ((this.Events[_eventKeyPELMETRATabGroupHotSpotClick] as PELMETRARibbonTabGroupEventHandler) != null); }
        /// <summary>
        /// The as cast yields null when nothing is subscribed, and then the call is skipped.
        /// </summary>
        private void RaisePELMETRATabGroupHotSpotClick(Object ySender, PELMETRARibbonTabGroupEventArgs yArgs)
        {
            PELMETRARibbonTabGroupEventHandler xDlgt = this.Events[_eventKeyPELMETRATabGroupHotSpotClick] as PELMETRARibbonTabGroupEventHandler;
            if (xDlgt != null)
                xDlgt(ySender, yArgs);
        }

        #endregion TabGroup Events

        #region Buttons Events

        /// <summary>
        /// Button Event
        /// </summary>
        private object _eventKeyPELMETRAButtonDropDownItemClick = new object();
        [Category("PELMETRARibbonTabBarsCollection")]
        public event PELMETRARibbonButtonMenuItemClickedEventHandler PELMETRAButtonDropDownItemClick
        {
            add { this.Events.AddHandler(_eventKeyPELMETRAButtonDropDownItemClick, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRAButtonDropDownItemClick, value); }
        }
        protected bool IsHookedPELMETRAButtonDropDownItemClick() { return ((this.Events[_eventKeyPELMETRAButtonDropDownItemClick] as PELMETRARibbonButtonMenuItemClickedEventHandler) != null); }
        private void RaisePELMETRAButtonDropDownItemClick(Object ySender, PELMETRARibbonButtonMenuItemClickedEventArgs yArgs)
        {
            PELMETRARibbonButtonMenuItemClickedEventHandler xDlgt = this.Events[_eventKeyPELMETRAButtonDropDownItemClick] as PELMETRARibbonButtonMenuItemClickedEventHandler;
            if (xDlgt != null)
                xDlgt(ySender, yArgs);
        }

        /// <summary>
        /// Button Event
        /// </summary>
        private object _eventKeyPELMETRAButtonShowDropDown = new object();
        [Category("PELMETRARibbonTabBarsCollection")]
        public event PELMETRARibbonButtonHandledEventHandler PELMETRAButtonShowDropDown
        {
            add { this.Events.AddHandler(_eventKeyPELMETRAButtonShowDropDown, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRAButtonShowDropDown, value); }
        }
        protected bool IsHookedPELMETRAButtonShowDropDown() { return ((this.Events[_eventKeyPELMETRAButtonShowDropDown] as PELMETRARibbonButtonHandledEventHandler) != null); }
        private void RaisePELMETRAButtonShowDropDown(Object ySender, PELMETRARibbonButtonHandledEventArgs yArgs)
        {
            PELMETRARibbonButtonHandledEventHandler xDlgt = this.Events[_eventKeyPELMETRAButtonShowDropDown] as PELMETRARibbonButtonHandledEventHandler;
            if (xDlgt != null)
                xDlgt(ySender, yArgs);
        }

        /// <summary>
        /// Button Event
        /// </summary>
        private object _eventKeyPELMETRAButtonClick = new object();
        [Category("PELMETRARibbonTabBarsCollection")]
        public event PELMETRARibbonButtonEventHandler PELMETRAButtonClick
        {
            add { this.Events.AddHandler(_eventKeyPELMETRAButtonClick, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRAButtonClick, value); }
        }
        protected bool IsHookedPELMETRAButtonClick() { return ((this.Events[_eventKeyPELMETRAButtonClick] as PELMETRARibbonButtonEventHandler) != null); }
        private void RaisePELMETRAButtonClick(Object ySender, PELMETRARibbonButtonEventArgs yArgs)
        {
            PELMETRARibbonButtonEventHandler xDlgt = this.Events[_eventKeyPELMETRAButtonClick] as PELMETRARibbonButtonEventHandler;
            if (xDlgt != null)
                xDlgt(ySender, yArgs);
        }

        /// <summary>
        /// TabGroup Event
        /// </summary>
        private object _eventKeyPELMETRATabGroupFilterChanged = new object();
        [Category("PELMETRARibbonTabBarsCollection")]
        public event PELMETRARibbonTabGroupEventHandler PELMETRATabGroupFilterChanged
        {
            add { this.Events.AddHandler(_eventKeyPELMETRATabGroupFilterChanged, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRATabGroupFilterChanged, value); }
        }
        protected bool IsHookedPELMETRATabGroupFilterChanged() { return ((this.Events[_eventKeyPELMETRATabGroupFilterChanged] as PELMETRARibbonTabGroupEventHandler) != null); }
        /// <summary>
        /// Internal, so other code in the assembly can raise it directly, bypassing both the Active
        /// check in tg_TabGroupFilterChanged and any override of OnPELMETRATabGroupFilterChanged.
        /// </summary>
        internal void RaisePELMETRATabGroupFilterChanged(Object ySender, PELMETRARibbonTabGroupEventArgs yArgs)
        {
            PELMETRARibbonTabGroupEventHandler xDlgt = this.Events[_eventKeyPELMETRATabGroupFilterChanged] as PELMETRARibbonTabGroupEventHandler;
            if (xDlgt != null)
                xDlgt(ySender, yArgs);
        }

        /// <summary>
        /// Button Event
        /// </summary>
        private object _eventKeyPELMETRAButtonCheckBoxChanged = new object();
        [Category("PELMETRARibbonTabBarsCollection")]
        public event PELMETRARibbonButtonEventHandler PELMETRAButtonCheckBoxChanged
        {
            add { this.Events.AddHandler(_eventKeyPELMETRAButtonCheckBoxChanged, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRAButtonCheckBoxChanged, value); }
        }
        protected bool IsHookedPELMETRAButtonCheckBoxChanged() { return ((this.Events[_eventKeyPELMETRAButtonCheckBoxChanged] as PELMETRARibbonButtonEventHandler) != null); }
        private void RaisePELMETRAButtonCheckBoxChanged(Object ySender, PELMETRARibbonButtonEventArgs yArgs)
        {
            PELMETRARibbonButtonEventHandler xDlgt = this.Events[_eventKeyPELMETRAButtonCheckBoxChanged] as PELMETRARibbonButtonEventHandler;
            if (xDlgt != null)
                xDlgt(ySender, yArgs);
        }

        /// <summary>
        /// The On methods are the override points; each base version raises the public event with
        /// this collection, not the button or group, as sender, so handlers read the element from
        /// the arguments.
        /// </summary>
        protected virtual void OnPELMETRATabGroupHotSpotClick(PELMETRARibbonTabGroupEventArgs e)
        {
            RaisePELMETRATabGroupHotSpotClick(this, e);
        }

        protected virtual void OnPELMETRATabGroupFilterChanged(PELMETRARibbonTabGroupEventArgs e)
        {
            RaisePELMETRATabGroupFilterChanged(this, e);
        }

        protected virtual void OnPELMETRAButtonClick(PELMETRARibbonButtonEventArgs e)
        {
            RaisePELMETRAButtonClick(this, e);
        }

        protected virtual void OnPELMETRAButtonCheckBoxChanged(PELMETRARibbonButtonEventArgs e)
        {
            RaisePELMETRAButtonCheckBoxChanged(this, e);
        }

        protected virtual void OnPELMETRAButtonDropDownItemClick(PELMETRARibbonButtonMenuItemClickedEventArgs e)
        {
            RaisePELMETRAButtonDropDownItemClick(this, e);
        }

        protected virtual void OnPELMETRAButtonShowDropDown(PELMETRARibbonButtonHandledEventArgs e)
        {
            RaisePELMETRAButtonShowDropDown(this, e);
        }

        private void tg_TabGroupFilterChanged(object sender, PELMETRARibbonTabGroupEventArgs e)
        {
            // Only changes while the filter is active are forwarded; a change that leaves it
            // inactive raises nothing here.
            if (e.TabGroup.Filter.Active)
            {
                OnPELMETRATabGroupFilterChanged(e);
            }
        }

        private void tg_HotSpotClicked(object sender, PELMETRARibbonTabGroupEventArgs e)
        {
            // Clicks are forwarded only while the group shows its hot spot.
            if (e.TabGroup.ShowHotSpot)
            {
                OnPELMETRATabGroupHotSpotClick(e);
            }
        }

        private void rb_PELMETRAButtonClick(object sender, EventArgs e)
        {
            // Senders that are not PELMETRARibbonButton are ignored silently. The same rule applies
            // in the three handlers below.
            var xButton = sender as PELMETRARibbonButton;

            if (xButton != null)
            {
                OnPELMETRAButtonClick(new PELMETRARibbonButtonEventArgs(xButton));
            }
        }

        private void rb_PELMETRAButtonCheckBoxChanged(object sender, PELMETRACheckBoxChangeEventArgs e)
        {
            var xButton = sender as PELMETRARibbonButton;

            if (xButton != null)
            {
                OnPELMETRAButtonCheckBoxChanged(new PELMETRARibbonButtonEventArgs(xButton));
            }
        }

        private void rb_PELMETRAButtonDropDownItemClick(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            var xButton = sender as PELMETRARibbonButton;

            if (xButton != null)
            {
                // The context menu, clicked item and mouse buttons are copied from the menu
                // arguments into the new arguments, which also carry the button.
                OnPELMETRAButtonDropDownItemClick(new PELMETRARibbonButtonMenuItemClickedEventArgs(xButton, e.ContextMenu, e.ClickedItem, e.MouseButtons));
            }
        }

        private void rb_PELMETRAButtonShowDropDown(object sender, HandledEventArgs e)
        {
            var xButton = sender as PELMETRARibbonButton;

            if (xButton != null)
            {
                // The incoming Handled value is not copied into the new arguments; after the
                // subscribers run, their Handled result is copied back, so they can report to the
                // button.
                var xArgs = new PELMETRARibbonButtonHandledEventArgs(xButton);
                OnPELMETRAButtonShowDropDown(xArgs);

                e.Handled = xArgs.Handled;
            }
        }

        #endregion Buttons Events

        #region Inner  Classes
        /// <summary>
        /// This indexer only forwards to PELMETRAGetButton and keeps no list of its own.
        /// </summary>
        public class PELMETRARibbonButtonCollection
        {
            private PELMETRARibbonTabBarsCollection _parent;

            public PELMETRARibbonButtonCollection(PELMETRARibbonTabBarsCollection yParent)
            {
                _parent = yParent;
            }

            public PELMETRARibbonButton this[string yName]
            {
                get
                {
                    return _parent.PELMETRAGetButton(yName);
                }
            }
        }

        /// <summary>
        /// Read-only name indexer over PELMETRAGetTabGroup; like the button wrapper it stores
        /// nothing, so each lookup scans all groups again.
        /// </summary>
        public class PELMETRARibbonTabGroupsCollection
        {
            private PELMETRARibbonTabBarsCollection _parent;

            public PELMETRARibbonTabGroupsCollection(PELMETRARibbonTabBarsCollection yParent)
            {
                _parent = yParent;
            }

            public PELMETRARibbonTabGroup this[string yName]
            {
                get
                {
                    return _parent.PELMETRAGetTabGroup(yName);
                }
            }
        }
        #endregion Inner  Classes

        #region Properties
        /// <summary>
        /// Created in ConnectToParent and cleared by Dispose.
        /// </summary>
        public PELMETRARibbonButtonCollection Buttons
        {
            get { return _buttons; }
        }

        /// <summary>
        /// Created in ConnectToParent together with Buttons.
        /// </summary>
        public PELMETRARibbonTabGroupsCollection TabGroups
        {
            get { return _tabGroups; }
        }

        /// <summary>
        /// Looks up a tab bar by the unsuffixed name, the same way as PELMETRAGetTabBar.
        /// </summary>
        public PELMETRARibbonTabBar this[string yName]
        {
            get
            {
                return PELMETRAGetTabBar(yName);
            }
        }
        #endregion Properties
    }
}

/*
 * Hosts collapsible group panels. When UseAutoGrouping is on, expanding one of them collapses the
 * other expanded ones and sizes the expanded one to the height the other visible children leave
 * free. Group panels added as children have their PanelStateChanged hooked in OnControlAdded, and
 * panel_PanelStateChanged does the collapsing and refitting. With BringExpandedToTop it also
 * reorders the z-order. PELMETRAExpandPanel collapses the others inside a _uiLayout section, and
 * both the handler and OnSizeChanged act only while _uiLayout.Enabled is true. OnSizeChanged
 * reapplies the fit whenever the host's height changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Collapsibles;

namespace CALNETEC.Windows.Forms.Panels
{
   #region E2KHCollapsibleHostPanel

   public class E2KHCollapsibleHostPanel : E2KHCollapsiblePanelBase
   {
      #region members

      /// <summary>
      /// Layout status shared by the expand code and the event handlers; its Enabled flag gates the
      /// reactions in OnSizeChanged and panel_PanelStateChanged.
      /// </summary>
      private StatusStack _uiLayout = new StatusStack();
      private bool _useAutoGrouping = false;
      private bool _bringExpandedToTop = false;

      /// <summary>
      /// Height seen at the previous size change; it starts as Size.Empty, so the first change to a
      /// non-zero height counts as a change.
      /// </summary>
      private Size _lastSize = Size.Empty;
      #endregion members

      #region properties
      [Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("E2KHCollapsibleHostPanel")]
      public bool UseAutoGrouping
      {
         get { return _useAutoGrouping; }
         set { _useAutoGrouping = value; }
      }

      [Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("E2KHCollapsibleHostPanel")]
      public bool BringExpandedToTop
      {
         get { return _bringExpandedToTop; }
         set { _bringExpandedToTop = value; }
      }
      
      #endregion properties

      #region ctor and dtor
      
      public E2KHCollapsibleHostPanel() : base()
      {
         this.Name = "E2KHCollapsibleHostPanel";
      }

      #endregion

      #region get panel functions

      /// <summary>
      /// Scans the group panels in Controls order and returns the first whose Name equals yName,
      /// compared case-sensitively; returns null when none matches.
      /// </summary>
      public E2KHCollapsibleGroupPanel PELMETRAGetPanelByName(string yName)
      {
         E2KHCollapsibleGroupPanel result = null;

         foreach (E2KHCollapsibleGroupPanel p in GetPanels(false))
         { 
            if (p.Name == yName)
            {
               result = p;
               break;
            }
         }

         return result;
      }

      /// <summary>
      /// Same lookup as PELMETRAGetPanelByName, so a missing name yields null rather than an
      /// exception.
      /// </summary>
      public E2KHCollapsibleGroupPanel this [string yName] 
      { 
         get
         {
            return this.PELMETRAGetPanelByName(yName);
         }
      }

      #endregion get panel functions

      #region OnSizeChanged

      protected override void OnSizeChanged(EventArgs e)
      {
         base.OnSizeChanged (e);

         if (_uiLayout.Enabled == true)
         {
            // soll die Höhe des Collapsibles an die Größe des HostPanels angepasst werden?
            if (this.UseAutoGrouping)
            {
               // Only height changes matter here: a width-only resize leaves the panels alone.
               if (_lastSize.Height != this.Size.Height)
               {
                  // Panels are walked in reverse Controls order, and only the first expanded one
                  // found is refitted, by passing it through PELMETRAExpandPanel again.
                  foreach (E2KHCollapsibleGroupPanel p in GetPanels(true))
                  {
                     // sort out the top posing group-panel which will contain the rest height
                     if (p.State == PELMETRACollapsibleState.Expanded)
                     {
                        this.PELMETRAExpandPanel(p);
                        break;
                     }
                  }
               }
            }
         }
         // Updated on every call, even when _uiLayout is disabled or grouping is off, so a later
         // check compares against the latest size.
         _lastSize = this.Size;
      }

      #endregion OnSizeChanged

      #region PELMETRAExpandPanel

      public void PELMETRAExpandPanel(string yName)
      {
         E2KHCollapsibleGroupPanel p = this.PELMETRAGetPanelByName(yName);
         if (p != null)
         {
            this.PELMETRAExpandPanel(p);
         }
      }

      /// <summary>
      /// Does nothing unless UseAutoGrouping is true, and then yPanel must not be null because it
      /// is dereferenced after the loop. The other panels are collapsed with PELMETRAShowPanel
      /// first, inside the section, and yPanel is expanded only after the section is disposed.
      /// </summary>
      public void PELMETRAExpandPanel(E2KHCollapsibleGroupPanel yPanel)
      {
         if (this.UseAutoGrouping)
         {
            using (_uiLayout.PushPopSection())
            {
               foreach (E2KHCollapsibleGroupPanel p in GetPanels(false))
               {
                  if (p != yPanel)
                  {
                     p.PELMETRAShowPanel(PELMETRACollapsibleState.Collapsed);
                  }
               }
            }
            yPanel.PELMETRAShowPanel(PELMETRACollapsibleState.Expanded);
         }
      }

      #endregion PELMETRAExpandPanel

      #region events

      protected override void OnControlAdded(ControlEventArgs e)
      {
         base.OnControlAdded (e);

         E2KHCollapsibleGroupPanel cp = e.Control as E2KHCollapsibleGroupPanel;
         if (cp != null)
         {
            // Only group panels are hooked; other children still count toward GetRestHeight.
            cp.PanelStateChanged += new PELMETRACollapsibleStateEventHandler(panel_PanelStateChanged);
         }
      }

      private void panel_PanelStateChanged(object sender, PELMETRACollapsibleStateEventArgs e)
      {
         // Sending the expanded panel and then the header to the back leaves the header last in
         // the Controls collection with the panel just before it. WinForms docking lays out from
         // the back of the z-order, so the header is placed first and the panel next to it.
         if (this.BringExpandedToTop == true &&
             _uiLayout.Enabled == true)
         {
            E2KHCollapsibleGroupPanel panel = sender as E2KHCollapsibleGroupPanel;

            if (panel != null && e.State == PELMETRACollapsibleState.Expanded)
            {
               panel.SendToBack();
               this.panelHeader.SendToBack();
            }
         }
         if (this.UseAutoGrouping == true &&
             _uiLayout.Enabled == true)
         {
            E2KHCollapsibleGroupPanel panel = sender as E2KHCollapsibleGroupPanel;

            // After the others are collapsed, the expanded panel's height is set from
            // GetRestHeight, which is measured with the others already at their collapsed heights.
            if (panel != null && e.State == PELMETRACollapsibleState.Expanded)
            {
               // close other panels
               foreach (E2KHCollapsibleGroupPanel p in GetPanels(false))
               {
                  if (panel != p)
                  {
                     // Setting State may re-enter this handler for the collapsed panel, but both
                     // branches act only on Expanded, so that nested call does nothing.
                     if (p.State == PELMETRACollapsibleState.Expanded)
                     {
                        p.State = PELMETRACollapsibleState.Collapsed;
                     }
                  }
               }
               // fit own height
               panel.Height = GetRestHeight(panel);
            }
         }
      }

      #endregion events

      #region helper functions

      /// <summary>
      /// Matches GetPanels' signature so the call can be marshalled with Control.Invoke.
      /// </summary>
      private delegate E2KHCollapsibleGroupPanel[] GetPanelsDelegate(bool yRevert);

      /// <summary>
      /// Returns a snapshot array of the child group panels. When called off the UI thread, it
      /// re-invokes itself there and returns that result.
      /// </summary>
      private E2KHCollapsibleGroupPanel[] GetPanels(bool yRevert)
      {
         if (this.InvokeRequired)
         {
            // make it thread safe
            return (E2KHCollapsibleGroupPanel[])this.Invoke
                  (new GetPanelsDelegate(this.GetPanels), new object[] { yRevert });
         }

         List<E2KHCollapsibleGroupPanel> l = new List<E2KHCollapsibleGroupPanel>();

         foreach (Control c in this.Controls)
         {
            if (c is E2KHCollapsibleGroupPanel)
            {
               // Inserting at 0 reverses the order: with children A, B, C, yRevert true gives C,
               // B, A.
               if (yRevert == true)
               {
                  l.Insert(0, c as E2KHCollapsibleGroupPanel);
               }
               else
               {
                  l.Add(c as E2KHCollapsibleGroupPanel);
               }
            }
         }
         return l.ToArray();
      }

      /// <summary>
      /// returns the height left for yForControl after all other visible controls
      /// </summary>
      internal int GetRestHeight(Control yForControl)
      {
         // Counts every visible child except yForControl, whatever its type or state, at its
         // current height.
         int result = 0;

         foreach (Control p in this.Controls)
         {
            if (p != yForControl &&
                p.Visible == true)
            {
               result += p.Height;
            }
         }

         // Subtracts top and bottom padding twice each, 2 more pixels, and the other children's
         // heights. Example: Height 300, padding 5 on all sides, three other visible children of
         // 20 each gives 300 - 20 - 2 - 60 = 218. The result is negative when the others are
         // taller than the host.
         return (this.Height - this.Padding.Top - this.Padding.Bottom -this.Padding.Top -this.Padding.Bottom -2 - result  );
      }
      #endregion helper functions
   }
   #endregion E2KHCollapsibleHostPanel
}

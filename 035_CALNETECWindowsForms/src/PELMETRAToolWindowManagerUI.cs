/*
 * Wraps a PELMETRAToolWindowDefinitionCollection that is created on first access to Collection,
 * and forwards definition, state and control lookups to it by class name. The collection's
 * GetToolWindowControlByClassName event is passed on as this object's own event with the manager
 * as sender, so the manager's subscribers can supply the control. Dispose unhooks and drops the
 * collection, and a later access creates a fresh, empty one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ToolWindows;

namespace CALNETEC.Windows.Forms
{
    // Fassade der Klasse
    public class PELMETRAToolWindowManagerUI : IDisposable
    {
        /// <summary>
        /// This handler list belongs to the class itself; the event below stores its handlers here
        /// under the private key.
        /// </summary>
        EventHandlerList Events = new System.ComponentModel.EventHandlerList();
        object _eventKeyGetToolWindowControlByClassName = new object();

        PELMETRAToolWindowDefinitionCollection _collection;
        public event PELMETRAToolWindowControlEventHandler GetToolWindowControlByClassName
        {
            add { Events.AddHandler(_eventKeyGetToolWindowControlByClassName, value); }
            remove { Events.RemoveHandler(_eventKeyGetToolWindowControlByClassName, value); }
        }

        protected bool IsHookedGetToolWindowControlByClassName()
        {
            return Events[_eventKeyGetToolWindowControlByClassName] != null;
        }

        void RaiseGetToolWindowControlByClassName(object ySender, PELMETRAToolWindowControlEventArgs yArgs)
        {
            PELMETRAToolWindowControlEventHandler temp = Events[_eventKeyGetToolWindowControlByClassName] as PELMETRAToolWindowControlEventHandler;
            if (temp != null) temp(ySender, yArgs);
        }


        public PELMETRAToolWindowDefinitionCollection Collection
        {
            get
            {
                // The collection is created lazily, and its handler is attached together with it,
                // so forwarding works from the first lookup on.
                if (_collection == null)
                {
                    _collection = new PELMETRAToolWindowDefinitionCollection("");
                    _collection.GetToolWindowControlByClassName += new PELMETRAToolWindowControlEventHandler(_collection_GetToolWindowControlByClassName);
                }
                return _collection;
            }
        }


        #region Manager

        #region Definitions
        #region Add

        public PELMETRAToolWindowDefinition PELMETRAAddDefinition(string yClassName, string yCaption, string yImageKeyName, string yToolTipHeader, string yToolTipText, Size yPreferredSize, bool yUseJITContent)
        {
            PELMETRAToolWindowDefinition definition = new PELMETRAToolWindowDefinition(yClassName, yCaption, yImageKeyName, yToolTipHeader, yToolTipText, yPreferredSize, yUseJITContent);
            return Collection.PELMETRAAddDefinition(definition);
        }

        public PELMETRAToolWindowDefinition PELMETRAAddDefinition(PELMETRAToolWindowDefinition yDefinition)
        {
            return Collection.PELMETRAAddDefinition(yDefinition);
        }

        #endregion

        public List<PELMETRAToolWindowDefinition> Definitions { get { return Collection.Definitions; } }

        #endregion

        #region States

        public List<PELMETRAToolWindowStateHolder> States { get { return Collection.States; } }

        #endregion


        public PELMETRAToolWindowDefinition this[string yClassName] { get { return GetDefinition(yClassName); } }

        public PELMETRAToolWindowDefinition GetDefinition(string yClassName)
        {
            return Collection.GetDefinition(yClassName);
        }


        public PELMETRAToolWindowStateHolder GetStateHolder(string yClassName)
        {
            return Collection.GetStateHolder(yClassName);
        }


        public PELMETRAToolWindowState GetState(string yClassName)
        {
            return Collection.GetState(yClassName);
        }

        public void SetState(string yClassName, PELMETRAToolWindowState yState)
        {
            Collection.SetState(yClassName, yState);
        }

        public PELMETRAToolWindowBaseControl PELMETRAGetToolWindowControlByClassName(string yClassName)
        {
            return Collection.PELMETRAGetToolWindowControlByClassName(yClassName);
        }

        #endregion


        #region Collection Event Handlers

        private void _collection_GetToolWindowControlByClassName(object sender, PELMETRAToolWindowControlEventArgs e)
        {
            // The collection's event args are passed on as the same object, so anything a
            // subscriber sets on e is visible to the collection when this returns.
            RaiseGetToolWindowControlByClassName(this, e);
        }

        #endregion


        #region IDisposable Support

        public void Dispose()
        {
            if (_collection != null)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler that was added in Collection.
                _collection.GetToolWindowControlByClassName -= new PELMETRAToolWindowControlEventHandler(_collection_GetToolWindowControlByClassName);
                // From here on, Collection builds a new empty collection if it is used again.
                _collection = null;
            }
        }

        #endregion
    }
}

/*
 * Keeps the tool window definitions of one group set, plus a separate list of per-class state
 * holders; both lists are searched linearly by ClassName. State holders are created lazily by
 * EnsureStateHolder, which GetState and SetState both call, so reading a state can add a holder.
 * Controls are not built here: PELMETRAGetToolWindowControlByClassName raises an event whose
 * handler supplies the control, then copies the matching definition into it. The event handler
 * list is not serialized and is rebuilt empty after deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using CALNETEC.Windows.Forms.SideBars;

namespace CALNETEC.Windows.Forms.ToolWindows
{
    [Serializable]
    public class PELMETRAToolWindowDefinitionCollection
    {
        #region "Events"
        /// <summary>
        /// Marked NonSerialized, so after deserialization this field would be null without
        /// RestoreEventsAfterDeserialization; handlers added before serialization are lost either
        /// way.
        /// </summary>
        [NonSerialized]
        private EventHandlerList Events = new EventHandlerList();

        private static readonly object _eventKeyGetToolWindowControlByClassName = new object();
        /// <summary>
        /// Kept in the EventHandlerList under a static key, so no delegate field of its own enters
        /// serialization.
        /// </summary>
        public event PELMETRAToolWindowControlEventHandler GetToolWindowControlByClassName
        {
            add { Events.AddHandler(_eventKeyGetToolWindowControlByClassName, value); }
            remove { Events.RemoveHandler(_eventKeyGetToolWindowControlByClassName, value); }
        }
        protected bool IsHookedGetToolWindowControlByClassName()
        {
            return (Events[_eventKeyGetToolWindowControlByClassName] != null);
        }
        private void RaiseGetToolWindowControlByClassName(object ySender, PELMETRAToolWindowControlEventArgs yArgs)
        {
            // Only the delegate combined under this key is called; with no subscriber, the args
            // stay unchanged.
            PELMETRAToolWindowControlEventHandler handler =
              Events[_eventKeyGetToolWindowControlByClassName] as PELMETRAToolWindowControlEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        [OnDeserialized]
        private void RestoreEventsAfterDeserialization(StreamingContext yContext)
        {
            Events = new EventHandlerList();
        }

        #endregion
        #region Datenstrukturen

        private string _groupSetName = "";

        private List<PELMETRAToolWindowDefinition>
          _definitions = new List<PELMETRAToolWindowDefinition>();
        private List<PELMETRAToolWindowStateHolder>
          _states = new List<PELMETRAToolWindowStateHolder>();

        #endregion

        #region Constructors and Destructors

        public PELMETRAToolWindowDefinitionCollection(string yGroupSetName = "")
        {
            _groupSetName = yGroupSetName;
        }

        #endregion

        #region Public Properties

        public string GroupSetName
        {
            get { return _groupSetName; }
        }
        public List<PELMETRAToolWindowDefinition> Definitions
        {
            get { return _definitions; }
        }
        public List<PELMETRAToolWindowStateHolder> States
        {
            get { return _states; }
        }

        #endregion Properties

        #region "Indexer"

        /// <summary>Liefert die Definition eines Tool-Fensters</summary>
        /// <param name="yClassName">Klassenname des ToolWindows</param>
        public PELMETRAToolWindowDefinition this[string yClassName]
        {
            get { return this.GetDefinition(yClassName); }
        }

        #endregion

        #region "öffentliche Prozeduren"

        /// <summary>
        /// Returns the first definition with an equal ClassName, or null; PELMETRAAddDefinition
        /// accepts duplicates, so later ones with the same name are never found.
        /// </summary>
        public PELMETRAToolWindowDefinition GetDefinition(string yClassName)
        {
            foreach (PELMETRAToolWindowDefinition result in _definitions)
            {
                if (result.ClassName == yClassName)
                {
                    return result;
                }
            }
            return null;
        }

        public PELMETRAToolWindowStateHolder GetStateHolder(string yClassName)
        {
            foreach (PELMETRAToolWindowStateHolder res in _states)
            {
                if (res.ClassName == yClassName)
                {
                    return res;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetStateHolder, this never returns null: a missing holder is created with the
        /// holder's default state and appended to States.
        /// </summary>
        public PELMETRAToolWindowStateHolder EnsureStateHolder(string yClassName)
        {
            PELMETRAToolWindowStateHolder result;
            foreach (PELMETRAToolWindowStateHolder res in _states)
            {
                if (res.ClassName == yClassName)
                {
                    return res;
                }
            }
            result = new PELMETRAToolWindowStateHolder(yClassName);
            _states.Add(result);
            return result;
        }

        /// <summary>
        /// Liefert den Zustand des ToolWindows mit der angegebenen Klasse, oder nichts, wenn die Klasse
        /// nicht existiert.
        /// </summary>
        /// <param name="yClassName">Der Klassenname des ToolWindows, von dem gefragt wird.</param>
        public PELMETRAToolWindowState GetState(string yClassName)
        {
            // An undefined class yields UnKnown without creating a holder; a defined class gets a
            // holder as a side effect, so its first read returns the default state value.
            if (this[yClassName] == null)
            { // die gegebene Klasse ist nicht definiert.
                return PELMETRAToolWindowState.UnKnown;
            }
            PELMETRAToolWindowStateHolder res = EnsureStateHolder(yClassName);
            if (res != null)
            {//sollte immer da sein!
                return res.State;
            }
            else
            {
                return PELMETRAToolWindowState.UnKnown;
            }
        }

        /// <summary>
        /// Setzt den Zustand des Fensters mit der angegebenen Klasse.
        /// </summary>
        /// <param name="yClassName">Kassenname.</param>
        /// <param name="yState">Zustand des Fensters.</param>
        public void SetState(string yClassName, PELMETRAToolWindowState yState)
        {
            // Does not check that a definition exists, so holders may be made for undefined
            // classes; GetState still reports UnKnown for those.
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAToolWindows", "SetState: Class: {0} State {1}", yClassName, yState);
            PELMETRAToolWindowStateHolder res = EnsureStateHolder(yClassName);
            if (res != null)
            {
                res.State = yState;
            }
        }

        /// <summary>
        /// Liefert die Liste der ToolWindow-Definitionen, deren ToolWindows im Idle-Zustand sind.
        /// </summary>
        public IEnumerable<PELMETRAToolWindowDefinition> GetDefinitionsIdle()
        {
            // Returns a snapshot array in definition order, so later state changes don't alter it;
            // each check is a linear search of both lists.
            List<PELMETRAToolWindowDefinition> lstResult = new List<PELMETRAToolWindowDefinition>();
            foreach (PELMETRAToolWindowDefinition def in this.Definitions)
            {
                if (this.GetState(def.ClassName) == PELMETRAToolWindowState.Idle)
                {
                    lstResult.Add(def);
                }
            }
            return lstResult.ToArray();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AnyDefinitionsIdle
        {
            get
            {
                // Stops at the first idle definition; with no definitions, it is false.
                foreach (PELMETRAToolWindowDefinition def in this.Definitions)
                {
                    if (this.GetState(def.ClassName) == PELMETRAToolWindowState.Idle)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public PELMETRAToolWindowBaseControl PELMETRAGetToolWindowControlByClassName(string yClassName)
        {

            PELMETRAToolWindowControlEventArgs args = new PELMETRAToolWindowControlEventArgs(yClassName);
            this.RaiseGetToolWindowControlByClassName(this, args);
            // A handler that leaves Control null makes this method return null without touching
            // any definition.
            if (args.Control != null)
            {
                // The definition is imported before Size is set, so Size reflects PreferredSize
                // after the import.
                args.Control.ToolWindowDefinition.ImportFrom(this[args.ClassName]);
                args.Control.Size = args.Control.ToolWindowDefinition.PreferredSize;
            }
            return args.Control;
        }

        /// <summary>
        /// Takes the tooltip text before the header, the reverse of the definition constructor; the
        /// call below passes each value to its matching constructor parameter.
        /// </summary>
        public PELMETRAToolWindowDefinition PELMETRAAddDefinition
          (string yClassName,
          string yCaption,
          string yImageKeyName,
          string yToolTipText,
          string yToolTipHeader,
          Size yPreferredSize,
          bool yUseJITContent)
        {

            PELMETRAToolWindowDefinition def =
              new PELMETRAToolWindowDefinition(yClassName, yCaption, yImageKeyName, yToolTipHeader, yToolTipText, yPreferredSize, yUseJITContent);
            return PELMETRAAddDefinition(def);
        }
        public PELMETRAToolWindowDefinition PELMETRAAddDefinition
          (PELMETRAToolWindowDefinition yDefinition)
        {

            // Appends without a duplicate check and returns the instance passed in.
            _definitions.Add(yDefinition);
            return yDefinition;
        }
        #endregion


    }
}

using System;

namespace CALNETEC.Common.BelbeDorJSON
{
    using CALNETEC.Common.MarkupLanguage;

    /// <summary>
    /// Abstrakter Basis-Handler zum annehmen Objeke vom Typ IJSONArraySequentialSink
    /// </summary>
    [Serializable]
    public abstract class JSONReaderArraySequentialSinkFactory : MarshalByRefWithLifetimeManagement
    {
        /// <summary>
        /// Erstellt eine Verarbeitung als Objekt eines Array-Ereignistyps.
        /// </summary>
        /// <param name="yArrayToken">Token der Klasse JSONTokenBase</param>
        /// <returns></returns>
        public abstract IJSONArraySequentialSink CreateArraySequentialSink(JSONTokenBase yArrayToken);
    }

    /// <summary>
    /// Handler zum annehmen Objeke vom Typ IJSONArraySequentialSink
    /// </summary>
    [Serializable]
    public class JSONReaderArrayHandler : JSONReaderArraySequentialSinkFactory
    {
        /// <summary>
        /// Read by the sink's IsTransparent at call time, so changes after the sink is created take
        /// effect.
        /// </summary>
        bool _transparent;
        Action _startAction;
        Action<JSONValueBase> _handleAction;
        Action _endAction;
        ArraySink _sink;

        /// <summary>
        /// Konstruktor des Array-Handlers.
        /// </summary>
        /// <param name="yValueHandler">Delegat, welcher aufgerufen wird, wenn ein Element im Array verarbeitet wird.</param>
        /// <param name="yStartOfArrayHandler">Wird als erste Methode aufgerufen bevor der Vorgang des Ereignisaktionstyps Array beginnt.</param>
        /// <param name="yEndOfArrayHandler">Wird als letzte Methode aufgerufen nachdem der Vorgang des Ereignisaktionstyps Array beendet wurde.</param>
        public JSONReaderArrayHandler(Action<JSONValueBase> yValueHandler, Action yStartOfArrayHandler = null, Action yEndOfArrayHandler = null)
            : base()
        {
            // All three delegates are optional. A null one is skipped when its event arrives.
            _startAction = yStartOfArrayHandler;
            _handleAction = yValueHandler;
            _endAction = yEndOfArrayHandler;
        }

        /// <summary>
        /// Zerstört diese Instanz im Arbeitsspeicher.
        /// </summary>
        /// <param name="yInDispose">Legt fest, ob die Freigabe durch die Dispose-Methode der Schnitztstelle IDispose ausgelöst wird.</param>
        protected override void Dispose(bool yInDispose)
        {
            // The base is released first, then the sink.
            base.Dispose(yInDispose);

            if (this._sink != null)
                this._sink.Dispose();
            this._sink = null;
        }

        /// <summary>
        /// Erstellt eine Verarbeitung als Objekt eines Array-Ereignistyps.
        /// </summary>
        /// <param name="yArrayToken">Token der Klasse JSONTokenBase</param>
        /// <returns></returns>
        public override IJSONArraySequentialSink CreateArraySequentialSink(JSONTokenBase yArrayToken)
        {
            // A handler hands out at most one sink. Every later call returns null, because _sink
            // is reset only in Dispose.
            if (this._sink == null)
            {
                _sink = new ArraySink(this);
                return _sink;
            }
            else
                return null;
        }

        /// <summary>
        /// Legt fest, ob die Weitervererbung der Verarbeitung investgiert wurde.
        /// </summary>
        public bool Transparent
        {
            get { return _transparent; }
            set { _transparent = value; }
        }

        /// <summary>
        /// Array-Ereignistyp
        /// </summary>
        class ArraySink : MarshalByRefWithLifetimeManagement, IJSONArraySequentialSink
        {
            JSONReaderArrayHandler _parent;

            /// <summary>
            /// The sink keeps a back reference to the handler and reads its delegates through it on
            /// every call.
            /// </summary>
            public ArraySink(JSONReaderArrayHandler parent)
                : base()
            {
                this._parent = parent;
            }

            protected override void Dispose(bool yInDispose)
            {
                base.Dispose(yInDispose);

                // After disposal the callbacks do nothing, since each checks _parent first.
                this._parent = null;
            }

            public void StartOfArray()
            {
                // The null checks skip absent handlers and calls made after disposal.
                if (this._parent != null)
                    if (this._parent._startAction != null)
                        this._parent._startAction();
            }

            public void HandleArrayValue(JSONValueBase yValue)
            {
                if (this._parent != null)
                    if (this._parent._handleAction != null)
                        this._parent._handleAction(yValue);
            }

            public void EndOfArray()
            {
                if (this._parent != null)
                    if (this._parent._endAction != null)
                        this._parent._endAction();
            }

            public bool IsTransparent
            {
                get { return this._parent.Transparent; }
            }
        }
    }
}

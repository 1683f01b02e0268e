using System;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Die Laufzeitkonfiguration einer <see cref="PELMETRABaseForm"/>; abgeleitete Formen
    /// liefern ihre eigene Ableitung über OnCreatePELMETRAFormConfig.
    /// </summary>
    [Serializable]
    public class PELMETRABaseFormConfig
    {
        /// <summary>
        /// Die Elternform der Konfiguration.
        /// </summary>
        [NonSerialized]
        protected PELMETRABaseForm _parent;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PELMETRABaseFormConfig"/> Klasse.
        /// </summary>
        /// <param name="yParent">Die Elternform.</param>
        public PELMETRABaseFormConfig(PELMETRABaseForm yParent)
        {
            _parent = yParent;
        }

        /// <summary>
        /// Gibt die Elternform der Konfiguration zurück.
        /// </summary>
        public PELMETRABaseForm Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Der Aktualisierungstimer der Form: Active startet bzw. stoppt ihn mit IntervalMS,
        /// die Form ruft dann OnPELMETRARefreshTimerElapsed auf.
        /// </summary>
        [Serializable]
        public class RefreshTimerConfig
        {
            [NonSerialized]
            private PELMETRABaseForm _parent;
            private bool _active;
            private int _intervalMS = 1000;

            public RefreshTimerConfig(PELMETRABaseForm yParent)
            {
                _parent = yParent;
            }

            public int IntervalMS
            {
                get { return _intervalMS; }
                set { _intervalMS = value; }
            }

            public bool Active
            {
                get { return _active; }
                set
                {
                    _active = value;
                    if (_active)
                        _parent.PELMETRAStartRefreshTimer(_intervalMS);
                    else
                        _parent.PELMETRAStopRefreshTimer();
                }
            }
        }

        private RefreshTimerConfig _refreshTimer;

        public RefreshTimerConfig RefreshTimer
        {
            get
            {
                if (_refreshTimer == null)
                    _refreshTimer = new RefreshTimerConfig(_parent);
                return _refreshTimer;
            }
        }
    }
}

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Wizards
{
    /// <summary>
    /// Der PELMETRAWizardPageEventContext wird bei den Eventdelegaten für die Seiten bei JEDEM Event verwendet. Eigenschaften Dispose und IsValid kennzeichnen, ob das Event noch gilt. Ist der Zustand ungültig, darf der Inhalt des Context inklusiver vorhandener Außeninstanzen nicht mehr verwendet werden, da dies zu unbedachten Zeiteffekten führt.
    /// </summary>
    public class PELMETRAWizardPageEventContext : MarshalByRefWithLifetimeManagement
    {
        /// <summary>
        /// All fields are reset in Dispose, so after disposal the pages read as null, Direction as
        /// Unknow and EventTyp as Undefined.
        /// </summary>
        private PELMETRAWizardPage _page;
        private PELMETRAWizardPage _nextPage;
        private PELMETRAWizardDirection _direction;
        private PELMETRAWizardPageEventType _eventTyp;

        internal PELMETRAWizardPageEventContext(PELMETRAWizardPage yPage, PELMETRAWizardPage yNextPage, PELMETRAWizardDirection yDirection, PELMETRAWizardPageEventType yEventTyp)
        {
            _page = yPage;
            _nextPage = yNextPage;
            _direction = yDirection;
            _eventTyp = yEventTyp;
        }

        /// <summary>
        /// The base is disposed first, then the references are dropped, so that later access cannot
        /// reach the pages.
        /// </summary>
        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            _page = null;
            _nextPage = null;
            _direction = PELMETRAWizardDirection.Unknow;
            _eventTyp = PELMETRAWizardPageEventType.Undefined;
        }

        /// <summary>
        /// False once the context is disposed; callers check this before they read ActivePage or
        /// NextPage.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !IsDisposed;
            }
        }

        public PELMETRAWizardPage ActivePage
        {
            get { return _page; }
        }

        public PELMETRAWizardPage NextPage
        {
            get { return _nextPage; }
        }

        public PELMETRAWizardDirection Direction
        {
            get { return _direction; }
        }

        public PELMETRAWizardPageEventType EventTyp
        {
            get { return _eventTyp; }
        }
    }
}

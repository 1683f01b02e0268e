using System;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
    /// <summary>
    /// Übergibt beim Ereignis das betroffene Dockingfenster
    /// </summary>
    [Serializable()]
    public class PELMETRADockingHostFormEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the host form the event concerns; it may be null when the parameterless
        /// constructor is used.
        /// </summary>
        private PELMETRADockingHostForm _hostForm;

        /// <summary>
        /// Übergibt beim Ereignis das betroffene Dockingfenster
        /// </summary>
        /// <param name="yHostForm"></param>
		public PELMETRADockingHostFormEventArgs(PELMETRADockingHostForm yHostForm)
            : this()
        {
            _hostForm = yHostForm;
        }

        /// <summary>
        /// New-Operator überladen
        /// </summary>
		public PELMETRADockingHostFormEventArgs()
            : base()
        { }

        /// <summary>
        /// Das betroffene Dockingfenster
        /// </summary>
        public PELMETRADockingHostForm HostForm
        {
            get { return _hostForm; }
            set { _hostForm = value; }
        }
    }
}

/*
 * Holds a docking host container and an optional tab label, which defaults to null, as one
 * serializable object for drag-and-drop. The name it reports is the container's Name, so a null
 * container fails on that read.
 */
using System;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
    [Serializable]
    public class PELMETRADockingDragDropDescriptor
    {
        private PELMETRADockingHostContainer _container;
        private PELMETRADockingTabLabel _tabLabel;

        public PELMETRADockingDragDropDescriptor(PELMETRADockingHostContainer yContainer, PELMETRADockingTabLabel yTabLabel = null)
        {
            _container = yContainer;
            _tabLabel = yTabLabel;
        }

        public string Name
        {
            get { return _container.Name; }
        }

        public PELMETRADockingHostContainer Container
        {
            get { return _container; }
        }

        public PELMETRADockingTabLabel TabLabel
        {
            get { return _tabLabel; }
        }

    }


}

/*
 * Extension methods that pass a form's load, show and close to each control returned by
 * E2XGetControlsRecursive that implements IE2KParentFormEventsConsumer, handing over the form.
 * Nothing here subscribes to form events, so callers invoke these methods themselves at the right
 * moment.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms
{
    public static class PELMETRAParentFormEventsProvider
    {
        public static void E2XCallEventConsumersParentFormLoad(this Form f)
        {
            foreach (Control c in f.E2XGetControlsRecursive())
            {
                if (c is IE2KParentFormEventsConsumer consumer)
                {
                    consumer.OnParentFormLoad(f);
                }
            }
        }

        public static void E2XCallEventConsumersParentFormShow(this Form f)
        {
            foreach (Control c in f.E2XGetControlsRecursive())
            {
                if (c is IE2KParentFormEventsConsumer consumer)
                {
                    consumer.OnParentFormShow(f);
                }
            }
        }

        public static void E2XCallEventConsumersParentFormClose(this Form f)
        {
            foreach (Control c in f.E2XGetControlsRecursive())
            {
                if (c is IE2KParentFormEventsConsumer consumer)
                {
                    consumer.OnParentFormClose(f);
                }
            }
        }
    }
}

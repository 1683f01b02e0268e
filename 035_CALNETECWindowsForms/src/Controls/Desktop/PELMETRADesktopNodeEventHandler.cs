/*
 * Handler for events that pass a PELMETRADesktopNodeEventArgs along with their sender.
 */
using System;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    public delegate void PELMETRADesktopNodeEventHandler(object sender, PELMETRADesktopNodeEventArgs e);
}

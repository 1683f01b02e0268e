/*
 * Event arguments that carry a selected string. Being HandledEventArgs, they let a handler mark
 * the event handled, and because Selected is writable, a handler can also replace the string.
 */
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
    public delegate void PELMETRAStringSelectedEventHandler(object sender, PELMETRAStringSelectedEventArgs e);

    public class PELMETRAStringSelectedEventArgs : HandledEventArgs
    {
        private string _selected;

        public PELMETRAStringSelectedEventArgs(string ySelected) => this._selected = ySelected;

        public string Selected
        {
            get => this._selected;
            set => this._selected = value;
        }
    }
}

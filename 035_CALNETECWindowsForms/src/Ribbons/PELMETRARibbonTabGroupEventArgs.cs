using System;

namespace CALNETEC.Windows.Forms.Ribbons
{

	//
	//  KLASSE			:	PELMETRARibbonTabGroupEventArgs
	//	AUFGABE			:	Ermöglicht es beim Senden eines Ereignisses per EventArgs erweiterte Parameter zu übergeben
	//
	[Serializable]
	public class PELMETRARibbonTabGroupEventArgs : EventArgs
	{

		private PELMETRARibbonTabGroup _tabGroup;

		/// <summary>
		/// Wraps the tab group the event refers to; it is fixed at construction and exposed
		/// read-only, so handlers cannot swap it.
		/// </summary>
		public PELMETRARibbonTabGroupEventArgs(PELMETRARibbonTabGroup yTabGroup)
		{
			_tabGroup = yTabGroup;
		}

		public PELMETRARibbonTabGroup TabGroup
		{
			get { return _tabGroup; }
		}


	}

}

/*
 * Container contract to single-select one of its buttons by String name.
 */
using System;

namespace CALNETEC.Windows.Forms.Ribbons
{
	public interface IE2KRibbonButtonContainer
	{
		void SingleSelectButton (String yName);
	}
}

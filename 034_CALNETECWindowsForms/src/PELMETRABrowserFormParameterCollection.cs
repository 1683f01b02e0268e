using System;
using System.Collections;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Form parameters keyed by element ID, in the order they were added. The indexer adds a new
	/// parameter for an ID it does not know yet, so reading the page can fill any ID it meets.
	/// </summary>
	[Serializable]
	public class PELMETRABrowserFormParameterCollection : CollectionBase
	{
		public PELMETRABrowserFormParameter this[string yID]
		{
			get
			{
				foreach (PELMETRABrowserFormParameter lPar in List)
				{
					if (lPar.ID == yID)
					{
						return lPar;
					}
				}
				PELMETRABrowserFormParameter lNew = new PELMETRABrowserFormParameter(yID);
				List.Add(lNew);
				return lNew;
			}
		}
	}
}

/*
 * Declares two members: one creates a PELMETRAWebClientEx for a given distinguisher, the other
 * configures an existing instance.
 */
using System.Diagnostics.CodeAnalysis;

namespace CALNETEC.Common.WCF
{
	#region [ Interface(s) ]

	public interface IWebClientPoolParent
	{
		PELMETRAWebClientEx CreateWebClient(PELMETRAWebClientEx.PELMETRAWebClientDistinguisher yDisti);

		void ConfigureWebClientInstance(PELMETRAWebClientEx yWebClient);
	}
	#endregion
}

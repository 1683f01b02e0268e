using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Diagnostics
	{
	/// <summary>
	/// Usage-Log der Oberfläche; angezeigt wird es im <see cref="PELMETRAFormUsageLog"/>.
	/// </summary>
	public class PELMETRAUsageLog : PELMETRADiagnoseLogBase
		{
		protected override PELMETRABaseForm OnPELMETRACreateLogForm()
			{
			return new PELMETRAFormUsageLog(this);
			}
		}
	}

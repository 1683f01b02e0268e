using System;

namespace CALNETEC.Common
{
	#region Erweiterungen für Progress

	public static class ProgressExtensions
	{
		/// <summary>Diese Methode importiert in das aktuelle Progress-Objekt die Eigenschaften eines anderen.</summary>
		/// <param name="yOther">Ein anderes Progress-Objekt als Datenquelle.</param>
		public static void Import(this IProgress yProgress, IProgress yOther)
		{
			// Only status, counts and ID are copied. The percent range of yProgress stays
			// unchanged. A null target is ignored.
			if (yProgress == null)
				return;

			yProgress.Status = yOther.Status;
			yProgress.SubStatus = yOther.SubStatus;
			yProgress.MaxCountL = yOther.MaxCountL;
			yProgress.CountL = yOther.CountL;
			yProgress.VorgangID = yOther.VorgangID;
		}

		/// <summary>Diese Methode setzt im als Parameter übergebenen IProgressSink eine Fortschrittsinformation, indem es das aktuelle Objekt importiert.</summary>
		/// <remarks>
		/// <para>Falls die Klasse dieses aktuellen Objektes den Attributehandler implementiert, wird die Methode entsprechend anders arbeiten.
		/// Beispielsweise wird, wenn das Progress-Objekt den Attribut-Handler implementiert, der zum Interface IProgress gehörige Interceptor
		/// zum Einsatz kommen.</para>
		/// </remarks>
		/// <param name="yPSink">Das IProgressSink-Objekt, an dem die aktuelle Fortschrittsinformation gesetzt werden soll.</param>
		public static void PELMETRASetProgress(this IProgress yProgress, IProgressSink yPSink)
		{
			// A null progress or sink is ignored. Exceptions from the sink are logged and not
			// passed on, so a failing receiver does not abort the running job.
			if (yProgress == null || yPSink == null)
				return;

			try
			{
				yPSink.SetProgress(yProgress);
			}
			catch (Exception fe)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}",new Exceptions.ExceptionInfo(fe));
			}
		}

		/// <summary>
		/// Same behaviour with the arguments swapped, for calling on the sink.
		/// </summary>
		public static void PELMETRASetProgress(this IProgressSink yPSink, IProgress yProgress)
		{
			if (yProgress == null || yPSink == null)
				return;

			try
			{
				yPSink.SetProgress(yProgress);
			}
			catch (Exception fe)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new Exceptions.ExceptionInfo(fe));
			}
		}
	}

	#endregion
}

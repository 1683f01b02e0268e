/*
 * Defines a schedule action argument type that does nothing: its action definition has no assembly
 * and no class name.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.FRD.Data;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Infos;

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	/// <summary>
	/// Eine Aktion, die nichts macht.
	/// </summary>
	[Serializable]
	[Category("Leer-Aktion")]
	[Description("Diese Aktion führt keine Aktion durch und steht für KEINE Aktion.")]
	public class NothingToDoActionArgs : ScheduleActionArgs
	{
		public NothingToDoActionArgs()
		{
			// Both names are set to empty strings, so this definition names no assembly or class.
			this.ActionDefintion.AssemblyName = String.Empty;
			this.ActionDefintion.FullClassName = String.Empty;
		}
	} // end class NothingToDoActionArgs
}

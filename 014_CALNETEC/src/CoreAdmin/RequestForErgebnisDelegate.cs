/*
 * Defines a serializable parameterless callback type that returns an Ergebnis.
 */
using System;
using System.Security.Policy;
using System.Runtime.Remoting;
using CALNETEC.Common;

namespace CALNETEC.CoreAdmin
{
	[Serializable]
	public delegate Ergebnis RequestForErgebnisDelegate();
}

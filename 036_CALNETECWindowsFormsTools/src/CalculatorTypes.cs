using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools
{
	// Types of the calculator control, named by the calculator interfaces and event handler
	// delegates of this library. The calculator itself is not in the product, so none of them
	// carries data here.

	/// <summary>
	/// The actions of the calculator's buttons.
	/// </summary>
	public enum CalcActions
	{
	}

	/// <summary>
	/// The value held by the calculator engine.
	/// </summary>
	public class CalculatorValue
	{
	}

	public class CalculatorButtonEventArgs : EventArgs
	{
	}

	public class CalculatorClosingEventArgs : CancelEventArgs
	{
	}

	public class CalculatorLayoutTypeChangedEventArgs : EventArgs
	{
	}

	public class CalculatorStyleChangedEventArgs : EventArgs
	{
	}

	public class CalculatorValueCalculatedEventArgs : EventArgs
	{
	}
}

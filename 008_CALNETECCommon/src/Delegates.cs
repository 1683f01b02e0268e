using System;

namespace CALNETEC.Common.Delegates
{
	/// <summary>
	/// Allgemeine Delegates, mit denen ein Wert übergeben (Teller) oder geholt (Getter) wird,
	/// z. B. für Control.Invoke auf den Thread der Oberfläche.
	/// </summary>
	public delegate void BoolTellerDelegate(bool yValue);
	public delegate void IntTellerDelegate(int yValue);
	public delegate void StringTellerDelegate(string yValue);

	public delegate bool BoolGetterDelegate();
	public delegate int IntGetterDelegate();
	public delegate string StringGetterDelegate();
	public delegate Guid GuidGetterDelegate();
	public delegate System.Windows.Forms.DialogResult DialogResultGetterDelegate();
}

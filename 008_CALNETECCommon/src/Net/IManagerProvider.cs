/*
 * Disposable lookup of manager objects by name, by interface type or by class type.
 */
namespace CALNETEC.Common.Net
{
	using System;

	public interface IManagerProvider : IDisposable
	{
		object this[string yName] { get; }

		object GetManagerByInterface(Type yType);
		object GetManagerByClass(Type yType);
 	}
}

using System;

namespace CALNETEC.Documentation
{
	/// <summary>
	/// Marks a type or member as internal to the library, so that it is left out of the
	/// generated class reference. It has no effect at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
	public sealed class DocumentationExcludeAttribute : Attribute
	{
	}
}

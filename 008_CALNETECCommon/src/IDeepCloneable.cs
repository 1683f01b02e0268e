namespace CALNETEC.Common
{
	public interface IDeepCloneable
	{
		/// <summary>
		/// Returns the deep copy as object, so callers cast it to the concrete type.
		/// </summary>
		object CloneDeep();
	}
}

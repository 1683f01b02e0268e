using System;

namespace CALNETEC.Common
{
	public interface ICloneImportable : ICloneable
	{
		/// <summary>
		/// Takes state back from an object obtained earlier through Clone.
		/// </summary>
		void ImportFromClone(object yClone);
	}

}

using System;

namespace CALNETEC.Update.Data
{
	/// <summary>
	/// stellt in einem ~Info-Objekt alle Informationen zu einem Update bereit
	/// </summary>
	[Serializable]
	public class UpdateDependencyInfo
	{
		/// <summary>
		/// The only way to build an instance, as the constructor is private; the values cannot
		/// change afterwards.
		/// </summary>
		internal static UpdateDependencyInfo CreateDependencyInfo(
			Guid yNeededUpdateId,
			string yNeededUpdateName)
		{
			UpdateDependencyInfo ret = new UpdateDependencyInfo();
			ret._neededUpdateId = yNeededUpdateId;
			ret._neededUpdateName = yNeededUpdateName;
			return ret;
		}

		private Guid _neededUpdateId = Guid.Empty;
		private string _neededUpdateName = String.Empty;
		
		private UpdateDependencyInfo()
		{
		}

		public Guid NeededUpdateId
		{
			get
			{
				return _neededUpdateId;
			}
		}

		public string NeededUpdateName
		{
			get
			{
				return _neededUpdateName;
			}
		}

		/// <summary>
		/// Two infos are equal when both the id and the name match; for other types this falls back
		/// to reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj is UpdateDependencyInfo)
			{
				UpdateDependencyInfo info = (UpdateDependencyInfo)obj;
				return info._neededUpdateId==_neededUpdateId
					&& info._neededUpdateName==_neededUpdateName;
			}
			else
				return base.Equals (obj);
		}

		/// <summary>
		/// Hash codes are derived from the id and the name, so two equal infos hash alike and
		/// hash-based containers will find them.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = _neededUpdateId.GetHashCode();
			if(_neededUpdateName != null)
				hash ^= _neededUpdateName.GetHashCode();
			return hash;
		}
	}
}

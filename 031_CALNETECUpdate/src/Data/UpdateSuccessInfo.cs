/*
 * Holds the outcome of an update for one database: its unique name, when it was performed and a
 * status. Instances come only from the internal factory, which fills all three fields; afterwards
 * only the status can change, through SetStatus. Equality compares name and status but ignores the
 * date.
 */
using System;

using CALNETEC.Update.Shared;

namespace CALNETEC.Update.Data
{
	[Serializable] 
	public class UpdateSuccessInfo
	{
		#region --- factory ---
		
		internal static UpdateSuccessInfo CreateUpdateSuccessInfo(string yDBUniqueName, DateTime yDatum, UpdateSuccessStatus yStatus)
		{
			UpdateSuccessInfo oInfo = new UpdateSuccessInfo(); 
			oInfo._dbUniqueName = yDBUniqueName;
			oInfo._performed    = yDatum;
			oInfo._status       = yStatus;
			return oInfo;
		}
		#endregion factory

		private string				_dbUniqueName = String.Empty;
		private DateTime			_performed    = DateTime.MinValue;
		private UpdateSuccessStatus _status       = UpdateSuccessStatus.Error;
		
		private UpdateSuccessInfo()
		{}

		public void SetStatus(UpdateSuccessStatus yStatus)
		{
			_status = yStatus;
		}
		
		#region --- properties ---
	
		public DateTime Performed
		{
			get
			{
				return _performed;
			}
		}

		public UpdateSuccessStatus Status
		{
			get
			{
				return _status;
			}
		}

		public string DbUniqueName
		{
			get
			{
				return _dbUniqueName;
			}
		}
	

		#endregion properties

		#region --- Object Overrides ---

		public override bool Equals(object obj)
		{
			if (obj is UpdateSuccessInfo)
			{
				UpdateSuccessInfo typObj = (UpdateSuccessInfo) obj;

				// The name comparison here is case-sensitive, unlike the lookups in
				// UpdateSuccessInfoCollection.
				return (typObj._dbUniqueName == _dbUniqueName && typObj._status == _status);
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion --- Object Overrides ---
	}
}

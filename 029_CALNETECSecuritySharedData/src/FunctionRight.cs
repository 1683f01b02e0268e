using System;
using CALNETEC.FRD.Data;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Eine FunctionRightDefinition zusammen mit dem Stand der Gewährung und Verweigerung
	/// für eine SecurityIdentity.
	/// </summary>
	[Serializable]
	public class FunctionRight : FunctionRightDefinition
	{
		private bool _isGranted=false;
		private bool _isDenied=false;

		public FunctionRight(FunctionRightDefinition yDefinition) : base(yDefinition)
		{
		}

		/// <summary>
		/// Das Recht ist gewährt; eine Verweigerung wird getrennt in IsDenied gehalten.
		/// </summary>
		public bool IsGranted
		{
			get
			{
				return _isGranted;
			}
			set
			{
				_isGranted=value;
			}
		}

		public bool IsDenied
		{
			get
			{
				return _isDenied;
			}
			set
			{
				_isDenied=value;
			}
		}
	}
}

/*
 * Declares a list navigator that moves in a direction, reports whether it can, signals position
 * changes, raises SetObjectByID with an item Guid, and can end its connection.
 */
#region Using Directives
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Windows.Forms.ListNavigation {
	/// <summary>
	/// Delegate zum Verpflichten der setObjectByID Methode.
	/// </summary>
	public delegate void PELMETRANavigationSetObjectByIdHandler( Guid yItemID );

	public interface IE2KListNavigator {
		event EventHandler ItemPositionChanged;
		event PELMETRANavigationSetObjectByIdHandler SetObjectByID;

		bool Navigate( PELMETRANavigationDirection yDirection );
		bool CanNavigate( PELMETRANavigationDirection yDirection );
		void TerminateConnection();
	}

}

/*
 * Supplies the data holders, form ID and per-session user and workstation names that a
 * last-session display needs; each name lookup is keyed by a session Guid.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.GroupControls;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	public interface IE2KLastSessionInfoProvider {
		UniversalDataHolderBase[] GetResponsibleDataholders();
		Guid GetFormID();
		string GetUserName( Guid ySessionID );
		string GetUserFullName( Guid ySessionID );
		string GetWorkStationName( Guid ySessionID );
	}

}

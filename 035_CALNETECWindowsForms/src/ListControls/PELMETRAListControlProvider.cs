/*
 * Declares how an object exposes its list control, and how components receive config and settings
 * changes live, each identified by a name and a value.
 */
#region Using Directives
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {
	public interface IE2KListControlProvider {
		PELMETRAListControl ListControl { get; }
	}

	public interface IE2KListControlConfigAware {
		void LiveApplyConfigChanges( string configItem, Object value );
	}

	public interface IE2KListControlSettingsAware {
		void LiveApplySettingsChanges( string settingsItem, Object value );
	}
}

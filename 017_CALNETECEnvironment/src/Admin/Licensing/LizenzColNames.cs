/*
 * Static properties hold the column names of the tables in the license DataSet. Each getter
 * returns a fixed string, so code that reads or writes a column can name it through the property
 * rather than a literal. The holder and assignment tables each have a key column of the same name.
 */
using System;

namespace CALNETEC.Environment.Admin.Licensing
{
	/// <summary>
	/// Spaltennamen der Tabellen im Lizenz-DataSet (siehe LizenzTabNames); sie heißen wie die
	/// Spalten der Lizenz-Tabellen in der Datenbank.
	/// </summary>
	public static class LizenzColNames
	{
		public static string TabValidationValidUntil	{ get { return "ValidUntil"; } }

		public static string TabHolderID				{ get { return "ID"; } }
		public static string TabHolderName				{ get { return "Name"; } }
		public static string TabHolderDemoStart			{ get { return "DemoStart"; } }

		/// <summary>
		/// Returns the same "ID" text as TabHolderID, here for the assignment table.
		/// </summary>
		public static string TabAssignmentID			{ get { return "ID"; } }
		public static string TabAssignmentHolderID		{ get { return "HolderID"; } }
		public static string TabAssignmentItemID		{ get { return "ItemID"; } }
		public static string TabAssignmentMaxUsers		{ get { return "MaxUsers"; } }
		public static string TabAssignmentUsageFrom		{ get { return "UsageFrom"; } }
		public static string TabAssignmentUsageUntil	{ get { return "UsageUntil"; } }
		public static string TabAssignmentParameters	{ get { return "Parameters"; } }
		public static string TabAssignmentCanDeactivate	{ get { return "CanDeactivate"; } }
		public static string TabAssignmentDeactivated	{ get { return "Deactivated"; } }
	}
}

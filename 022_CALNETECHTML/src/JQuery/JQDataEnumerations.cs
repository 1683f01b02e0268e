using System;

namespace CALNETEC.HTML.JQuery
{
	/// <summary>
	/// JQuer Mobile Versions
	/// </summary>
	[Serializable()]
	public enum JQMVersion
	{
		/// <summary>
		/// Members carry implicit values in declaration order. Since the type is serializable,
		/// inserting or reordering members shifts the stored values of later members.
		/// </summary>
		V1_3_1,
		V1_3_2,
		V1_4_5
	}

	/// <summary>
	/// JQuery Mobile Object Roles
	/// </summary>
	[Serializable()]
	public enum JQDataRole
	{
		/// <summary>
		/// Values follow declaration order, so add new roles at the end to keep the existing
		/// numbers of serialized values.
		/// </summary>
		button,
		collapsible,
		collapsible_set,
		content,
		controlgroup,
		fieldcontain,
		footer,
		header,
		list_divider,
		listview,
		none,
		noRole,
		page,
		popup,
		slider
	}

	/// <summary>
	/// JQuery Mobile data:rel
	/// </summary>
	[Serializable()]
	public enum JQDataRel
	{
		none,
		back,
		dialog,
		external,
		popup
	}

	/// <summary>
	/// JQuery Mobile data:theme
	/// </summary>
	[Serializable()]
	public enum JQDataTheme
	{
		/// <summary>
		/// The theme letters are used as they stand. New members belong at the end, so existing
		/// values keep their numbers.
		/// </summary>
		a, b, c, d, e, f
	}

	/// <summary>
	/// JQuery Mobile data:icons
	/// </summary>
	[Serializable()]
	public enum JQDataIcon
	{
		noIcon,
		home, delete, plus,
		arrow_u, arrow_d,
		check,
		gear,
		grid,
		star,
		custom,
		arrow_r, arrow_l,
		minus, refresh,
		forward,back,
		alert, info,
		search,
		bars,
		edit
	}

	/// <summary>
	/// JQuery Mobile data:iconpos
	/// </summary>
	[Serializable()]
	public enum JQDataIconPos
	{
		bottom, left, notext, right, top
	}

	/// <summary>
	/// JQuery Mobile data:transition
	/// </summary>
	[Serializable()]
	public enum JQDataTransition
	{
		none, fade, flip, flow, pop, slide, slidedown, slidefade, slideup, turn
	}
}

/*
 * Carries the control that triggered an RTF box operation, such as a drop-down, label, ribbon
 * button or context-menu item, along with a name and an optional tag. Handlers can mark it handled
 * through HandledEventArgs. Most constructors use yItemName when it is not "" and otherwise fall
 * back to the source's own name. Tag conversions are delegated to PELMETRATaggedObject.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Ribbons;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
	{
	#region E2KRTFBoxOperationItemEventArgs
	public class E2KRTFBoxOperationItemEventArgs : HandledEventArgs
		{
		private object _item = null;
		private object _tag = null;
		private string _itemName = "";

		public E2KRTFBoxOperationItemEventArgs(string yItemName) : base()
			{
			_itemName = yItemName;
			}

		/// <summary>
		/// Example: passing "" with a null drop-down gives ItemName "" and leaves Item and Tag
		/// null. An explicit null yItemName is not equal to "", so ItemName becomes null.
		/// </summary>
		public E2KRTFBoxOperationItemEventArgs(PELMETRADropDownBoxBase yDropDown, string yItemName = "")
			{
			_itemName = yItemName != "" ? yItemName : yDropDown?.Name ?? "";
			_item = yDropDown;
			Tag = yDropDown?.Tag;
			}

		public E2KRTFBoxOperationItemEventArgs(PELMETRALabel yLabel, string yItemName = "")
			{
			_itemName = yItemName != "" ? yItemName : yLabel?.Name ?? "";
			_item = yLabel;
			Tag = yLabel?.Tag;
			}

		public E2KRTFBoxOperationItemEventArgs(PELMETRARibbonButton yButton, string yItemName = "")
			{
			_itemName = yItemName != "" ? yItemName : yButton?.Name ?? "";
			_item = yButton;
			Tag = yButton?.Tag;
			}

		/// <summary>
		/// Only the label and the name are taken here, so Tag stays null.
		/// </summary>
		public E2KRTFBoxOperationItemEventArgs(PELMETRALabelEventArgs e, string yItemName = "")
			{
			_itemName = yItemName != "" ? yItemName : e.Label?.Name ?? "";
			_item = e.Label;
			}

		public E2KRTFBoxOperationItemEventArgs(PELMETRALabelStripEventArgs e, string yItemName = "")
			{
			// The fallback name comes from the event args' Name, not from the label's Name.
			_itemName = yItemName != "" ? yItemName : e.Name;
			_item = e.Label;
			_tag = e.Tag;
			}

		public E2KRTFBoxOperationItemEventArgs(PELMETRALabelStripHostEventArgs e, string yItemName = "")
			{
			_itemName = yItemName != "" ? yItemName : e.Name;
			_item = e.Label;
			_tag = e.Tag;
			}

		/// <summary>
		/// The name always comes from the button, with no override, and Tag stays null.
		/// </summary>
		public E2KRTFBoxOperationItemEventArgs(PELMETRARibbonButtonEventArgs e)
			{
			_itemName = e.Button.Name;
			_item = e.Button;
			}

		public E2KRTFBoxOperationItemEventArgs(PELMETRAContextMenuItemClickedEventArgs e)
			{
			_itemName = e.ClickedItem.Name;
			_item = e.ClickedItem;
			}


		// Properties
		public string ItemName => _itemName;
		public object Item => _item;
		public PELMETRALabel Label => _item as PELMETRALabel;
		/// <summary>
		/// Returns null when Item is null or is not a T. Label does the same for PELMETRALabel.
		/// </summary>
		public T ItemAs<T>() where T : Control => _item is T ? _item as T : null;
		public object Tag
			{
			get => _tag;
			set => _tag = value;
			}
		public Guid TagAsID => PELMETRATaggedObject.GetTagAsID(Tag);
		public string TagAsString => PELMETRATaggedObject.GetTagAsString(Tag);
		public T GetTagAs<T>() => PELMETRATaggedObject.GetTagAs<T>(Tag, default(T));
		public T GetTagAs<T>(T yDefault) => PELMETRATaggedObject.GetTagAs(Tag, yDefault);
		}
	#endregion
	}

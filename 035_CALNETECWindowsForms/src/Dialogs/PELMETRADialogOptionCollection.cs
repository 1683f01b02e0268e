/*
 * An ordered list of dialog options that holds check boxes and radio buttons side by side. The
 * typed views CheckBoxes and RadioButtons filter the list anew on every read, and the counts are
 * built on them. ImportFrom appends another collection's options, either as the same instances or
 * as serialized deep copies. Radio-button exclusivity is not kept on adding; it is set only by
 * PELMETRACheckSingleRadioButton.
 */
using System;
using System.Collections.Generic;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Dialogs
{
	//-------------------------------------------------------
	//  Sammlung von PELMETRADialogOptions, die selbst CheckBoxes und RadioButtons sein können
	//-------------------------------------------------------
	[Serializable]
	public	class	PELMETRADialogOptionCollection
	{
		private	List<PELMETRADialogOption>   _innerList = new List<PELMETRADialogOption>();

		//-------------------------------------------
		public	PELMETRADialogOptionCollection(params PELMETRADialogOption[] yOptions)
		{
		    _innerList.AddRange(yOptions);
		}

		//-------------------------------------------
		public	PELMETRADialogOptionCollection(PELMETRADialogOptionCollection yOther, bool yClone = false  )
		{
		    // The list starts empty here, so the import makes this a copy of yOther.
		    ImportFrom( yOther, yClone );
		}

		//-------------------------------------------
		public void  ImportFrom(PELMETRADialogOptionCollection yOther , bool yClone = false  )
		{
		    // Appends without clearing. With yClone false both collections share the option
		    // objects, so setting ResultChecked through one shows in the other. With yClone true
		    // the copies come from serialization, which the [Serializable] options allow.
		    if (yClone)
		    {
		        _innerList.AddRange(DeepCloner.CloneWithSerialize(yOther.InnerList.ToArray()));
		    }
            else
		    {
                _innerList.AddRange(yOther.InnerList.ToArray());
		    }
		}
		//-------------------------------------------
		public	void  PELMETRAAddOptionCheckBox(PELMETRADialogOptionCheckBox yOption)
		{
			_innerList.Add(yOption);
		}

		//-------------------------------------------
		public	void  PELMETRAAddOptionCheckBox(string yQuestion, bool yDefaultChecked)
		{
			_innerList.Add(new PELMETRADialogOptionCheckBox(yQuestion, yDefaultChecked));
		}

		//-------------------------------------------
		public	void  PELMETRAAddOptionRadioButton(PELMETRADialogOptionRadioButton yOption)
		{
			_innerList.Add(yOption);
		}

		//-------------------------------------------
		public	void  PELMETRAAddOptionRadioButton(string yQuestion, bool yDefaultChecked)
		{
			_innerList.Add(new PELMETRADialogOptionRadioButton(yQuestion, yDefaultChecked));
		}

		//-------------------------------------------
		public	int	 Count
		{
			get {  return	_innerList.Count;  }
		}

		//-----------------------------------------------------
		public	int	 CountCheckBoxes
		{
			// Each read builds a fresh filtered array just to take its length.
			get {  return	CheckBoxes.Length;  }
		}

		//-----------------------------------------------------
		public	int	 CountRadioButtons
		{
			get {  return	RadioButtons.Length;  }
		}

		//-----------------------------------------------------
		public	PELMETRADialogOptionCheckBox[] CheckBoxes
		{
			get 
			{  
			   // The returned array is new on every read, so changing it does not change the
			   // collection, but its elements are the stored option instances.
			   List<PELMETRADialogOptionCheckBox>  anCheckBoxes = new List<PELMETRADialogOptionCheckBox>();
			   foreach (PELMETRADialogOption anOption in _innerList)
			   {
				   if (anOption is PELMETRADialogOptionCheckBox checkBox)
				   {
					   anCheckBoxes.Add(checkBox);
				   }
			   }
   			  return	anCheckBoxes.ToArray();  
			}
		}

		//-----------------------------------------------------
		public	PELMETRADialogOptionRadioButton[] RadioButtons
		{
			get 
			{  
			   List<PELMETRADialogOptionRadioButton>  anRadioButtons = new List<PELMETRADialogOptionRadioButton>();
			   foreach (var option in _innerList)
			   {
				   if (option is PELMETRADialogOptionRadioButton radioButton)
				   {
					   anRadioButtons.Add(radioButton);
				   }
			   }
			   return	anRadioButtons.ToArray();  
			}
		}
		//-----------------------------------------------------
		public	void    PELMETRACheckSingleRadioButton(PELMETRADialogOptionRadioButton yOption)
		{
			// Every radio button is written: true only for the one equal to yOption, false for all
			// others. If yOption is null or not in the list, all end unchecked. Check boxes are
			// left as they are.
			foreach (var option in _innerList)
			{
				if (option is PELMETRADialogOptionRadioButton radioButton)
				{
					radioButton.ResultChecked = radioButton.Equals(yOption);
				}
			}
		}
		//-----------------------------------------------------
		public List<PELMETRADialogOption> InnerList
		{
			// Returns the live list, so callers can add or remove options directly.
			get { return _innerList; }
		}
	}
}

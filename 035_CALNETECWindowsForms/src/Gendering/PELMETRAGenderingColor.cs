/*
 * Keeps the registry of gendering data stores and the two routines that rewrite text through them.
 * PELMETRAGenderingEngine holds one static collection of PELMETRAGenderingDataStore objects keyed
 * by Guid. Each store lazily builds its terms, roles and instances dictionaries from its own ID.
 * GenderPlainText and GenderRTFText walk a store's instances against a set of role changes and put
 * the term's text for the new sex, case and number in place of each matching instance; the RTF
 * variant also resets highlight colors according to the option flags. A label offering a menu of
 * named colors sits alongside.
 */
using System;
using System.Collections.Generic;

using CALNETEC.Windows.Forms.Labels;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using System.Drawing;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Gendering
{
    [Serializable()]
    public class PELMETRAGenderingColor
    {
    }

    [Serializable()]
    public class PELMETRAGenderingColorSelectionLabel : PELMETRALabelWithMenu
    {
        public PELMETRAGenderingColorSelectionLabel()
        {
            // Adds one menu item per color, using the color name as both item name and text and
            // painting the item background in that color, so the user picks by sight.
            foreach (Color aColor in GetKnownColors())
            {
                PELMETRAMenuItem aMenuItem = this.PELMETRAAddItem(aColor.Name, aColor.Name, Shortcut.None, "", PELMETRASeparator.No,"");
                aMenuItem.BackColor = aColor;
            }


        }
        /// <summary>
        /// Walks every KnownColor value and keeps only the named web-style colors; system colors
        /// such as window or control colors are dropped because they depend on the desktop theme.
        /// </summary>
        List<Color> GetKnownColors()
        {
            List<Color> result = new List<Color>();
            foreach (KnownColor aKnownColor in Enum.GetValues(typeof(KnownColor)))
            {
                Color aColor = Color.FromKnownColor(aKnownColor);
                if (aColor.IsKnownColor && !(aColor.IsSystemColor))
                {
                    result.Add(aColor);
                }
            }

            return result;
        }
    }

    public static class PELMETRAGenderingEngine
    {
        [Serializable()]
        public class PELMETRAGenderingDataStoreCollection
        {
            /// <summary>
            /// Stores are looked up by Guid through IIDTaintedList, which keys each store by its
            /// IIDTaintedObject.ID, that is its DataStoreID.
            /// </summary>
            private IDTaintedList<PELMETRAGenderingDataStore> _liste = new IDTaintedList<PELMETRAGenderingDataStore>();

            private Guid _currentDataStoreID = Guid.Empty;
            /// <summary>
            /// While no current ID has been set, the first store added counts as current.
            /// </summary>
            public PELMETRAGenderingDataStore Current
            {
                get
                {
                    if (this._currentDataStoreID == Guid.Empty)
                    {
                        return this._liste[0];
                    }
                    else
                    {
                        return this._liste[this._currentDataStoreID];
                    }
                }
                set
                {
                    // Only the ID is kept, so Current resolves the store anew from the list on
                    // each read.
                    this.SetCurrent(value.DataStoreID);
                }
            }

            public void SetCurrent(Guid yDataStoreID)
            {
                this._currentDataStoreID = yDataStoreID;
            }

            public PELMETRAGenderingDataStore Add(Guid yDataStoreID)
            {
                PELMETRAGenderingDataStore result = new PELMETRAGenderingDataStore(yDataStoreID);
                this._liste.Add(result);
                return result;
            }

            public void Remove(Guid yDataStoreID)
            {
                this._liste.RemoveByID(yDataStoreID);
            }

            public PELMETRAGenderingDataStore this[Guid yDataStoreID]
            {
                get
                {
                    return this._liste[yDataStoreID];
                }
            }
        }

        /// <summary>
        /// Static, so every caller in the application domain shares one set of data stores; the
        /// side bar control resolves its store here by ID.
        /// </summary>
        static PELMETRAGenderingDataStoreCollection _dataStores = new PELMETRAGenderingDataStoreCollection();
        public static PELMETRAGenderingDataStoreCollection DataStores
        {
            get
            {
                return _dataStores;
            }
        }

        /// <summary>
        /// Each instance's Index and EndIndex are offsets into the text. A splice shifts only the
        /// text after it, so offsets stay valid only for instances that lie earlier in the text;
        /// this relies on the reversed order of GetInstancesReverse.
        /// </summary>
        public static string GenderPlainText(string yText, PELMETRAGenderingDataStore yDataStore, IEnumerable<PELMETRARoleChange> yRoleChanges)
        {
            string result = yText;
            List<PELMETRATermInstance> instancesReverse = new List<PELMETRATermInstance>(yDataStore.InstanceDictionary.GetInstancesReverse());
            foreach (PELMETRATermInstance tiLoop in instancesReverse)
            {



                foreach (PELMETRARoleChange aRoleChange in yRoleChanges)
                {
                    if (aRoleChange.MatchesInstanceRoleAndIsDifferent(tiLoop))
                    {
                        // Example: in "Der Lehrer kommt" an instance with Index 4 and EndIndex 10
                        // gives preText "Der " and restText " kommt" (Substring(10, 16 - 10)), so
                        // the new text "Lehrerin" yields "Der Lehrerin kommt".
                        string preText = result.Substring(0, tiLoop.Index);
                        string restText = result.Substring(tiLoop.EndIndex, result.Length - tiLoop.EndIndex);

                        // Text must hold at least one character; if the original word starts upper
                        // case, the replacement is passed through StringHelpers.Proper to keep
                        // that.
                        bool isUpperCase = Char.IsUpper(tiLoop.Text,0);


                        string newText = tiLoop.InstanceTerm.GetTextForInstance(aRoleChange.ChangeTo.Sex, tiLoop.Case, aRoleChange.ChangeTo.Number);
                        if (isUpperCase)
                        {
                            newText = StringHelpers.Proper(newText);
                        }
                        result = preText + newText + restText;

                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Edits the RTF inside an off-screen rich text box so that replacing selected ranges keeps
        /// the surrounding formatting. The same reverse walk as in GenderPlainText keeps the
        /// remaining offsets valid after a replacement.
        /// </summary>
        public static string GenderRTFText(string yRTF, PELMETRAGenderingDataStore yDataStore, IEnumerable<PELMETRARoleChange> yRoleChanges, PELMETRAGenderingOptions yOptions)
        {
            using (PELMETRARichTextBox baseTextBox = new PELMETRARichTextBox())
            {
            baseTextBox.Rtf = yRTF;
            List<PELMETRATermInstance> instancesReverse = new List<PELMETRATermInstance>(yDataStore.InstanceDictionary.GetInstancesReverse());
            foreach (PELMETRATermInstance tiLoop in instancesReverse)
            {
                bool isChanged = false;
                foreach (PELMETRARoleChange aRoleChange in yRoleChanges)
                {
                    if (aRoleChange.MatchesInstanceRoleAndIsDifferent(tiLoop))
                    {
                        baseTextBox.SelectionStart = tiLoop.Index;
                        baseTextBox.SelectionLength = tiLoop.Length;
                        // The options are bit flags: when LeaveColorChanged is not set, a replaced
                        // instance loses its highlight and gets a white background.
                        if ((yOptions & PELMETRAGenderingOptions.LeaveColorChanged) == 0)
                        {
                            baseTextBox.SelectionBackColor = Color.White;
                        }
                        // The font of the original word is read before the replacement and
                        // assigned back afterwards.
                        Font oldFont = baseTextBox.SelectionFont;
                        bool isUpperCase = Char.IsUpper(tiLoop.Text, 0);
                        string newText = tiLoop.InstanceTerm.GetTextForInstance(aRoleChange.ChangeTo.Sex, tiLoop.Case, aRoleChange.ChangeTo.Number);
                        if (isUpperCase)
                        {
                            newText = StringHelpers.Proper(newText);
                        }
                        baseTextBox.SelectedText = newText;
                        baseTextBox.SelectionFont = oldFont;
                        baseTextBox.SelectionLength = 0;
                        isChanged = true;
                    }
                }

                // Instances that no role change touched are also reset to white unless
                // LeaveColorUnChanged is set; with LeaveColorChanged alone, replaced words keep
                // their highlight while untouched ones turn white.
                if (!isChanged)
                {
                    if ((yOptions & PELMETRAGenderingOptions.LeaveColorUnChanged) == 0)
                    {
                        baseTextBox.SelectionStart = tiLoop.Index;
                        baseTextBox.SelectionLength = tiLoop.Length;
                        baseTextBox.SelectionBackColor = Color.White;
                    }

                }


            }
            // Final whitens the whole text after the loop, overriding both Leave flags.
            if ((yOptions & PELMETRAGenderingOptions.Final) == PELMETRAGenderingOptions.Final)
            {
                baseTextBox.SelectAll();
                baseTextBox.SelectionBackColor = Color.White;
            }
            // The RTF is read before the using block disposes the text box.
            return baseTextBox.Rtf;
            }
        }


    }

    /// <summary>
    /// One data store groups a term, role and instance dictionary that all share the store's Guid.
    /// </summary>
    [Serializable()]
    public class PELMETRAGenderingDataStore : IIDTaintedObject
	{
		public Guid DataStoreID
		{
			get { return _dataStoreID; }
		}

		/// <summary>
		/// Explicit interface member so the store can live in an IDTaintedList keyed by
		/// DataStoreID.
		/// </summary>
		Guid IIDTaintedObject.ID
		{
			get
			{
				return this.DataStoreID;
			}
		}

		public PELMETRAGenderingDataStore(Guid yDataStoreID)
		{
			_dataStoreID = yDataStoreID;
		}

		Guid _dataStoreID;

		PELMETRAGenderingTermsDictionary _termsDictionary;
		PELMETRAGenderingRolesDictionary _rolesDictionary;
		PELMETRAGenderingInstancesDictionary _instanceDictionary;

		public void WriteToInfoStore()
		{
			// Checks the backing fields rather than the properties, so dictionaries never accessed
			// are not created just to be written.
			if(_termsDictionary != null)
			{
				this.TermsDictionary.WriteToInfoStore();
			}
			if (_rolesDictionary != null)
			{
                RolesDictionary.WriteToInfoStore();
			}
			if (_instanceDictionary != null)
			{
				this.InstanceDictionary.WriteToInfoStore();
			}
		}

		/// <summary>
		/// Created on first access; the roles and instances dictionaries below follow the same
		/// pattern.
		/// </summary>
		public PELMETRAGenderingTermsDictionary TermsDictionary
		{
			get
			{
				if(_termsDictionary == null)
				{
					_termsDictionary = new PELMETRAGenderingTermsDictionary(_dataStoreID);
				}
				return _termsDictionary;
			}
		}

		public PELMETRAGenderingRolesDictionary RolesDictionary
		{
			get
			{
				if (_rolesDictionary == null)
				{
					_rolesDictionary = new PELMETRAGenderingRolesDictionary(_dataStoreID);
				}
				return _rolesDictionary;
			}
		}

		public PELMETRAGenderingInstancesDictionary InstanceDictionary
		{
			get 
			{
				if (_instanceDictionary == null)
				{
					_instanceDictionary = new PELMETRAGenderingInstancesDictionary(_dataStoreID);
				}
				return _instanceDictionary; 
			}
		}
	}
}

/*
 * Splits rich text into runs and records each one as an E2KRTFBoxSelectionRange with a start,
 * length, font info, font styles and alignment, held in an E2KRTFBoxSelectionRangeCollection.
 * Paragraph splitting cuts at each newline and notes each paragraph's alignment. Selection
 * splitting cuts wherever the font changes. Both splitters load RTF into a temporary
 * AdvRichTextBox and select characters there, so the caller's box keeps its own selection. Starts
 * count from the beginning of the copied fragment, not from the start of the whole document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
	{
	#region E2KRTFBoxSelectionRange
	// Used for RichTextBox Operations to retrieve a RTF textbox cleanud from empty ranges
	[Serializable]
	public class E2KRTFBoxSelectionRangeCollection
		{
		//Fields
		private List<E2KRTFBoxSelectionRange> _rangesList = new List<E2KRTFBoxSelectionRange>();

		// CTor
		public E2KRTFBoxSelectionRangeCollection()
			{ }

		/// <summary>
		/// A null array throws from List.AddRange.
		/// </summary>
		public E2KRTFBoxSelectionRangeCollection(E2KRTFBoxSelectionRange[] yRanges)
			{
			RangesList.AddRange(yRanges);
			}

		public E2KRTFBoxSelectionRangeCollection(RichTextBox yRTFBox, bool yTryOptimize = false)
			{
			RangesList.AddRange(E2KRTFBoxSelectionRange.SplitSelectionToRanges(yRTFBox, yTryOptimize).RangesList);
			}

		// Properties
		public int Count => _rangesList.Count;
		public void Add(E2KRTFBoxSelectionRange item) => _rangesList.Add(item);
		public void AddRange(IEnumerable<E2KRTFBoxSelectionRange> items) => _rangesList.AddRange(items);
		public void Clear() => _rangesList.Clear();
		public bool Contains(E2KRTFBoxSelectionRange item) => _rangesList.Contains(item);
		public IEnumerator<E2KRTFBoxSelectionRange> GetEnumerator() => _rangesList.GetEnumerator();
		public bool Remove(E2KRTFBoxSelectionRange item) => _rangesList.Remove(item);
		/// <summary>
		/// Range returns a copy as an array, while RangesList exposes the live list that the
		/// splitters fill.
		/// </summary>
		public E2KRTFBoxSelectionRange[] Range => _rangesList.ToArray();
		public List<E2KRTFBoxSelectionRange> RangesList => _rangesList;
		}

	// Range class
	[Serializable]
	public class E2KRTFBoxSelectionRange
		{
		// fields
		private int _start;
		private int _length = 0;
		private PELMETRAFontInfo _fontInfo;
		private PELMETRARichTextBoxFontStyles _fontStyles;
		private PELMETRARichTextBoxAlignmentStyles _alignmentStyles;

		/// <summary>
		/// With nothing selected, returns one zero-length range at 0 carrying the alignment at the
		/// caret. Otherwise it splits the selected RTF by paragraph.
		/// </summary>
		public static E2KRTFBoxSelectionRangeCollection SplitSelectionToParagraphRanges(AdvRichTextBox yRTFBox)
			{
			E2KRTFBoxSelectionRangeCollection aSelectionRanges = new E2KRTFBoxSelectionRangeCollection();
			if (yRTFBox.SelectionLength == 0)
				aSelectionRanges.Add(new E2KRTFBoxSelectionRange(0, 0, null, PELMETRARichTextBoxFontStyles.None, PELMETRARichTextBoxHelper.E2XToRTFAlignment(yRTFBox.SelectionAlignment)));
			else
				{
				aSelectionRanges = SplitToParagraphRanges(yRTFBox, -1, -1);
				}
			return aSelectionRanges;
			}

		/// <summary>
		/// A negative yStart uses the current selection. Otherwise the box selects from yStart for
		/// yLength characters, or to the end when yLength is 0 or less. The temporary box is then
		/// reloaded with only that fragment, so positions restart at 0.
		/// </summary>
		public static E2KRTFBoxSelectionRangeCollection SplitToParagraphRanges(RichTextBox yRTFBox, int yStart, int yLength = -1)
			{
			// generate a collection of ranges without empty spaces
			E2KRTFBoxSelectionRangeCollection aSelectionRanges = new E2KRTFBoxSelectionRangeCollection();
			using (AdvRichTextBox aRTFBox = new AdvRichTextBox())
				{
				// this way at first we avoid any empty ranges
				if (yStart < 0)
					aRTFBox.Rtf = yRTFBox.SelectedRtf;
				else
					{
					aRTFBox.Rtf = yRTFBox.Rtf;
					aRTFBox.Select(yStart, yLength > 0 ? yLength : int.MaxValue);
					aRTFBox.Rtf = aRTFBox.SelectedRtf;
					}
				string aContentText = aRTFBox.Text;
				E2KRTFBoxSelectionRange aRange = new E2KRTFBoxSelectionRange();
				// The first range is added before the loop, so empty text still yields one
				// zero-length range. Example: "ab\ncd" gives [0,3] and [3,2], while "ab\n" gives
				// [0,3] and a trailing [3,0].
				aSelectionRanges.Add(aRange);
				// Each '\n' closes the current range and starts a new range just after it, so the
				// newline is counted only in the range it ends.
				for (int i = 0; i < aContentText.Length; i++)
					{
					aRange.Length++;
					// Alignment is queried only while the range still has None, normally at its
					// first character.
					if (aRange.AlignmentStyles == PELMETRARichTextBoxAlignmentStyles.None)
						{
						aRTFBox.Select(i, 1);
						aRange.AlignmentStyles = PELMETRARichTextBoxHelper.E2XToRTFAlignment(aRTFBox.SelectionAlignment);
						}
					if (aContentText[i] == '\n')
						{
						aRange = new E2KRTFBoxSelectionRange(i + 1, 0, null, PELMETRARichTextBoxFontStyles.None, PELMETRARichTextBoxAlignmentStyles.None);
						aSelectionRanges.Add(aRange);
						}
					}
				}
			return aSelectionRanges;
			}

		public static E2KRTFBoxSelectionRangeCollection SplitSelectionToRanges(RichTextBox yRTFBox, bool yTryOptimize = false)
			{
			// generate a collection of ranges without empty spaces
			E2KRTFBoxSelectionRangeCollection aSelectionRanges = new E2KRTFBoxSelectionRangeCollection();
			// An empty selection returns an empty collection.
			if (yRTFBox.SelectionLength > 0)
				{
				// speed up optimization: handle as one range (check default font size for for performance/speed up reasons)
				if ((yRTFBox.SelectionFont != null) && (yRTFBox.SelectionFont.Size != 13))
					{
					if (yTryOptimize)
						{
						E2KRTFBoxSelectionRange aRangeOptimize = new E2KRTFBoxSelectionRange(0, yRTFBox.SelectionLength, new PELMETRAFontInfo(yRTFBox.SelectionFont), PELMETRARichTextBoxFontStyles.None, PELMETRARichTextBoxAlignmentStyles.None);
						aSelectionRanges.Add(aRangeOptimize);
						return aSelectionRanges;
						}
					}
				// check and separate ranges by font
				using (AdvRichTextBox aRTFBox = new AdvRichTextBox())
					{
					aRTFBox.Rtf = yRTFBox.SelectedRtf;
					// this way at first we avoid any empty ranges
					E2KRTFBoxSelectionRange aRange = new E2KRTFBoxSelectionRange();
					aSelectionRanges.Add(aRange);
					// Indices come from the original box's selected text and are assumed to line
					// up with the copy's characters.
					string aContentText = yRTFBox.SelectedText;
					PELMETRARichTextBoxHelper.E2XAccessibleObject(aRTFBox, true); // for performance reasons (AdvRichTextBox), important!!!
					for (int i = 0; i < aContentText.Length; i++)
						{
						aRTFBox.Select(i, 1);
						// Characters whose font reads null are neither counted nor allowed to
						// start a new range.
						if (aRTFBox.SelectionFont != null)
							{
							PELMETRAFontInfo aFontInfo = new PELMETRAFontInfo(aRTFBox.SelectionFont);
							// The first character with a font seeds the initial range.
							if (aRange.FontInfo == null)
								aRange.FontInfo = aFontInfo;
							if (aRange.FontInfo.EqualsFontInfo(aFontInfo))
								aRange.Length++;
							else
								{
								// The new range starts at length 1 because the current character
								// belongs to it. Example: fonts A, A, B give [0,2] with A and
								// [2,1] with B.
								aRange = new E2KRTFBoxSelectionRange(i, 1, aFontInfo, PELMETRARichTextBoxFontStyles.None, PELMETRARichTextBoxAlignmentStyles.None);
								aSelectionRanges.Add(aRange);
								}
							}
						}
					}
				}
			return aSelectionRanges;
			}

		// CTor's
		public E2KRTFBoxSelectionRange()
			{ }

		public E2KRTFBoxSelectionRange(int yStart, int yLength, PELMETRAFontInfo yFontInfo, PELMETRARichTextBoxFontStyles yFontStyles = PELMETRARichTextBoxFontStyles.None, PELMETRARichTextBoxAlignmentStyles yAlignmentStyles = PELMETRARichTextBoxAlignmentStyles.None)
			{
			Fill(yStart, yLength, yFontInfo, yFontStyles, yAlignmentStyles);
			}

		/// <summary>
		/// Overwrites all five fields, which lets the constructor and callers reuse one object.
		/// </summary>
		public void Fill(int yStart, int yLength, PELMETRAFontInfo yFontInfo, PELMETRARichTextBoxFontStyles yFontStyles = PELMETRARichTextBoxFontStyles.None, PELMETRARichTextBoxAlignmentStyles yAlignmentStyles = PELMETRARichTextBoxAlignmentStyles.None)
			{
			_start = yStart;
			_length = yLength;
			_fontInfo = yFontInfo;
			_fontStyles = yFontStyles;
			_alignmentStyles = yAlignmentStyles;
			}

		// Other
		public override string ToString()
			{
			// Example: "[3,2] <null>" when no font is set.
			return $"[{Start},{Length}] {FontInfo?.ToString() ?? "<null>"}";
			}

		// Properties
		public int Start
			{
			get => _start;
			set => _start = value;
			}

		public int Length
			{
			get => _length;
			set => _length = value;
			}

		public PELMETRAFontInfo FontInfo
			{
			get => _fontInfo;
			set => _fontInfo = value;
			}

		public PELMETRARichTextBoxFontStyles FontStyles
			{
			get => _fontStyles;
			set => _fontStyles = value;
			}

		/// <summary>
		/// Converts the stored style flags through PELMETRARichTextBoxHelper, and
		/// ToRealRichTextAlignment does the same for alignment.
		/// </summary>
		public FontStyle ToRealFontStyle()
			{
			return PELMETRARichTextBoxHelper.E2XToFontStyle(_fontStyles);
			}

		public PELMETRARichTextBoxAlignmentStyles AlignmentStyles
			{
			get => _alignmentStyles;
			set => _alignmentStyles = value;
			}

		public RichTextAlignment ToRealRichTextAlignment()
			{
			return PELMETRARichTextBoxHelper.E2XToAlignment(_alignmentStyles);
			}
		}
	#endregion
	}

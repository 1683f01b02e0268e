using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.TextBoxes;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    /// <summary>
    /// Text-Markierungsklasse
    /// </summary>
    public class E2KRTFBoxTextMarker : IDisposable
    {
		#region Properties
		private PELMETRARichTextBox _rtfBox = null;
		/// <summary>
		/// Gibt die Anzahl der markierten Stellen aus.
		/// </summary>
		public int CountMarks { get { return _results.Results.Count; } }

        /// <summary>
        /// Gibt die aktuelle Nummer der markierten Stelle aus.
        /// </summary>
        public int CurrentMarks { get { return _currentMark; } }

        /// <summary>
        /// Index into _results.Results. It is zero-based and starts at 0 even when there are no
        /// results.
        /// </summary>
        private int _currentMark = 0;

        /// <summary>
        /// Deinitialisiert die Klasse.
        /// </summary>
        public void Dispose()
		{
			this.SetRTFBox(null);
		}

		/// <summary>
		/// Prüft, ob eine Vorherige Markierung möglich ist.
		/// </summary>
		/// <returns>True, wenn eine vorherige Markierung möglich ist.</returns>
		public bool CanSelectPreviousMark()
		{
			return (this._currentMark > 0);
		}
		/// <summary>
		/// Prüft, ob eine nächste Markierung möglich ist.
		/// </summary>
		/// <returns>True, wenn eine nächste Markierung möglich ist.</returns>
		public bool CanSelectNextMark()
		{
			// With no results, Count - 1 is -1, so this returns false. With 3 results, it returns
			// true only for indexes 0 and 1.
			return (this._currentMark < this._results.Results.Count - 1);
		}
		#endregion

		#region public Functions
		/// <summary>
		/// Belegt die Box.
		/// </summary>
		public void SetRTFBox(PELMETRARichTextBox yRTFBox)
		{
			// The handler is detached from the old box before the new one is attached. This way
			// the marker never listens to two boxes, and setting the same box again does not
			// subscribe twice.
			if (_rtfBox != null)
			{
				_rtfBox.KeyUp -= _rtfBox_KeyUp;
				_rtfBox = null;
			}
			if (yRTFBox != null)
			{
				_rtfBox = yRTFBox;
				_rtfBox.KeyUp += _rtfBox_KeyUp;
			}
		}
		private void _rtfBox_KeyUp(object sender, KeyEventArgs e)
		{
			// KeyData includes modifiers, so plain F3 and Shift+F3 are told apart exactly. Ctrl+F3
			// matches neither.
			if (e.KeyData == Keys.F3)
			{
				SelectNextMark();
				return;
			}
			if (e.KeyData == (Keys.F3 | Keys.Shift))
			{
				SelectPreviousMark();
				return;
			}
		}
		/// <summary>
		/// Wählt den nächsten Markierung aus.
		/// </summary>
		public void SelectNextMark()
		{
			if (_rtfBox == null)
			{
				return;
			}
			if (this._currentMark < this._results.Results.Count - 1)
			{
				this._currentMark += 1;
				this.SelectCurrentMark();
				
				// Focus returns to the editor so the selection is shown and further F3 presses
				// reach _rtfBox_KeyUp.
				_rtfBox.Focus(); 
			}
		}
		/// <summary>
		/// Wählt den vorherigen Markierung aus.
		/// </summary>
		public void SelectPreviousMark()
		{
			if (_rtfBox == null)
			{
				return;
			}
			if (this._currentMark > 0)
			{
				this._currentMark -= 1;
				this.SelectCurrentMark();
				
				_rtfBox.Focus();
			}
		}

        /// <summary>
        /// Setzt die Markierung auf die erste Markierung zurück.
        /// </summary>
        public void ResetCurrentMark()
        {
            this._currentMark = 0;
        }

		/// <summary>
		/// Wählt die aktuelle Markierung aus.
		/// </summary>
		public void SelectCurrentMark()
		{
			if (_rtfBox == null)
			{
				return;
			}
			try
			{
				// Clamps an out-of-range index back to the first match. For example, index 4
				// against 2 results selects match 0.
				if (_currentMark >= _results.Results.Count ||
				   _currentMark < 0)
				{
					_currentMark = 0;
				}
				if (_results.AnyFound)
				{
					_rtfBox.Select(_results.Results[_currentMark].Start, _results.Results[_currentMark].Length);
					_rtfBox.PELMETRAScrollToCaret();
				}
			}
			catch (Exception exc)
			{
				DebugLogE.WriteLine(new ExceptionInfo(exc));
			}
		}

		/// <summary>
		/// Entfernt alle Markierungen.
		/// </summary>
		public void ClearSelectionMarks()
		{
			if (_rtfBox == null)
			{
				return;
			}
			try
			{
				// Repaints the whole text in the box's own BackColor, removing every yellow
				// highlight.
				_rtfBox.PELMETRASetBackColor(_rtfBox.BackColor);
			}
			catch (Exception exc)
			{
				DebugLogE.WriteLine(new ExceptionInfo(exc));
			}
		}

		#endregion
		/// <summary>
		/// Markiert alle gesuchten Texte.
		/// </summary>
		public void MarkAllSearchResults(string ySearchText)
		{
			if (_rtfBox == null)
			{
				return;
			}
			try
			{
				// The cursor and the redraw state are pushed and restored around the repaint.
				// Disposal restores them even when an exception is then caught below.
				using (new PELMETRACursorStack(_rtfBox).PushPopSection())
				{
					using (new PELMETRAUpdateStack(_rtfBox).PushPopSection())
					{
						// Old highlights are wiped in white before the new search. An empty term
						// therefore only clears and leaves the previous selection alone.
						_rtfBox.PELMETRASetBackColor(Color.White);
						if (ySearchText != "")
						{
							// _currentMark is not reset here. Whether the first selected match is
							// index 0 depends on ResetCurrentMark or the clamp in
							// SelectCurrentMark.
							this._results = CALNETEC.Windows.Forms.TextBoxes.PELMETRATextMarker.Search(_rtfBox.Text, ySearchText, _comparisionType);
							if (this._results.AnyFound)
							{
								foreach (var mark in this._results.Results)
								{
									_rtfBox.PELMETRASetBackColor(Color.Yellow, mark.Start, mark.Length);
								}
								this.SelectCurrentMark();
							}
						}
						else
						{
							this._results = new PELMETRAMarkTextResult();
							this._currentMark = 0;
						}
					}
				}
			}
			catch (Exception exc)
			{
				DebugLogE.WriteLine(new ExceptionInfo(exc));
			}
		}
		#region privates
		private PELMETRAMarkTextResult _results = new PELMETRAMarkTextResult();
        /// <summary>
        /// The search ignores case and uses invariant culture, so "abc" also finds "ABC".
        /// </summary>
        private StringComparison _comparisionType = StringComparison.InvariantCultureIgnoreCase;


		#endregion

		/// <summary>
		/// Initialisiert eine Instanz.
		/// </summary>
		public E2KRTFBoxTextMarker(PELMETRARichTextBox yRTFBox)
		{
			this.SetRTFBox(yRTFBox);
		}
	}
}

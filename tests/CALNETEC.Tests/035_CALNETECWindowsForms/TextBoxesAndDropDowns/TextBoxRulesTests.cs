/*
 * Checks text box input rules: validating text against allowed character classes with an optional
 * per-character checker, transforming dropped text, turning typed upper case into lower case,
 * cutting double values to their decimal places, and formatting durations of a day or more in
 * total hours. Small subclasses reach the protected drop and key-press handlers.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.TextBoxes;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class TextBoxRulesTests
	{
		[Fact]
		public void TheFirstCharacterOutsideTheAllowedClassesFailsUnlessTheCheckerAllowsIt()
		{
			CheckErrorListener listener = new CheckErrorListener();
			// In ab1c, the digit at index 2 is the first character outside Lower. Exactly one
			// error is recorded, and its message names that index in brackets.
			Assert.False(PELMETRATextBox.PELMETRAValidateText("ab1c", PELMETRATextBoxAllowedChars.Lower, listener));
			Assert.Equal(1, listener.CountErrors);
			Assert.Contains("[2]", listener.LastError.Message);

			Assert.True(PELMETRATextBox.PELMETRAValidateText("ab1c", PELMETRATextBoxAllowedChars.Lower | PELMETRATextBoxAllowedChars.Digit, new CheckErrorListener()));
			// The same text passes once Digit is also allowed, or when the checker callback marks
			// the digit as allowed.
			Assert.True(PELMETRATextBox.PELMETRAValidateText("ab1c", PELMETRATextBoxAllowedChars.Lower, new CheckErrorListener(),
				(s, e) => e.IsAllowedChar = e.KeyChar == '1'));
			// With None as the allowed classes, any text passes, spaces and punctuation included.
			Assert.True(PELMETRATextBox.PELMETRAValidateText("A b!", PELMETRATextBoxAllowedChars.None, new CheckErrorListener()));
		}

		/// <summary>Turns every dropped text into "X".</summary>
		private class DropTextBox : PELMETRATextBox
		{
			public void Drop(string yText)
			{
				DataObject data = new DataObject(DataFormats.Text, yText);
				OnDragDrop(new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
			}

			protected override void OnPELMETRADragDropTransformText(PELMETRATextBoxTextTransformationEventArgs yArgs)
			{
				base.OnPELMETRADragDropTransformText(yArgs);
				// The base transform runs first and its output is then overwritten: the text
				// cancel gives an empty result, and anything else gives X.
				yArgs.TextOut = yArgs.TextIn == "cancel" ? "" : "X";
			}
		}

		[Fact]
		public void ADroppedTextIsPastedAsTransformedAndAnEmptyTransformCancels()
		{
			using (DropTextBox box = new DropTextBox())
			{
				// Drag-drop handling is switched on and the handle is created before any text is
				// dropped.
				box.UseTextDragDropHandling = true;
				box.CreateControl();
				box.Drop("cancel");
				// An empty transform result leaves the box empty. The next drop is expected to
				// give a space followed by X.
				Assert.Equal("", box.Text);
				box.Drop("«Name»");
				Assert.Equal(" X", box.Text);
			}
		}

		/// <summary>Lets a test type a character.</summary>
		private class TypingTextBox : PELMETRATextBox
		{
			public char Type(char yChar)
			{
				KeyPressEventArgs args = new KeyPressEventArgs(yChar);
				OnKeyPress(args);
				// A handled key press is reported as the null character. Otherwise the key
				// character is returned, possibly changed by the handler.
				return args.Handled ? '\0' : args.KeyChar;
			}
		}

		[Fact]
		public void AnUpperCaseLetterIsTurnedIntoLowerCaseOnlyWhereLowerIsAllowed()
		{
			using (TypingTextBox box = new TypingTextBox())
			{
				box.AllowedKeyPressesTransformUpperLower = true;
				box.AllowedKeyPresses = PELMETRATextBoxAllowedChars.Lower;
				Assert.Equal('a', box.Type('A'));
				box.AllowedKeyPresses = PELMETRATextBoxAllowedChars.Digit;
				// With only Digit allowed, A is neither lowered nor accepted, so it comes back as
				// handled.
				Assert.Equal('\0', box.Type('A'));
			}
		}

		[Fact]
		public void ADoubleValueIsCutToItsDecimalPlacesWithoutLosingTheLastOne()
		{
			using (PELMETRADoubleTextBox box = new PELMETRADoubleTextBox())
			{
				box.AllowNegative = true;
				box.DoubleValue = 1.15;
				Assert.Equal(1.15, box.DoubleValue);
				box.DoubleValue = -2.3;
				Assert.Equal(-2.3, box.DoubleValue);
				// 1.239 is cut to 1.23, not rounded to 1.24. Values that already fit in two
				// places, such as 1.15 and -2.3, keep their last digit.
				box.DoubleValue = 1.239;
				Assert.Equal(1.23, box.DoubleValue);
			}
		}

		[Fact]
		public void DurationsOfADayOrMoreShowTheirTotalHours()
		{
			Assert.Equal("24:00", PELMETRATimeDropDown.TimeSpanFormatted(TimeSpan.FromHours(24), false));
			// One day, two hours and five minutes shows as 26:05. Passing true as the second
			// argument adds the seconds.
			Assert.Equal("26:05", PELMETRATimeDropDown.TimeSpanFormatted(new TimeSpan(1, 2, 5, 0), false));
			Assert.Equal("08:30:15", PELMETRATimeDropDown.TimeSpanFormatted(new TimeSpan(8, 30, 15), true));
		}
	}
}

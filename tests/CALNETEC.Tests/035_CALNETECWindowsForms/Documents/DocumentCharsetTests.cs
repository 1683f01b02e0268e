/*
 * Checks which characters the document charset accepts and how CheckCharset reports the rest to an
 * error listener. The listener collects one error per invalid character and merges runs of
 * adjacent ones into highlight sections.
 */
using CALNETEC.Windows.Forms.Documents;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class DocumentCharsetTests
	{
		[Fact]
		public void CheckCharsetRecordsEachInvalidCharAndMergesAdjacentOnesIntoSections()
		{
			PELMETRADocumentCharset charset = new PELMETRADocumentCharset();
			PELMETRADocumentCheckErrorListener listener = new PELMETRADocumentCheckErrorListener();

			Assert.False(charset.CheckCharset("a<<b<", listener));
			// In "a<<b<" the invalid '<' sits at indices 1, 2 and 4. Indices 1 and 2 merge into
			// one section with start 1 and length 2, and 4 forms its own section of length 1.
			Assert.Equal(new[] { 1, 2, 4 }, System.Array.ConvertAll(listener.Errors, e => e.Index));
			PELMETRADocumentTextSection[] sections = listener.HighLiteSections;
			Assert.Equal(2, sections.Length);
			Assert.Equal(1, sections[0].Start);
			Assert.Equal(2, sections[0].Length);
			Assert.Equal(4, sections[1].Start);
			Assert.Equal(1, sections[1].Length);

			// Adding '<' as a symbol char makes the same text pass.
			charset.AddSymbolChars("<");
			Assert.True(charset.CheckCharset("a<<b<", new PELMETRADocumentCheckErrorListener()));
		}

		[Fact]
		public void IsValidDecidesByTheFirstMatchingCategory()
		{
			PELMETRADocumentCharset charset = new PELMETRADocumentCharset();
			charset.Blanks = false;
			charset.LettersUpper = false;

			// Line breaks stay valid with Blanks off, while the space does not.
			Assert.True(charset.IsValid('\r'));
			Assert.True(charset.IsValid('\n'));
			Assert.False(charset.IsValid(' '));
			// Turning off upper-case letters leaves lower-case ones valid.
			Assert.False(charset.IsValid('A'));
			Assert.True(charset.IsValid('a'));

			// Without the punctuation category only the symbol list decides.
			Assert.True(charset.IsValid('!'));
			charset.UsePunctuations = false;
			Assert.False(charset.IsValid('!'));
			charset.AddSymbolChar('!');
			Assert.True(charset.IsValid('!'));
		}

		[Fact]
		public void DigitsFollowTheDigitsSetting()
		{
			PELMETRADocumentCharset charset = new PELMETRADocumentCharset();
			charset.Digits = false;

			// With Digits off, '5' is invalid and CheckCharset fails on a text containing it.
			Assert.False(charset.IsValid('5'));
			Assert.False(charset.CheckCharset("a5", new PELMETRADocumentCheckErrorListener()));
		}
	}
}

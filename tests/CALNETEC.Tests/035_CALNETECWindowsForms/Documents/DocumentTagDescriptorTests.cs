/*
 * Checks the static path and tag helpers of the tag descriptor and how a content descriptor
 * classifies its content. Paths are split at colons, and a backslash before a colon keeps that
 * colon inside its part.
 */
using CALNETEC.Windows.Forms.DocumentTags;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class DocumentTagDescriptorTests
	{
		[Fact]
		public void PathsSplitAtUnescapedColonsAndDropEmptyParts()
		{
			// Parts are trimmed and empty parts are dropped, and "b\:c" yields the part "b:c" with
			// the escape removed.
			Assert.Equal(new[] { "a", "b:c" }, PELMETRADocumentTagDescriptor.PathGetNormalizedParts(" a : b\\:c ::"));
			// The blank part between the colons is dropped before the parent is taken, so "a:
			// :b:c" has the parent "a:b".
			Assert.Equal("a:b", PELMETRADocumentTagDescriptor.PathGetParentPath("a: :b:c"));
			Assert.Equal("c", PELMETRADocumentTagDescriptor.PathGetLeafName("a:b:c"));
			// A path of one part has an empty parent.
			Assert.Equal("", PELMETRADocumentTagDescriptor.PathGetParentPath("a"));
			// Combining also drops the empty parts that the leading and trailing colons of ":c:"
			// would give.
			Assert.Equal("a:b:c", PELMETRADocumentTagDescriptor.PathCombinePath("a:b", ":c:"));
		}

		[Fact]
		public void JoinedPathsKeepEscapedSeparatorsInsideTheirPart()
		{
			// The normalized path keeps the backslash, so splitting it again still gives the
			// single part "b:c".
			string path = PELMETRADocumentTagDescriptor.PathNormalizePath("a:b\\:c");

			Assert.Equal(new[] { "a", "b:c" }, PELMETRADocumentTagDescriptor.PathGetNormalizedParts(path));
			// The parent keeps its escaped colon instead of being split at it.
			Assert.Equal("a:b\\:c", PELMETRADocumentTagDescriptor.PathGetParentPath("a:b\\:c:d"));
		}

		[Fact]
		public void OnlyASingleWholeHulledTagIsValidAndHullingIsIdempotent()
		{
			// A valid tag is exactly one name wrapped in « and »; two tags side by side or a bare
			// name are rejected.
			Assert.True(PELMETRADocumentTagDescriptor.IsValidTag("«Name»"));
			Assert.False(PELMETRADocumentTagDescriptor.IsValidTag("«a»«b»"));
			Assert.False(PELMETRADocumentTagDescriptor.IsValidTag("Name"));
			// Hulling a name that is already hulled leaves it unchanged.
			Assert.Equal("«Name»", PELMETRADocumentTagDescriptor.HullTagName("«Name»"));
			// The empty tag «» is skipped when the names are collected.
			Assert.Equal(new[] { "a", "b" }, PELMETRADocumentTagDescriptor.GetAllContainedTagNames("x «a» y «b» «»"));
		}

		[Fact]
		public void ContentTypeFollowsTheContent()
		{
			PELMETRADocumentTagContentDescriptor content = new PELMETRADocumentTagContentDescriptor(new PELMETRADocumentTagDescriptor());

			content.SetContentAndType(null);
			Assert.Equal(PELMETRADocumentTagContentType.NoContent, content.ContentType);

			// The upper-case {\RTF1 prefix is recognized as RTF, and the «Name» tag inside sets
			// ContainsTags.
			content.SetContentAndType(@"{\RTF1 «Name»}");
			Assert.Equal(PELMETRADocumentTagContentType.RTFText, content.ContentType);
			Assert.True(content.ContainsTags);

			content.SetContentAndType("plain");
			Assert.Equal(PELMETRADocumentTagContentType.PlainText, content.ContentType);
			Assert.False(content.ContainsTags);
		}
	}
}

/*
 * Checks the user-defined variable definitions: their XML round trip, lookup and removal through
 * nested groups, the collection of changed values as defaults, validation messages, a formatted
 * currency value, generated tag names and separators. CreateCollection builds a small tree that
 * several tests start from: a public group holding a text variable, and a local integer at the top
 * level. Each test works on its own objects.
 */
using System;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.UserDefinedVariables;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class UserDefinedVariableTests
	{
		/// <summary>A group "ADRESSE" holding the text "ORT" (default Bern), and the local integer "ANZAHL" (default 3).</summary>
		private static E2KUDVDefinitionCollection CreateCollection()
		{
			E2KUDVDefinitionCollection collection = new E2KUDVDefinitionCollection();
			E2KUDVDefinitionBase group = collection.Add(E2KUDVDefinitionBase.NewDefinition(E2KUDVDataType.Group, E2KUDVScopeType.Public));
			group.Name = "ADRESSE";
			group.AsGroup.Add(E2KUDVVariablesFactory.CreateTextVariable("ORT", "Ort:", "Bern"));
			collection.Add(E2KUDVVariablesFactory.CreateIntegerVariable("ANZAHL", "Anzahl:", "3", "", E2KUDVScopeType.Local));
			return collection;
		}

		[Fact]
		public void CollectionSurvivesXmlWithTypesScopesDefaultsAndNesting()
		{
			E2KUDVDefinitionCollection copy = new E2KUDVDefinitionCollection();
			// The collection is written to XML and loaded into a fresh one, and the copy is not
			// marked dirty after loading.
			copy.LoadFromXML(CreateCollection().WriteToXML());

			Assert.False(copy.IsDirty);
			// Lookup by tag name takes the name hulled in « and » and finds ORT inside its group.
			E2KUDVDefinitionBase ort = copy.GetDefinitionByTagName("«ORT»");
			Assert.IsType<E2KUDVTextVariable>(ort);
			Assert.Equal("Bern", ort.Value.Value);
			Assert.Equal("Ort:", ort.Caption);
			Assert.Equal(E2KUDVScopeType.Public, ort.ScopeTyp);
			// GetPath names the enclosing groups after a leading dot: ".ADRESSE" inside the group
			// and "." at the top level. Root is the collection even for a nested definition.
			Assert.Equal(".ADRESSE", ort.GetPath());
			Assert.Same(copy, ort.Root);

			E2KUDVDefinitionBase anzahl = copy.GetDefinitionByName("ANZAHL");
			Assert.True(anzahl.IsLocal);
			// The integer reads back as 3 after the round trip.
			Assert.Equal(3, anzahl.AsInteger.GetValueTypeSafe());
			Assert.Equal(".", anzahl.GetPath());
		}

		[Fact]
		public void ADefinitionInANestedGroupIsRemovedByName()
		{
			E2KUDVDefinitionCollection collection = CreateCollection();
			// RemoveByName also searches nested groups, so ORT is removed from its group, which is
			// then empty.
			collection.RemoveByName("ORT");

			Assert.Null(collection.GetDefinitionByName("ORT"));
			Assert.Equal(0, collection.GetDefinitionByName("ADRESSE").AsGroup.Count);
		}

		[Fact]
		public void OnlyChangedValuesAreKeptAsDefaultsAndCanBeAppliedAgain()
		{
			E2KUDVDefinitionCollection collection = CreateCollection();
			E2KUDVDefinitionBase ort = collection.GetDefinitionByName("ORT");
			ort.Value.Value = "Basel";

			E2KUDVDefaultValuesCollection defaults = new E2KUDVDefaultValuesCollection();
			// ImportFromDefinitions keeps only values that differ from their defaults. ORT,
			// changed to Basel, is kept, and ANZAHL, still 3, is left out.
			defaults.ImportFromDefinitions(collection);
			E2KUDVDefaultValue single = Assert.Single(defaults.Defaults);
			Assert.Equal("ORT", single.Name);
			Assert.Equal("Basel", single.Default);

			// RefreshFromDefaultValue resets ORT to its own default Bern, and applying the
			// collected defaults brings back Basel.
			ort.RefreshFromDefaultValue();
			Assert.Equal("Bern", ort.Value.Value);
			defaults.ApplyDefaultsToDefinitions(collection);
			Assert.Equal("Basel", ort.Value.Value);
		}

		[Fact]
		public void ValidationErrorsAreReportedAsText()
		{
			E2KUDVTextVariable plz = E2KUDVVariablesFactory.CreateTextVariable("PLZ", "PLZ:");
			plz.AllowEmpty = false;
			plz.MinLength = 4;

			// An empty value fails while AllowEmpty is off. "3000", four characters long, then
			// meets MinLength 4, and the error text becomes empty.
			Assert.False(plz.IsValueValid());
			Assert.Equal("Text darf nicht leer sein!", plz.GetValidationErrorValue());
			plz.SetValueTypeSafe("3000");
			Assert.True(plz.IsValueValid());
			Assert.Equal("", plz.GetValidationErrorValue());

			plz.MaxLength = 2;
			// A MaxLength of 2 below the MinLength of 4 is reported as a definition error, checked
			// apart from the value.
			Assert.Equal("Bis-Länge kleiner als Von-Länge!", plz.GetValidationErrorDefinition());
		}

		[Fact]
		public void AMaximumLengthOfZeroSetsNoUpperLimit()
		{
			E2KUDVTextVariable plz = E2KUDVVariablesFactory.CreateTextVariable("PLZ", "PLZ:");
			plz.MinLength = 4;

			// MinLength 4 with no MaxLength set gives no definition error, so a maximum of 0 sets
			// no upper limit.
			Assert.Equal("", plz.GetValidationErrorDefinition());
		}

		[Fact]
		public void ACurrencyValueReadsBackWhateverItsFormat()
		{
			E2KUDVCurrencyVariable betrag = E2KUDVVariablesFactory.CreateCurrencyVariable("BETRAG", "Betrag:");
			betrag.FormatString = "#,##0.00 €";
			// The value is set and read back under a format with grouping and a currency sign, and
			// 1234.5 comes back unchanged.
			betrag.SetValueTypeSafe(1234.5m);

			Assert.Equal(1234.5m, betrag.GetValueTypeSafe());
		}

		[Fact]
		public void NewDefinitionsMatchTheirDataTypeAndGetGeneratedTagNames()
		{
			foreach (E2KUDVDataType dataType in Enum.GetValues(typeof(E2KUDVDataType)))
			{
				// NewDefinition creates a definition of the requested type for every value of
				// E2KUDVDataType.
				Assert.Equal(dataType, E2KUDVDefinitionBase.NewDefinition(dataType, E2KUDVScopeType.Local).DataType);
			}

			E2KUDVDefinitionCollection collection = new E2KUDVDefinitionCollection();
			collection.Add(E2KUDVDefinitionBase.NewDefinition(E2KUDVDataType.Text, E2KUDVScopeType.Local));
			collection.Add(E2KUDVDefinitionBase.NewDefinition(E2KUDVDataType.Date, E2KUDVScopeType.Local)).Name = "DATUM";
			collection.Add(E2KUDVDefinitionBase.NewDefinition(E2KUDVDataType.Integer, E2KUDVScopeType.Local));
			// EnsureTagNames names unnamed definitions after their type with a three-digit
			// counter, and DATUM keeps its name. The counter runs over the generated names only,
			// so the integer gets 002 even though it is third.
			collection.EnsureTagNames();
			Assert.Equal(new[] { "TEXT001", "DATUM", "INTEGER002" }, collection.GetNames());
			// The newly named text definition gets the caption "Text:".
			Assert.Equal("Text:", collection.GetDefinitionByName("TEXT001").Caption);
		}

		[Fact]
		public void AFreeSeparatorIsKeptForUndefinedAndDroppedForFixedOnes()
		{
			E2KUDVMultiSelectionVariable selection = E2KUDVVariablesFactory.CreateMultiSelectionVariable("FARBEN", "Farben:");

			// With Undefined, the free separator " / " is kept as given.
			selection.SetSepDocument(PELMETRASpecialChars.Undefined, " / ");
			Assert.Equal(" / ", selection.GetSepDocument());

			// With the fixed Tab separator the free text is ignored: the separator becomes a tab
			// and SepDocumentOther is cleared.
			selection.SetSepDocument(PELMETRASpecialChars.Tab, " / ");
			Assert.Equal("\t", selection.GetSepDocument());
			Assert.Equal("", selection.SepDocumentOther);
		}
	}
}

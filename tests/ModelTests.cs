/*
 * Unit tests for the form model types and the text helper. They cover finding fields by name or
 * type, parsing code|name option lines, restoring a field from a copy, checking names and adding a
 * default page. All objects are built directly, with no files or processes.
 */
namespace FormGen.Tests
{
    using Xunit;

    public class ModelTests
    {
        [Fact]
        public void FieldsListFindsNamesIgnoringCaseAndTellsTypes()
        {
            FieldsList fields = new FieldsList()
            {
                new Field() { Name = "EMAIL", FieldType = FieldTypes.Email },
                new Field() { Name = "NAME", FieldType = FieldTypes.FullName }
            };

            // Lookup by name ignores case: "name" returns the same NAME instance as index 1.
            Assert.Same(fields[1], fields["name"]);
            Assert.True(fields.ContainsField("Email"));
            Assert.False(fields.ContainsField("PHONE"));
            Assert.True(fields.ContainsType(FieldTypes.Email));
            Assert.False(fields.ContainsType(FieldTypes.Calendar));
        }

        [Fact]
        public void OptionsListParsesCodeNameLinesAndSkipsOthers()
        {
            OptionsList list = new OptionsList();
            // Both CRLF and LF end lines. Only lines with exactly one bar are kept, trimmed around
            // it, so "DE | Germany" becomes DE and Germany, while "no bar here" and "a|b|c" are
            // dropped.
            list.Parse("US|United States\r\nno bar here\nDE | Germany\na|b|c\n");

            Assert.Equal(2, list.Count);
            Assert.Equal("US", list[0].Name);
            Assert.Equal("United States", list[0].Value);
            Assert.Equal("DE", list[1].Name);
            Assert.Equal("Germany", list[1].Value);

            // Parse replaces the earlier entries, and whitespace-only input leaves the list empty.
            list.Parse("   ");
            Assert.Empty(list);
        }

        [Fact]
        public void FieldCopyFromRestoresEditedFieldWithOwnOptions()
        {
            Field field = new Field() { Name = "COLOR", Caption = "Color", FieldType = FieldTypes.ComboBox, Required = true, ErrorMsg = "Pick one",
                UploadType = UploadTypes.Image, UploadDir = "uploads", MaxFileSize = 200 };
            field.Options.Add(new Option() { Name = "red", Value = "Red" });
            // The copy constructor takes the snapshot before any edits.
            Field saved = new Field(field);

            field.Name = "SHADE";
            field.FieldType = FieldTypes.TextBox;
            field.Required = false;
            field.UploadType = UploadTypes.Audio;
            field.UploadDir = "files";
            field.MaxFileSize = 5;
            field.Options[0].Value = "Crimson";
            field.Options.Add(new Option() { Name = "blue", Value = "Blue" });
            // CopyFrom restores every edited property. It replaces the options with copies of the
            // saved ones, so the added option disappears and later edits to either field's options
            // stay separate.
            field.CopyFrom(saved);

            Assert.Equal("COLOR", field.Name);
            Assert.Equal(FieldTypes.ComboBox, field.FieldType);
            Assert.True(field.Required);
            Assert.Equal("Pick one", field.ErrorMsg);
            Assert.Equal(UploadTypes.Image, field.UploadType);
            Assert.Equal("uploads", field.UploadDir);
            Assert.Equal(200, field.MaxFileSize);
            Assert.Single(field.Options);
            Assert.Equal("Red", field.Options[0].Value);
            Assert.NotSame(saved.Options[0], field.Options[0]);
        }

        [Fact]
        public void IsAlphaNumericAllowsWhitespaceOnlyWhenAsked()
        {
            // Underscores are allowed, spaces only when the flag is set, hyphens never, and an
            // empty string is rejected.
            Assert.True(Text.IsAlphaNumeric("Field_1", false));
            Assert.False(Text.IsAlphaNumeric("Field 1", false));
            Assert.True(Text.IsAlphaNumeric("Field 1", true));
            Assert.False(Text.IsAlphaNumeric("Field-1", true));
            Assert.False(Text.IsAlphaNumeric(string.Empty, true));
        }

        [Fact]
        public void AddDefaultPageAddsOnlyToEmptyList()
        {
            PagesList pages = new PagesList();
            // The first call on an empty list adds one page. The second call finds a page already
            // there and keeps the renamed one.
            pages.AddDefaultPage();
            Assert.Single(pages);

            pages[0].Title = "Contact";
            pages.AddDefaultPage();
            Assert.Single(pages);
            Assert.Equal("Contact", pages[0].Title);
        }
    }
}

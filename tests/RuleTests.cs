using System.Collections.Generic;
using System.IO;
using Xunit;

namespace QuadeRio.Tests
{
    // The rules that the conversions rest on: what is skipped, where the output goes, how it is named.
    public class RuleTests
    {
        private readonly string source = Driver.NewFolder("Box");
        private readonly string output = Driver.NewFolder("out");

        [Fact]
        public void FileThatIsNotAContactIsSkipped()
        {
            Driver.WriteEmail(Path.Combine(source, "lunch.msg"));

            List<string> texts = Driver.Convert(source, output, Driver.Html);

            Assert.Equal(Driver.Summary("strConversionDone", output), texts[0]);
            Assert.Empty(Directory.GetFiles(output, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void OutputGoesUnderTheSourceFolderNameWithItsSubfolders()
        {
            Driver.WriteContact(Path.Combine(source, "Friends", "Close", "john.msg"), "John Doe", "john@example.org");

            Driver.Convert(source + "/", output, Driver.Html);

            Assert.True(File.Exists(Path.Combine(output, "Box", "Friends", "Close", "John Doe.html")));
        }

        [Fact]
        public void NameThatExistsGetsTheFileNumber()
        {
            Driver.WriteContact(Path.Combine(source, "jane.msg"), "Jane Roe", "jane@example.org");
            Directory.CreateDirectory(Path.Combine(output, "Box"));
            File.WriteAllText(Path.Combine(output, "Box", "Jane Roe.vcf"), "kept");

            Driver.Convert(source, output, Driver.Vcf);

            Assert.Equal("kept", File.ReadAllText(Path.Combine(output, "Box", "Jane Roe.vcf")));
            Assert.Contains("FN:Jane Roe", File.ReadAllText(Path.Combine(output, "Box", "Jane Roe_0.vcf")));
        }

        [Fact]
        public void SourceFolderThatCannotBeListedShowsWhyAndWritesNothing()
        {
            List<string> texts = Driver.Convert(Path.Combine(source, "missing"), output, Driver.Mbox);

            Assert.Contains("missing", Assert.Single(texts));
            Assert.Empty(Directory.GetFileSystemEntries(output));
        }
    }
}

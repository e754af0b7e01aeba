/*
 * Each test gets a fresh source folder named Box holding one contact, Jane Roe, plus an empty
 * output folder, because xUnit creates a new instance for every test. It runs a conversion through
 * the window with Driver and checks the files written and the texts of the message boxes. Window
 * conversions land under output/Box, named after the source folder. The last test calls
 * ReadFolderStructure directly, and that writes straight into output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using iTextSharp.text.pdf;
using MimeKit;
using Xunit;
using OutlookStorage = MsgReader.Outlook.Storage;

namespace QuadeRio.Tests
{
    // One test a conversion, through the window as the program joins it.
    public class JobTests
    {
        private readonly string source = Driver.NewFolder("Box");
        private readonly string output = Driver.NewFolder("out");

        public JobTests()
        {
            Driver.WriteContact(Path.Combine(source, "jane.msg"), "Jane Roe", "jane@example.org");
        }

        /// <summary>
        /// For example, the mbox made from source folder Box is output/Box/Box.mbox.
        /// </summary>
        private string Converted(string name) => Path.Combine(output, "Box", name);

        [Fact]
        public void StartOpensTheMainWindow()
        {
            var names = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            // The timer, started before the entry point is invoked, closes each main window it
            // finds. Before closing it, the timer records the window's title and those of the
            // eight control names that occur exactly once.
            timer.Tick += (s, e) =>
            {
                foreach (frmMainControl form in Application.OpenForms.OfType<frmMainControl>().ToList())
                {
                    names.Add(form.Text);
                    names.AddRange(new[] { "txtSource", "txtOutput", "cmbFormat", "radioButton10", "radioButton11", "btnStart", "btnCancel", "lblCount" }
                        .Where(name => form.Controls.Find(name, true).Length == 1));
                    form.Close();
                }
            };
            timer.Start();
            // Invoke with null passes no arguments, so the entry point must take none.
            typeof(frmMainControl).Assembly.EntryPoint.Invoke(null, null);
            timer.Dispose();
            // Nine entries means the title plus all eight names.
            Assert.Equal(9, names.Count);
            Assert.StartsWith("QuadeRio", names[0]);
        }

        [Fact]
        public void MboxHoldsTheContactAndIsClosedAfterTheRun()
        {
            List<string> texts = Driver.Convert(source, output, Driver.Mbox);

            // Opening with FileShare.None throws if any handle on the mbox is still open, so this
            // proves the run closed the file.
            using (new FileStream(Converted("Box.mbox"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
            string mbox = File.ReadAllText(Converted("Box.mbox"));
            // One line starting with "From " means one message in the mbox, for the one contact.
            Assert.Single(Regex.Matches(mbox, "^From ", RegexOptions.Multiline));
            // The contact's name becomes the subject and its email address the recipient.
            Assert.Contains("Subject: Jane Roe", mbox);
            Assert.Contains("To: jane@example.org", mbox);
            Assert.Equal(Driver.Summary("strConversionDone", output), texts[0]);
        }

        [Fact]
        public void HtmlHasTheHeaderTableAndTheCard()
        {
            Driver.Convert(source, output, Driver.Html);

            string html = File.ReadAllText(Converted("Jane Roe.html"));
            Assert.Contains("<h1>EmailData</h1>", html);
            Assert.Contains("<td>Jane Roe</td>", html);
            // Matches the company value inside the styled cell with its exact markup, so any
            // change to that style also fails this check.
            Assert.Contains("Company Name:</strong></div></td><td><div style=\"font-family: verdana; color: rgb(0, 51, 153); font-size: 9.5pt;\"><strong>Acme Ltd", html);
        }

        [Fact]
        public void MhtmlIsAMimePageWithTheCard()
        {
            Driver.Convert(source, output, Driver.Mhtml);

            MimeMessage page = MimeMessage.Load(Converted("Jane Roe.MHTML"));
            // A multipart/related body is how the MHTML page carries the HTML together with its
            // parts.
            Assert.IsType<MultipartRelated>(page.Body);
            Assert.Contains("<strong>jane@example.org", page.HtmlBody);
            Assert.Contains("<strong>Acme Ltd", page.HtmlBody);
        }

        [Fact]
        public void VcfOneFileEachConvertsOneContactInTheDemo()
        {
            Driver.WriteContact(Path.Combine(source, "john.msg"), "John Doe", "john@example.org");

            List<string> texts = Driver.Convert(source, output, Driver.Vcf);

            // Only one card is written for the two contacts. Which contact it holds is not fixed,
            // hence the alternations below.
            string card = File.ReadAllText(Directory.GetFiles(Path.Combine(output, "Box"), "*.vcf").Single());
            Assert.StartsWith("BEGIN:VCARD\r\nVERSION:3.0\r\n", card);
            Assert.Matches("FN:(Jane Roe|John Doe)\r\n", card);
            Assert.Matches("EMAIL;TYPE=INTERNET:(jane|john)@example.org\r\n", card);
            // The boxes must come in this order: the summary first, then the demo-limit notice.
            Assert.Equal(new[] { Driver.Summary("strConversionDone", output), Driver.Strings.GetString("strDemoLimit") }, texts);
        }

        [Fact]
        public void VcfOneFileForAllGathersTheCardsInTheFolderFile()
        {
            Driver.Convert(source, output, Driver.Vcf, oneVcf: true);

            string cards = File.ReadAllText(Converted("Box.vcf"));
            Assert.StartsWith("BEGIN:VCARD", cards);
            // These lines must come in this order, each ending in CRLF: name, company, email,
            // mobile.
            Assert.Contains("FN:Jane Roe\r\nORG:Acme Ltd\r\nEMAIL;TYPE=INTERNET:jane@example.org\r\nTEL;TYPE=CELL:555-0107\r\n", cards);
            // The folder file is the only file written, with no separate card for each contact.
            Assert.Single(Directory.GetFiles(Path.Combine(output, "Box")));
        }

        [Fact]
        public void VCardTextFileStartsWithBeginAndHoldsTheCard()
        {
            Driver.Convert(source, output, Driver.VCardText);

            string cards = File.ReadAllText(Converted("Box.vcf"));
            // The first break is the platform newline and the later ones are CRLF, as the file is
            // written.
            Assert.StartsWith("BEGIN:VCARD" + Environment.NewLine + "VERSION:3.0\r\nN:Roe;Jane;;;\r\nFN:Jane Roe\r\n", cards);
            // No line break follows the final END:VCARD.
            Assert.EndsWith("\r\nEND:VCARD", cards);
            Assert.Contains("EMAIL;TYPE=INTERNET:jane@example.org", cards);
        }

        [Fact]
        public void CancelDuringTheRunShowsTheCancelText()
        {
            // With two contacts, a cancel that arrives after the first contact still leaves one to
            // skip.
            Driver.WriteContact(Path.Combine(source, "john.msg"), "John Doe", "john@example.org");

            // The click waits in the window's queue until the run lets the window handle it.
            List<string> texts = Driver.Convert(source, output, Driver.Html, beforeClick: form =>
                Driver.Find<Label>(form, "lblCount").TextChanged += (s, e) =>
                    form.BeginInvoke((Action)(() => Driver.Find<Button>(form, "btnCancel").PerformClick())));

            // A single html file shows the run stopped after the first contact.
            Assert.Equal(Driver.Summary("strConversionCancel", output), texts[0]);
            Assert.Single(Directory.GetFiles(Path.Combine(output, "Box"), "*.html"));
        }

        [Fact]
        public void ReadFolderStructureWritesTheTypesTheWindowDoesNotOffer()
        {
            // Rewrites jane.msg with an 8 by 8 JPEG photo, which gives the contact an attachment
            // to embed.
            using (var bitmap = new Bitmap(8, 8))
            using (var photo = new MemoryStream())
            {
                bitmap.Save(photo, ImageFormat.Jpeg);
                Driver.WriteContact(Path.Combine(source, "jane.msg"), "Jane Roe", "jane@example.org", photo.ToArray());
            }
            var folder = new FolderInfo();
            // Each type runs on a new window, all sharing one FolderInfo and writing straight into
            // output, not output/Box.
            foreach (int type in new[] { 0, 1, 2, 5, 6 })
            {
                using (var form = new frmMainControl())
                    form.ReadFolderStructure(0, type, folder, output, Path.Combine(source, "jane.msg"), "");
            }

            // After the five calls, the shared FolderInfo holds one item.
            Assert.Single(folder.Items);
            using (var msg = new OutlookStorage.Message(Path.Combine(output, "Jane Roe.msg")))
            {
                Assert.Equal("Jane Roe", msg.Contact.DisplayName);
                Assert.Equal("jane@example.org", msg.Contact.Email1EmailAddress);
            }
            Assert.Contains("<strong>Jane Roe", MimeMessage.Load(Path.Combine(output, "Jane Roe.eml")).HtmlBody);
            var printed = new PdfReader(Path.Combine(output, "Jane Roe.pdf"));
            Assert.True(printed.NumberOfPages > 0);
            printed.Close();
            // Type 5 embeds the contact's photo, its one attachment, in the PDF.
            var preview = new PdfReader(Path.Combine(output, "Jane Roe_preview.pdf"));
            Assert.True(preview.NumberOfPages > 0);
            // The catalog's Names dictionary carries an EmbeddedFiles entry when a file is
            // embedded. If Names is absent the chained call throws, and the test fails then as
            // well.
            Assert.NotNull(preview.Catalog.GetAsDict(PdfName.Names).GetAsDict(PdfName.Embeddedfiles));
            preview.Close();
        }
    }
}

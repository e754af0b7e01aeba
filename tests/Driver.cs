/*
 * Builds the test inputs and drives the main window in this process. Contacts and an email are
 * saved as Outlook .msg files with MsgKit into throwaway temp folders. Convert fills the window's
 * boxes, picks a format index and clicks Convert, while a timer reads and closes each message box
 * the run opens so that the click returns without a user. Summary rebuilds the closing message
 * from the window's own resources for tests to compare against. The static constructor sets PATH
 * before any window is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using MsgKit;
using MsgKit.Enums;
using QuadeRio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuadeRio.Tests
{
    // Makes the inputs and drives the main window as a user does: fill the boxes, pick the format,
    // click Convert, and close each message box, keeping its text.
    public static class Driver
    {
        /// <summary>
        /// Each value is set as cmbFormat's SelectedIndex, so the order must match the order of
        /// that list's items.
        /// </summary>
        public const int Mbox = 0, Html = 1, Mhtml = 2, Vcf = 3, VCardText = 4;

        public static readonly ResourceManager Strings = new ResourceManager(typeof(frmMainControl));

        static Driver()
        {
            // The window opens the output folder with explorer.exe, which the start command finds on PATH.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "stubs", "explorer.exe")))
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            Environment.SetEnvironmentVariable("PATH", Path.Combine(folder, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public static string NewFolder(string name)
        {
            // Each call gets its own GUID folder, with name as the last part, so a source made as
            // "Box" converts into a Box folder under the output.
            string folder = Path.Combine(Path.GetTempPath(), "quaderio-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void WriteContact(string path, string name, string email, byte[] photo = null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var sender = new Sender(string.Empty, string.Empty, AddressType.Smtp, MessageFormat.TextOnly, false, false);
            using (var contact = new Contact(sender, name, false, false))
            using (FileStream stream = File.Create(path))
            {
                contact.AddProperty(PropertyTags.PR_DISPLAY_NAME_W, name, PropertyFlags.PROPATTR_READABLE);
                contact.AddProperty(PropertyTags.PR_COMPANY_NAME_W, "Acme Ltd", PropertyFlags.PROPATTR_READABLE);
                // Name must hold at least two space-separated words. The first becomes the given
                // name and the second the surname, and a one-word name throws here.
                contact.GivenName = name.Split(' ')[0];
                contact.SurName = name.Split(' ')[1];
                contact.Email1 = new Address(email, name, AddressType.Smtp);
                contact.MobileTelephoneNumber = "555-0107";
                contact.ContactPicture = photo;
                contact.Save(stream);
            }
        }

        public static void WriteEmail(string path)
        {
            var sender = new Sender("ann@example.org", "Ann", AddressType.Smtp, MessageFormat.TextOnly, false, false);
            using (var email = new Email(sender, "Lunch"))
            using (FileStream stream = File.Create(path))
            {
                email.BodyText = "At noon.";
                email.Save(stream);
            }
        }

        // Runs one conversion and returns the texts of the message boxes it showed.
        public static List<string> Convert(string source, string output, int format, bool oneVcf = false, Action<frmMainControl> beforeClick = null)
        {
            var texts = new List<string>();
            // MessageBox shows a private form class. The text is read from that class's private
            // msgbox_text field, and the class itself, boxText.DeclaringType, is how open boxes
            // are recognised.
            FieldInfo boxText = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
                .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var form = new frmMainControl())
            using (var timer = new Timer { Interval = 50 })
            {
                form.Show();
                Find<TextBox>(form, "txtSource").Text = source;
                Find<TextBox>(form, "txtOutput").Text = output;
                Find<ComboBox>(form, "cmbFormat").SelectedIndex = format;
                Find<RadioButton>(form, "radioButton11").Checked = oneVcf;
                // Every 50 ms, each open message box has its text copied and is then closed. This
                // runs while a box is up during the click, and texts keep the order in which the
                // boxes were closed.
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType() == boxText.DeclaringType).ToList())
                    {
                        texts.Add((string)boxText.GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                beforeClick?.Invoke(form);
                // The conversion runs on this thread. The form and timer are disposed once the
                // click returns.
                Find<Button>(form, "btnStart").PerformClick();
            }
            return texts;
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // Searches all nested controls. Single throws when no control, or more than one, has
            // the name.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static string Summary(string resource, string output)
        {
            // Joins the status text, the strMSGFileFormat text and the output folder with no
            // separator between them.
            return Strings.GetString(resource) + Strings.GetString("strMSGFileFormat") + output;
        }
    }
}

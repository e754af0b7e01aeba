// Stand-in for Aspose.Email (a paid library that can't be used here): the storage members that src/
// calls, written from those calls. The mbox writer is real (mboxrd); no served package writes a
// personal-folders (PST) file, so FolderInfo only keeps the items added to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxStorageWriter : IDisposable
    {
        private static readonly Regex FromLine = new Regex("^>*From ");
        private readonly StreamWriter writer;

        protected MboxStorageWriter(string fileName, bool append)
        {
            writer = new StreamWriter(fileName, append, Encoding.ASCII) { NewLine = "\n" };
        }

        // A "From " separator line, then the message with each line that starts with ">*From " quoted
        // by one more '>', then an empty line.
        public void WriteMessage(MailMessage message)
        {
            writer.WriteLine("From MAILER-DAEMON " + message.Date.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture));
            foreach (string line in message.ToMboxText().TrimEnd('\n').Split('\n'))
                writer.WriteLine(FromLine.IsMatch(line) ? ">" + line : line);
            writer.WriteLine();
        }

        public void Dispose() => writer.Dispose();
    }

    public class MboxrdStorageWriter : MboxStorageWriter
    {
        public MboxrdStorageWriter(string fileName, bool append) : base(fileName, append)
        {
        }
    }
}

namespace Aspose.Email.Storage.Pst
{
    public class FolderInfo
    {
        public List<MapiContact> Items { get; } = new List<MapiContact>();

        // Returns the new item's id.
        public string AddMapiMessageItem(MapiContact item)
        {
            Items.Add(item);
            return Items.Count.ToString(CultureInfo.InvariantCulture);
        }
    }
}

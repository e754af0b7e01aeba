// Stand-in for Aspose.Email (a paid library that can't be used here): the mail message members that
// src/ calls, written from those calls. Reads .msg with MsgReader and .eml with MimeKit; writes EML,
// HTML and MHTML with MimeKit.
using System;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using MimeKit.Text;
using OutlookStorage = MsgReader.Outlook.Storage;

namespace Aspose.Email
{
    public enum SaveOptions
    {
        DefaultEml,
        DefaultHtml,
        DefaultMhtml
    }

    // A live view of one address list of a message.
    public class MailAddressCollection
    {
        internal readonly InternetAddressList Addresses;

        internal MailAddressCollection(InternetAddressList addresses)
        {
            Addresses = addresses;
        }

        public int Count => Addresses.Count;

        // "a@x.org, Name <b@y.org>" gives two addresses.
        public static explicit operator MailAddressCollection(string addresses)
        {
            return new MailAddressCollection(InternetAddressList.Parse(addresses));
        }

        public override string ToString() => Addresses.ToString();
    }

    public class MailMessage
    {
        private readonly MimeMessage message;
        private readonly BodyBuilder body = new BodyBuilder();

        private MailMessage(MimeMessage message)
        {
            this.message = message;
        }

        public string HtmlBody
        {
            get => body.HtmlBody;
            set => body.HtmlBody = value;
        }

        public Encoding BodyEncoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// The subject can only be read in this stub, while Aspose.Email's MailMessage also lets it
        /// be set.
        /// </summary>
        public string Subject => message.Subject;

        public MailAddressCollection From => new MailAddressCollection(message.From);

        public MailAddressCollection To
        {
            get => new MailAddressCollection(message.To);
            set
            {
                message.To.Clear();
                message.To.AddRange(value.Addresses);
            }
        }

        public MailAddressCollection CC => new MailAddressCollection(message.Cc);

        public MailAddressCollection Bcc => new MailAddressCollection(message.Bcc);

        public DateTime Date
        {
            get => message.Date.DateTime;
            set => message.Date = value;
        }

        internal AttachmentCollection Attachments => body.Attachments;

        // An .eml is read with MimeKit, anything else as an Outlook .msg with MsgReader.
        public static MailMessage Load(string fileName)
        {
            MailMessage mail;
            if (fileName.EndsWith(".eml", StringComparison.OrdinalIgnoreCase))
            {
                MimeMessage mime = MimeMessage.Load(fileName);
                mail = new MailMessage(mime);
                mail.body.HtmlBody = mime.HtmlBody;
                mail.body.TextBody = mime.TextBody;
                foreach (MimeEntity attachment in mime.Attachments)
                    mail.body.Attachments.Add(attachment);
                return mail;
            }
            // In this stub every file whose name does not end in .eml is opened as an Outlook
            // .msg, so any other format fails here. Aspose.Email's Load also reads other message
            // formats.
            using (var msg = new OutlookStorage.Message(fileName))
            {
                mail = new MailMessage(new MimeMessage());
                mail.message.Subject = msg.Subject ?? string.Empty;
                if (!string.IsNullOrEmpty(msg.Sender?.Email))
                    mail.message.From.Add(new MailboxAddress(msg.Sender.DisplayName, msg.Sender.Email));
                foreach (OutlookStorage.Recipient recipient in msg.Recipients.Where(r => !string.IsNullOrEmpty(r.Email)))
                {
                    var address = new MailboxAddress(recipient.DisplayName, recipient.Email);
                    if (recipient.Type == MsgReader.Outlook.RecipientType.Cc)
                        mail.message.Cc.Add(address);
                    else if (recipient.Type == MsgReader.Outlook.RecipientType.Bcc)
                        mail.message.Bcc.Add(address);
                    else
                        mail.message.To.Add(address);
                }
                if (msg.SentOn.HasValue)
                    mail.Date = msg.SentOn.Value.DateTime;
                mail.body.HtmlBody = msg.BodyHtml;
                mail.body.TextBody = msg.BodyText;
                foreach (OutlookStorage.Attachment attachment in msg.Attachments.OfType<OutlookStorage.Attachment>())
                    mail.body.Attachments.Add(attachment.FileName, attachment.Data);
            }
            return mail;
        }

        public void Save(string fileName, SaveOptions options)
        {
            if (options == SaveOptions.DefaultHtml)
                File.WriteAllBytes(fileName, BodyEncoding.GetBytes(HtmlBody ?? string.Empty));
            else if (options == SaveOptions.DefaultMhtml)
                Prepare(new MultipartRelated { Root = new TextPart(TextFormat.Html) { Text = HtmlBody ?? string.Empty } }).WriteTo(fileName);
            else
                Prepare(body.ToMessageBody()).WriteTo(fileName);
        }

        // The message as MIME text in 7 bits, lines ending in '\n': the form an mbox holds.
        internal string ToMboxText()
        {
            FormatOptions options = FormatOptions.Default.Clone();
            options.NewLineFormat = NewLineFormat.Unix;
            using (var stream = new MemoryStream())
            {
                Prepare(body.ToMessageBody()).WriteTo(options, stream);
                return Encoding.ASCII.GetString(stream.ToArray());
            }
        }

        // The message with this content, encoded in 7 bits.
        private MimeMessage Prepare(MimeEntity content)
        {
            message.Body = content;
            message.Prepare(EncodingConstraint.SevenBit);
            return message;
        }
    }
}

// Stand-in for Aspose.Email (a paid library that can't be used here): the printing members that src/
// calls, written from those calls. Prints a message's headers and HTML body to a PDF with iTextSharp.
using System.Net;
using NReco.PdfGenerator;

namespace Aspose.Email.Printing
{
    public enum MessageFormattingFlags
    {
        None
    }

    public enum PrintFormat
    {
        Pdf
    }

    public class MailPrinter
    {
        public MessageFormattingFlags FormattingFlags { get; set; }

        public void Print(MailMessage message, string fileName, PrintFormat format)
        {
            string headers = "<table>"
                + Row("From", message.From.ToString())
                + Row("To", message.To.ToString())
                + Row("Subject", message.Subject)
                + Row("Date", message.Date.ToString())
                + "</table>";
            HtmlToPdfConverter.WritePdf(headers + message.HtmlBody, fileName);
        }

        private static string Row(string name, string value)
        {
            return "<tr><td><b>" + name + ":</b></td><td>" + WebUtility.HtmlEncode(value) + "</td></tr>";
        }
    }
}

// Stand-in for NReco.PdfGenerator (not served here): renders an HTML file into a PDF with
// iTextSharp's HtmlWorker instead of wkhtmltopdf. HtmlWorker needs well-formed tags, so AngleSharp
// first reads the page as a browser does (closing what the page leaves open) and writes it back.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AngleSharp.Html.Parser;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;

namespace NReco.PdfGenerator
{
    public class HtmlToPdfConverter
    {
        // coverHtml: a cover page before the document; none is drawn here.
        public void GeneratePdfFromFile(string htmlFilePath, string coverHtml, string outputPdfFilePath)
        {
            WritePdf(File.ReadAllText(htmlFilePath), outputPdfFilePath);
        }

        internal static void WritePdf(string html, string pdfPath)
        {
            var page = new HtmlParser().ParseDocument(html);
            // A picture whose file is missing is left out, as a browser leaves its place blank.
            foreach (var image in page.Images.Where(i => !File.Exists(i.GetAttribute("src"))).ToList())
                image.Remove();
            html = page.DocumentElement.OuterHtml;
            // HtmlWorker takes a table width in points or percent only: a width in pixels spans the
            // page, as a browser engine shrinks a wide page to fit.
            html = Regex.Replace(html, "width=\"\\d+px\"", "width=\"100%\"");
            using (FileStream stream = File.Create(pdfPath))
            {
                var document = new Document(PageSize.A4);
                PdfWriter.GetInstance(document, stream);
                document.Open();
                foreach (IElement element in HtmlWorker.ParseToList(new StringReader(html), new StyleSheet()))
                    document.Add(element);
                document.Close();
            }
        }
    }
}

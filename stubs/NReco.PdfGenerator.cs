// Stand-in for NReco.PdfGenerator (not served here): renders an HTML file into a PDF with
// iTextSharp's HtmlWorker instead of wkhtmltopdf.
using System.IO;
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

// Stand-in for the DevExpress WPF controls: the rich edit control, its document formats and its invalid-format event.
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml;
using System.Xml.Linq;
using DevExpress.XtraRichEdit;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat
    {
        PlainText,
        Rtf,
        OpenXml
    }

    public class RichEditInvalidFormatExceptionEventArgs : EventArgs
    {
        public RichEditInvalidFormatExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}

namespace DevExpress.Xpf.RichEdit
{
    /// <summary>
    /// A RichTextBox that loads plain text, RTF and .docx text. Content that cannot be read raises
    /// InvalidFormatException and leaves the current document in place.
    /// </summary>
    public class RichEditControl : RichTextBox
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        public event EventHandler<RichEditInvalidFormatExceptionEventArgs> InvalidFormatException;

        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            FlowDocument document = new FlowDocument();
            TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
            try
            {
                switch (format)
                {
                    case DocumentFormat.Rtf:
                        range.Load(stream, DataFormats.Rtf);
                        break;
                    case DocumentFormat.OpenXml:
                        range.Text = ReadOpenXmlText(stream);
                        break;
                    default:
                        range.Text = new StreamReader(stream, Encoding.UTF8, true).ReadToEnd();
                        break;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IOException
                                       || ex is InvalidOperationException || ex is XmlException)
            {
                InvalidFormatException?.Invoke(this, new RichEditInvalidFormatExceptionEventArgs(ex));
                return;
            }

            Document = document;
        }

        /// <summary>
        /// Takes word/document.xml from the package and returns the text of its paragraphs, one per line.
        /// </summary>
        private static string ReadOpenXmlText(Stream stream)
        {
            using (Package package = Package.Open(stream, FileMode.Open, FileAccess.Read))
            using (Stream part = package.GetPart(new Uri("/word/document.xml", UriKind.Relative)).GetStream())
            {
                return string.Join(Environment.NewLine, XDocument.Load(part).Descendants(W + "p").Select(p =>
                    string.Concat(p.Descendants().Select(e => e.Name == W + "t" ? e.Value : e.Name == W + "tab" ? "\t" : ""))));
            }
        }
    }
}

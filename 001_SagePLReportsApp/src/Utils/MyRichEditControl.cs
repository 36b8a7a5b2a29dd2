/*
 * Loads a stored document's bytes into a DevExpress rich edit control once the control is loaded.
 * The document comes from the control's Tag, and its extension picks the format. RichTextBoxHelper
 * registers a string attached property, DocumentXaml, that binds two-way by default, and
 * MyRichEditControl adds a plain string dependency property, BindingText.
 */
using System.IO;
using System.Windows;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using Sage.PL.Reports.Model.Documentation;
using Sage.PL.Reports.Common;

namespace Sage.PL.Reports.App.Utils
{
    public class RichTextBoxHelper : DependencyObject
    {
        public static string GetDocumentXaml(DependencyObject obj)
        {
            return (string)obj.GetValue(DocumentXamlProperty);
        }
        
        public static readonly DependencyProperty DocumentXamlProperty = DependencyProperty.RegisterAttached
            (
                "DocumentXaml", 
                typeof(string), 
                typeof(RichEditControl), 
                new FrameworkPropertyMetadata("", 
                        FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, 
                        (obj, e) => { }
                    )
            );
    }

    public class MyRichEditControl : RichEditControl
    {
        public MyRichEditControl()
        {
            this.Loaded += OnLoaded;
        }


        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            MyRichEditControl c = sender as MyRichEditControl;
            if (c != null)
            {
                c.InvalidFormatException += EditControlOnInvalidFormatException;

                // Nothing is loaded unless Tag holds a DocumentBase whose Picture bytes are not
                // null.
                if (c.Tag is DocumentBase document && document.Picture != null)
                {
                    Stream stream = GlobalFunctions.ByteArrayToStream(document.Picture);
                    // Rewinds to the start so LoadDocument reads the whole byte array.
                    stream.Seek(0, SeekOrigin.Begin);

                    // ToUpper makes the match ignore case, so ".docx" and ".Docx" both load as
                    // OpenXml. An extension not listed here loads nothing. XML loads as plain
                    // text, so its markup is shown literally.
                    switch (document.Extension.ToUpper())
                    {
                        case ".TXT":
                        case ".INI":
                            c.LoadDocument(stream, DocumentFormat.PlainText);
                            break;
                        case ".DOCX":
                        case ".DOC":
                            c.LoadDocument(stream, DocumentFormat.OpenXml);
                            break;
                        case ".RTF":
                            c.LoadDocument(stream, DocumentFormat.Rtf);
                            break;
                        case ".XML":
                            c.LoadDocument(stream, DocumentFormat.PlainText);
                            break;
                    }
                }
            }
        }

        private void EditControlOnInvalidFormatException(object sender,
            RichEditInvalidFormatExceptionEventArgs e)
        {
        }

        public string BindingText
        {
            get { return (string)GetValue(BindingTextProperty); }
            set { SetValue(BindingTextProperty, value); }
        }

        public static readonly DependencyProperty BindingTextProperty =
            DependencyProperty.Register("BindingText", typeof(string), typeof(MyRichEditControl), new PropertyMetadata(null));
    }
}

// Stand-in for the MdXaml WPF library, written from its callers (ChatUI.xaml and ChatUI.xaml.cs
// in 001_AlreFenUI): a flow document viewer that shows its Markdown as one plain paragraph, so
// the text can be selected and copied (Ctrl+A, Ctrl+C) as ChatUI's copy and export do.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MdXaml
{
    public class MarkdownScrollViewer : FlowDocumentScrollViewer
    {
        public static readonly DependencyProperty MarkdownProperty = DependencyProperty.Register(
            "Markdown", typeof(string), typeof(MarkdownScrollViewer), new PropertyMetadata(null, OnMarkdownChanged));

        private readonly Paragraph paragraph = new Paragraph();

        public MarkdownScrollViewer()
        {
            Document = new FlowDocument(paragraph);
        }

        public string Markdown
        {
            get => (string)GetValue(MarkdownProperty);
            set => SetValue(MarkdownProperty, value);
        }

        private static void OnMarkdownChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var paragraph = ((MarkdownScrollViewer)sender).paragraph;
            paragraph.Inlines.Clear();
            paragraph.Inlines.Add(new Run((string)e.NewValue));
        }
    }
}

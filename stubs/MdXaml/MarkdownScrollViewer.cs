// Stand-in for the MdXaml WPF library, written from its callers (ChatUI.xaml and ChatUI.xaml.cs
// in 001_AlreFenUI): a scroll viewer that shows its Markdown as plain, wrapped text.
using System.Windows;
using System.Windows.Controls;

namespace MdXaml
{
    public class MarkdownScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty MarkdownProperty = DependencyProperty.Register(
            "Markdown", typeof(string), typeof(MarkdownScrollViewer), new PropertyMetadata(null, OnMarkdownChanged));

        private readonly TextBlock textBlock = new TextBlock { TextWrapping = TextWrapping.Wrap };

        public MarkdownScrollViewer()
        {
            Content = textBlock;
        }

        public string Markdown
        {
            get => (string)GetValue(MarkdownProperty);
            set => SetValue(MarkdownProperty, value);
        }

        private static void OnMarkdownChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((MarkdownScrollViewer)sender).textBlock.Text = (string)e.NewValue;
        }
    }
}

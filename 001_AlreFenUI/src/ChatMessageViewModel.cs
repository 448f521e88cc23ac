using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace AlreFen.UI
{
    /// <summary>
    /// The content of a chat entry. ChatText and ThinkingText grow while an answer streams, so
    /// the bound values raise PropertyChanged.
    /// </summary>
    public class ChatMessageViewModel : INotifyPropertyChanged
    {
        private string _chatText;
        private string _thinkingText;
        private bool _isThinkingExpanded;
        private List<string> _imageList;
        private Brush _chatForeground;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ChatText
        {
            get => _chatText;
            set
            {
                _chatText = value;
                OnPropertyChanged();
            }
        }

        public string ThinkingText
        {
            get => _thinkingText;
            set
            {
                _thinkingText = value;
                OnPropertyChanged();
            }
        }

        public bool IsThinkingExpanded
        {
            get => _isThinkingExpanded;
            set
            {
                _isThinkingExpanded = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// False once the message was stopped or taken back into the input.
        /// </summary>
        public bool Intact { get; set; }

        public MessageListItemViewModel MessageListItemViewModel { get; set; }

        public List<string> ImageList
        {
            get => _imageList;
            set
            {
                _imageList = value;
                OnPropertyChanged();
            }
        }

        public string UrlContent { get; set; }

        public string HtmlContent { get; set; }

        /// <summary>
        /// Null shows the text in black.
        /// </summary>
        public Brush ChatForeground
        {
            get => _chatForeground;
            set
            {
                _chatForeground = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Empty, so the template's ExtraContent, which shows this object, shows nothing for a text message.
        /// </summary>
        public override string ToString() => string.Empty;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

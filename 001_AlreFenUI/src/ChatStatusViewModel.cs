using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlreFen.UI
{
    /// <summary>
    /// The state of the conversation; HasChatingContent hides the examples and shows the
    /// regenerate button.
    /// </summary>
    public class ChatStatusViewModel : INotifyPropertyChanged
    {
        private bool _hasChatingContent;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool HasChatingContent
        {
            get => _hasChatingContent;
            set
            {
                _hasChatingContent = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

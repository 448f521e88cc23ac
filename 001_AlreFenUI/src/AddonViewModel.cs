/*
 * Holds the name, info text and image of the add-on tag. Each setter stores the new value and then
 * raises PropertyChanged with its own property name, so controls bound to the tag refresh. A
 * setter raises the event even when the value is unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace AlreFen.UI
{
    /// <summary>
    /// The add-on tag above the input; it changes while it shows.
    /// </summary>
    public class AddonViewModel : INotifyPropertyChanged
    {
        private string _fileName;
        private string _fileInfo;
        private ImageSource _fileImg;

        public event PropertyChangedEventHandler PropertyChanged;

        public string FileName
        {
            get => _fileName;
            set
            {
                _fileName = value;
                OnPropertyChanged();
            }
        }

        public string FileInfo
        {
            get => _fileInfo;
            set
            {
                _fileInfo = value;
                OnPropertyChanged();
            }
        }

        public ImageSource FileImg
        {
            get => _fileImg;
            set
            {
                _fileImg = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name. For example, the FileImg setter
        /// raises the event with "FileImg".
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers, no event is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

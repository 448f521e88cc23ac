using System;
using System.Collections.Generic;

namespace AlreFen.UI
{
    public class ExportImagesEventArgs : EventArgs
    {
        /// <summary>
        /// The image files to put into the document.
        /// </summary>
        public List<string> ImagePathList { get; set; }
    }
}

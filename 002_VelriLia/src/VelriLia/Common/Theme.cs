/*
 * Describes a named theme whose SubThemes list holds further Theme objects, forming a tree.
 * SubThemes stays null until it is set.
 */
using System.Collections.Generic;
namespace VelriLia.Common
{
    public class Theme
    {
        private string themeName;

        private List<Theme> subThemes;
        public string ThemeName { get => themeName; set => themeName = value; }

        public List<Theme> SubThemes
        {
            get => subThemes;
            set => subThemes = value;
        }
    }
}

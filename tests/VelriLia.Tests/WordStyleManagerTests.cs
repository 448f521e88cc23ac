using Newtonsoft.Json;
using Office.Common;
using System.IO;
using System.Linq;
using VelriLia.Common;
using VelriLia.Common.Utils;
using Xunit;

namespace VelriLia.Tests
{
    public class WordStyleManagerTests
    {
        [Fact]
        public void SavedStyleLibraryIsReadBackBesideTheDefault()
        {
            var res = Path.Combine(Static.GetRootPath(), "Res");
            var lib = JsonConvert.DeserializeObject<StyleLib>(File.ReadAllText(Path.Combine(res, "StyleLib.json")));
            lib.LibId = "test-manager-lib";
            lib.LibName = "公文";
            lib.Styles[0].WordStyles.Font.Size = 22;
            // Written as UCStyleLib.btnOK_Click writes it.
            var path = Path.Combine(res, lib.LibId);
            File.WriteAllText(path, Zip.DESEncrypt(JsonConvert.SerializeObject(lib), null));
            try
            {
                var libs = new WordStyleManager().GetStyleConfig();
                var saved = libs.Single(l => l.LibId == "test-manager-lib");
                Assert.Equal(("公文", 22), (saved.LibName, saved.Styles[0].WordStyles.Font.Size));
                Assert.Equal("默认样式", libs.Single(l => l.LibId == "default").LibName);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

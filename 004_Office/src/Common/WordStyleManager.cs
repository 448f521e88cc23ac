using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VelriLia.Common;
using VelriLia.Common.Utils;
using Word = Microsoft.Office.Interop.Word;

namespace Office.Common
{
    /// <summary>
    /// The style libraries, the shipped Res/StyleLib.json and those the style editor saved as
    /// Res/&lt;LibId&gt;, and their application to a Word document.
    /// </summary>
    public class WordStyleManager
    {
        private List<StyleLib> styleLibs;

        /// <summary>
        /// The shipped default, then every saved library (DES text, as UCStyleLib writes it); a
        /// saved library replaces the one with the same LibId. Files in Res that do not decrypt
        /// to a library named after them, such as StyleLib.json itself, are skipped.
        /// </summary>
        public List<StyleLib> GetStyleConfig()
        {
            string res = Path.Combine(Static.GetRootPath(), "Res");
            styleLibs = new List<StyleLib>
            {
                JsonConvert.DeserializeObject<StyleLib>(File.ReadAllText(Path.Combine(res, "StyleLib.json")))
            };
            foreach (string file in Directory.GetFiles(res))
            {
                try
                {
                    StyleLib lib = JsonConvert.DeserializeObject<StyleLib>(Zip.DESDecrypt(File.ReadAllText(file), null));
                    if (lib != null && lib.LibId == Path.GetFileName(file))
                    {
                        styleLibs.RemoveAll(l => l.LibId == lib.LibId);
                        styleLibs.Add(lib);
                    }
                }
                catch (Exception)
                {
                }
            }
            return styleLibs;
        }

        /// <summary>
        /// Applies the library whose LibId is styleId, out of those GetStyleConfig read (read here
        /// when it was not called). An unknown id changes nothing.
        /// </summary>
        public void ApplyStyleToDocInner(Word.Application app, string styleId)
        {
            StyleLib lib = (styleLibs ?? GetStyleConfig()).FirstOrDefault(l => l.LibId == styleId);
            if (lib != null)
            {
                ApplyStyleLibraryToDocument(app, lib);
            }
        }

        /// <summary>
        /// Sets the fonts and paragraph formats of the active document's built-in styles (each
        /// library style names its style by BaseStyle, Word's number), so every paragraph in
        /// those styles follows; then numbers the headings with a new outline list whose levels
        /// are linked to the heading styles.
        /// </summary>
        public void ApplyStyleLibraryToDocument(Word.Application app, StyleLib lib)
        {
            Word.Document doc = app.ActiveDocument;
            foreach (StyleInfo info in lib.Styles)
            {
                Word.Style style = doc.Styles[info.WordStyles.BaseStyle];
                FontInfo font = info.WordStyles.Font;
                style.Font.Name = font.Name;
                style.Font.Size = font.Size;
                style.Font.Bold = font.Bold ? 1 : 0;
                ParagraphFormat format = info.WordStyles.ParagraphFormat;
                style.ParagraphFormat.Alignment = (Word.WdParagraphAlignment)format.Alignment;
                style.ParagraphFormat.SpaceBefore = (float)format.SpaceBefore;
                style.ParagraphFormat.SpaceAfter = (float)format.SpaceAfter;
                // The library's rules 1-3 (at least, exactly, multiple) are Word's 3-5; 0, a missing
                // rule, keeps the style's spacing. A multiple is kept in lines, and Word takes points.
                if (format.LineSpacingRule >= 1 && format.LineSpacingRule <= 3)
                {
                    style.ParagraphFormat.LineSpacingRule = (Word.WdLineSpacing)(format.LineSpacingRule + 2);
                    style.ParagraphFormat.LineSpacing = format.LineSpacingRule == 3 ? app.LinesToPoints((float)format.LineSpacing) : (float)format.LineSpacing;
                }
                // The indent is in characters.
                style.ParagraphFormat.CharacterUnitFirstLineIndent = format.FirstLineIndent;
            }
            if (lib.ListTemplate == null)
            {
                return;
            }

            // The library's trailing characters 1-3 (space, tab, none); tab is the default.
            int trailing = lib.ListTemplate.TrailingCharacter;
            Word.ListTemplate template = doc.ListTemplates.Add(true);
            foreach (ListTemplateLevelInfo level in lib.ListTemplate.Levels)
            {
                Word.ListLevel listLevel = template.ListLevels[level.Level];
                listLevel.NumberFormat = level.NumberFormat;
                listLevel.NumberStyle = (Word.WdListNumberStyle)level.NumberStyle;
                listLevel.TrailingCharacter = trailing == 1 ? Word.WdTrailingCharacter.wdTrailingSpace : trailing == 3 ? Word.WdTrailingCharacter.wdTrailingNone : Word.WdTrailingCharacter.wdTrailingTab;
                StyleInfo heading = lib.Styles.FirstOrDefault(s => s.WordStyles.Level == level.Level);
                if (heading != null)
                {
                    listLevel.LinkedStyle = doc.Styles[heading.WordStyles.BaseStyle].NameLocal;
                }
            }
        }
    }
}

/*
 * Holds a fixed catalogue of heading-number styles, each pairing a display name, an integer number
 * style, a format string and a regex that matches text starting with that numbering. GetAll builds
 * a fresh list of ten styles in a fixed order on each call, and GetFormat puts a level into a
 * format string. The static body-text entry, with an empty format and pattern "-", is kept outside
 * GetAll.
 */
using System.Collections.Generic;

namespace Office.Common
{
    public class DisplayStyle
    {
        public static List<DisplayStyle> GetAll()
        {
            List<DisplayStyle> res = new List<DisplayStyle>();
            DisplayStyle s = new DisplayStyle("第一章", 39, "第%{0}章", @"^第[一二三四五六七八九十零壹贰叁肆伍陆柒捌玖拾]{1,2}章");
            DisplayStyle s1 = new DisplayStyle("一、", 39, "%{0}、", @"^[一二三四五六七八九十零壹贰叁肆伍陆柒捌玖拾]{1,2}、");
            DisplayStyle s2 = new DisplayStyle("（一）", 39, "（%{0}）", @"^[\(（][一二三四五六七八九十零壹贰叁肆伍陆柒捌玖拾]{1,2}[\)）]");
            DisplayStyle s3 = new DisplayStyle("1、", 0, "%{0}、", @"^[1234567890]{1,2}、");
            DisplayStyle s4 = new DisplayStyle("（1）", 0, "（%{0}）", @"^[\(（]\d{1,2}[\)）]");
            // Allows one or two digits with no leading zero before the dot, so "12." matches and
            // "05." does not; "1.1" and "1.1.1" text also matches here and in the plain "1"
            // pattern.
            DisplayStyle s5 = new DisplayStyle("1.", 0, "%{0}.", @"^([1-9]|[1-9][0-9]?)\.");
            DisplayStyle s6 = new DisplayStyle("1", 0, "%{0}", @"^[0-9]{1,2}");
            DisplayStyle s7 = new DisplayStyle("1.1", 0, "%1.%2", @"^[0-9]{1,2}\.[0-9]{1,2}");
            DisplayStyle s8 = new DisplayStyle("1.1.1", 0, "%1.%2.%3", @"^[0-9]{1,2}\.[0-9]{1,2}\.[0-9]{1,2}");
            DisplayStyle s9 = new DisplayStyle("1.1.1.1", 0, "%1.%2.%3.%4", @"^[0-9]{1,2}\.[0-9]{1,2}\.[0-9]{1,2}\.[0-9]{1,2}");
            res.Add(s);
            res.Add(s1);
            res.Add(s2);
            res.Add(s3);
            res.Add(s4);
            res.Add(s5);
            res.Add(s6);
            res.Add(s7);
            res.Add(s8);
            res.Add(s9);
            return res;
        }


        public string Name { get; set; }
        public int NumberStyle { get; set; }
        public string Format { get; set; }

        public string Regex { get; set; }

        public DisplayStyle(string name, int numberStyle, string format,string regex)
        {
            this.Name=name;
            this.NumberStyle=numberStyle;
            this.Format=format;
            this.Regex=regex;
        }
        public override string ToString()
        {
            return Name;
        }

        public static string GetFormat(int level, string format)
        {
            try
            {
                // The level fills the {0} slot, so level 3 with "（%{0}）" gives "（%3）"; formats
                // without a slot, such as "%1.%2", come back unchanged, and a null or malformed
                // format is caught and returned as given.
                format=string.Format(format, level);
            }
            catch {
            }
           
            return format;
        }

        /// <summary>
        /// 正文
        /// </summary>
        public static DisplayStyle StyleZW=new DisplayStyle("正文", 0,"", "-");
    }
    
}

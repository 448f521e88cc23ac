/*
 * Describes a presentation request as public fields: a query, author, language, template id and a
 * chapter outline.
 */
using System.Collections.Generic;

namespace VelriLia.Common
{
    public class PptData
    {
        public string query;
        public Outline outline;
        public string author;
        public string language;
        public string templateId;
    }

    public class Outline
    {
        public string id;
        public string title;
        public string subTitle;
        public List<Chapter> chapters;
    }

    public class Chapter
    {
        public string id;
        public string chapterTitle;
        /// <summary>
        /// Child chapters share this type, so an outline forms a tree of any depth.
        /// </summary>
        public List<Chapter> chapterContents;
    }
}

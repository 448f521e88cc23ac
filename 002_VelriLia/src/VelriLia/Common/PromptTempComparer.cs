/*
 * Compare returns 0 for every pair, so a sort using it treats all PromptTemp items as equal.
 */
using System.Collections.Generic;

namespace VelriLia.Common
{
    public class PromptTempComparer : IComparer<PromptTemp>
    {
        public int Compare(PromptTemp x, PromptTemp y)
        {
            return 0;
        }
    }
}

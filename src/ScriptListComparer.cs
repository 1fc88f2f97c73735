/*
 * Orders scripts by the mode held in ScriptListForm.SortType.
 */
using System.Collections.Generic;


namespace ScriptTools
{
    public class ScriptListComparer : IComparer<Script>
    {
        public int Compare(Script x, Script y)
        {
            // 0 and 1 sort by chunk number, ascending then descending. 2 and 3 sort by name with
            // string.Compare, where a null name sorts first when ascending. Any other value treats
            // all scripts as equal.
            switch (ScriptListForm.SortType)
            {
                case 0:
                    if (x.ChunkNumber > y.ChunkNumber)
                        return 1;
                    if (x.ChunkNumber < y.ChunkNumber)
                        return -1;
                    return 0;
                case 1:
                    if (x.ChunkNumber < y.ChunkNumber)
                        return 1;
                    if (x.ChunkNumber > y.ChunkNumber)
                        return -1;
                    return 0;
                case 2:
                    return string.Compare(x.Name, y.Name);
                case 3:
                    return -string.Compare(x.Name, y.Name);
                default:
                    return 0;
            }
        }
    }
}

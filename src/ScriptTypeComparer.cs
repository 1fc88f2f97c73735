using System.Collections.Generic;


namespace ScriptTools
{
    /// <summary>
    /// 31 compares greater than any other code, and 50 greater than any other but 31. Otherwise
    /// plain numeric order applies.
    /// </summary>
    public class ScriptTypeComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            switch(x)
            {
                case 31:
                    return y == 31 ? 0 : 1;
                case 50:
                    if (y == 50) return 0;
                    if (y != 31) return 1;
                    return y > 50 ? 1 : -1;
                default:
                    if (y == 31 || y == 50) return -1;
                    return x > y ? 1 : x < y ? -1 : 0;
            }
        }
    }
}

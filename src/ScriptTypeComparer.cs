using System.Collections.Generic;


namespace ScriptTools
{
    /// <summary>
    /// When x is 31 it always compares greater. When x is 50 it compares greater unless y is 31.
    /// Otherwise plain numeric order applies.
    /// </summary>
    public class ScriptTypeComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            switch(x)
            {
                case 31:
                    return 1;
                case 50:
                    if (y != 31) return 1;
                    return y > 50 ? 1 : -1;
                default:
                    return x > y ? 1 : x < y ? -1 : 0;
            }
        }
    }
}

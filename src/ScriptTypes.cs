/*
 * Maps script type codes to names, where each name's array position is its code.
 */
namespace ScriptTools
{
    public static class ScriptTypes
    {
        public static string[] Names { get; } = new string[]
        {
            "startup",
            "dormant",
            "continuous",
            "static",
            "stub",
            "command"
        };

        /// <summary>
        /// Matching is exact and case-sensitive; an unknown name returns -1.
        /// </summary>
        public static int GetIndex(string name)
        {
            for (int i = 0; i < Names.Length; i++)
            {
                if (name == Names[i]) return i;
            }
            return -1;
        }
    }
}

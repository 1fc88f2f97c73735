/*
 * Orders signatures by identity, then return type, then parameter count, then each parameter type
 * in turn.
 */
using System.Collections.Generic;


namespace ScriptTools
{
    public class ScriptDatabaseInfoComparer : IComparer<ScriptDatabaseInfo>
    {
        public int Compare(ScriptDatabaseInfo info1, ScriptDatabaseInfo info2)
        {
            // A null compares lower than any entry.
            if (info1 == null && info2 == null) return 0;
            else if (info1 == null && info2 != null) return -1;
            else if (info1 != null && info2 == null) return 1;
            if (info1.Identity > info2.Identity) return 1;
            else if (info1.Identity < info2.Identity) return -1;
            // Types are compared with ScriptTypeComparer, so codes 31 and 50 sort after all others
            // rather than in plain numeric order.
            ScriptTypeComparer returnComparer = new ScriptTypeComparer();
            int result = returnComparer.Compare(info1.ReturnType, info2.ReturnType);
            if (result != 0) return result;
            // When the return types match, an entry with fewer parameters sorts first.
            if (info1.Parameters.Count > info2.Parameters.Count) return 1;
            else if (info1.Parameters.Count < info2.Parameters.Count) return -1;
            for(int i = 0; i < info1.Parameters.Count; i++)
            {
                result = returnComparer.Compare(info1.Parameters[i], info2.Parameters[i]);
                if (result != 0) return result;
            }
            return 0;
        }
    }
}

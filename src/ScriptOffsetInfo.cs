/*
 * Shared static file offsets that ScriptExpression adds chunk, entry or global numbers to when
 * seeking.
 */
namespace ScriptTools
{
    public static class ScriptOffsetInfo
    {
        public static int ScriptStringTableStart;
        public static int ScriptStringTableEnd;
        public static int ScriptSyntaxDataStart;
        public static int ScriptsOffset;
        public static int GlobalsStart;
    }
}

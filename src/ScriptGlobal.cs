/*
 * Holds a global's name, type code, expression index and chunk number.
 */
namespace ScriptTools
{
    public class ScriptGlobal
    {
        public string Name;
        public int Type;
        public uint ExpressionIndex;
        public int ChunkNumber;
    }
}

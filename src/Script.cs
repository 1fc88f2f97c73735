namespace ScriptTools
{
    /// <summary>
    /// Holds one script's name, its type codes, the chunk number at which its expression data is
    /// found and the number of its entry in the map's script block, which a Sort does not change.
    /// </summary>
    public class Script
    {
        public string Name;
        public int Type;
        public int ReturnType;
        public uint ExpressionIndex;
        public int ChunkNumber;
        public int EntryNumber;
    }
}

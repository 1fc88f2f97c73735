namespace ScriptTools
{
    /// <summary>
    /// Holds one script's name, its type codes and the chunk number at which its expression data is
    /// found.
    /// </summary>
    public class Script
    {
        public string Name;
        public int Type;
        public int ReturnType;
        public uint ExpressionIndex;
        public int ChunkNumber;
    }
}

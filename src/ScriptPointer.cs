namespace ScriptTools
{
    public class ScriptPointer
    {
        public int ChunkNumber;
        public uint ExpressionIndex;
        public bool Followed;

        public ScriptPointer(int chunk)
        {
            ChunkNumber = chunk;
            // For example, chunk 10 gives 58237, and chunk 8000 gives 66227, which wraps to
            // 691.
            ExpressionIndex = (uint)(58227 + chunk);
            if (ExpressionIndex >= 65536)
                ExpressionIndex -= 65536;
            Followed = false;
        }
    }
}

namespace ScriptTools
{
    public static class ScriptChunkAdder
    {
        public static void CreateScript(type kind, string name, int highestChunk)
        {
        }
    }
}

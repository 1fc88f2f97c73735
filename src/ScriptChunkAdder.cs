using System;
using System.IO;
using HaloMap;

namespace ScriptTools
{
    /// <summary>
    /// Adds one script or global entry to the scnr tag of the open map. The scnr data grows, so
    /// the map is rewritten through TagChunkAdder and opened again.
    /// </summary>
    public static class ScriptChunkAdder
    {
        /// <summary>
        /// The new entry gets the smallest tree that comp accepts back, laid four free nodes after
        /// the tree that starts at highestChunk. Its 40-byte entry goes at the end of a copy of
        /// the block, written at the end of the scnr data.
        /// </summary>
        public static void CreateScript(type kind, string name, int highestChunk)
        {
            BinaryReader BR = Maps.map[0].BR;
            BinaryWriter BW = Maps.map[0].BW;

            // The tree at highestChunk ends at the first free node after it.
            int chunk = highestChunk;
            BR.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + chunk * 20;
            while (BR.ReadInt16() != 0)
            {
                chunk++;
                BR.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + chunk * 20;
            }

            string text = kind == type.Script ? "(script startup " + name + " (begin void))" : "(global void " + name + " void)";
            scriptInfo info = ScriptEditorForm.comp(text, chunk + 4);
            if (info == null)
                return;
            byte[] syntax = info.syntax.ToArray();
            BW.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (chunk + 4) * 20;
            BW.Write(syntax);

            TagMeta meta = new TagMeta();
            meta.ReadMetaFromMap(3, 0, true);
            int block = kind == type.Script ? 0x1B8 : 0x1C0;
            BinaryReader mr = new BinaryReader(meta.MS);
            BinaryWriter mw = new BinaryWriter(meta.MS);
            meta.MS.Position = block;
            int count = mr.ReadInt32();
            int oldBlock = mr.ReadInt32() - Maps.map[0].SecondaryMagic - meta.offset;
            meta.MS.Position = oldBlock;
            byte[] entries = mr.ReadBytes(count * 40);

            int newBlock = meta.size;
            meta.MS.Position = newBlock;
            mw.Write(entries);
            mw.Write(info.header);
            meta.size = (int)meta.MS.Length;
            meta.MS.Position = block;
            mw.Write(count + 1);
            mw.Write(meta.offset + newBlock + Maps.map[0].SecondaryMagic);

            TagChunkAdder.Add(0, meta);
            Maps.map[0].OpenMap(MapTypes.Internal);

            // scnr keeps its place, so only the moved block's offset changes.
            if (kind == type.Script)
            {
                ScriptOffsetInfo.ScriptsOffset = meta.offset + newBlock;
                Script[] scripts = ScriptListForm.scripts;
                info.sinfo.EntryNumber = scripts.Length;
                Array.Resize(ref scripts, scripts.Length + 1);
                scripts[scripts.Length - 1] = info.sinfo;
                ScriptListForm.scripts = scripts;
            }
            else
            {
                ScriptOffsetInfo.GlobalsStart = meta.offset + newBlock;
                ScriptGlobal[] globals = ScriptListForm.globals;
                Array.Resize(ref globals, globals.Length + 1);
                globals[globals.Length - 1] = info.ginfo;
                ScriptListForm.globals = globals;
            }
        }
    }
}

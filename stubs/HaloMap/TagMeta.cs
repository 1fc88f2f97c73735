// Stand-in for the map library's tag data classes (the library itself is not to be had): a tag's
// data read from the map, the pointers found in it, and their rewriting for a new place.
using System;
using System.Collections.Generic;
using System.IO;

namespace HaloMap
{
    public class TagMeta
    {
        /// <summary>A pointer inside the tag's data that leads into the same tag's data.</summary>
        public class Item
        {
            /// <summary>Where the pointer stands, from the start of the tag's data.</summary>
            public int offset;
            /// <summary>Where it points, from the start of the tag's data.</summary>
            public int intoffset;
        }

        public string type;
        public int offset;
        public int size;
        public int headersize;
        public int tagnumber;
        public int mapnumber;
        public char padding;
        public MemoryStream MS = new MemoryStream();
        public List<Item> items = new List<Item>();

        /// <summary>Reads the tag's place, size and class; with loadData its data too.</summary>
        public void ReadMetaFromMap(int tag, int map, bool loadData)
        {
            Map m = Maps.map[map];
            tagnumber = tag;
            mapnumber = map;
            type = m.MetaInfo.TagType[tag];
            offset = m.MetaInfo.Offset[tag];
            size = m.MetaInfo.Size[tag];
            items.Clear();
            if (!loadData)
                return;
            m.BR.BaseStream.Position = offset;
            MS = new MemoryStream();
            MS.Write(m.BR.ReadBytes(size), 0, size);
        }

        /// <summary>Writes every pointer found in the data again for the tag's present offset.</summary>
        public void WriteReferences()
        {
            BinaryWriter w = new BinaryWriter(MS);
            foreach (Item item in items)
            {
                MS.Position = item.offset;
                w.Write(offset + item.intoffset + Maps.map[mapnumber].SecondaryMagic);
            }
        }
    }

    /// <summary>Splits a tag's data into its blocks. No job of the program splits a tag.</summary>
    public class TagMetaSplitter
    {
        public class SplitReflexive
        {
        }
    }

    public static class TagMetaBuilder
    {
        /// <summary>Builds a tag's data from split blocks; nothing in the program splits a tag.</summary>
        public static TagMeta BuildMeta(TagMetaSplitter split, int map)
        {
            throw new NotSupportedException("The map library's stand-in does not split tags.");
        }
    }

    /// <summary>Finds the pointers in a tag's data.</summary>
    public class MetaScanner
    {
        /// <summary>
        /// Without the layout files of the real library, every 4-byte aligned word that follows a
        /// positive count and leads into the tag's own data is taken for a block pointer.
        /// </summary>
        public void ScanWithIFP(ref IFP.IFPIO ifp, ref TagMeta meta, int map)
        {
            int magic = Maps.map[map].SecondaryMagic;
            byte[] data = meta.MS.ToArray();
            meta.items.Clear();
            for (int i = 4; i + 4 <= data.Length; i += 4)
            {
                int count = BitConverter.ToInt32(data, i - 4);
                int target = BitConverter.ToInt32(data, i) - magic - meta.offset;
                if (count > 0 && target >= 0 && target < meta.size)
                    meta.items.Add(new TagMeta.Item { offset = i, intoffset = target });
            }
        }
    }
}

namespace HaloMap.IFP
{
    /// <summary>The layout of one tag class; the stand-in knows only that data starts at 0.</summary>
    public class IFPIO
    {
        public int headerSize;
    }

    public static class IFPHashMap
    {
        public static IFPIO GetIfp(string type, int map)
        {
            return new IFPIO();
        }
    }
}

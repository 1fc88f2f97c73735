// Stand-in for the map library's map classes (the library itself is not to be had). It opens,
// reads and writes the .map layout described in shared/map-format.md, and has only the members
// that the program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HaloMap
{
    /// <summary>
    /// Keeps the loaded maps in a static list and reads a map file's layout on opening, closing it
    /// first if already open. OpenMap opens the file for shared reading and writing, reads the
    /// header's sizes and offsets, then walks the index's 16-byte tag entries for each tag's
    /// reversed class, ident, address and size. SecondaryMagic is the first address less
    /// indexOffset plus metaStart, and each tag's file offset is its address less that; string ids
    /// and tag names are read as zero-terminated strings through offset tables.
    /// </summary>
    public enum MapTypes { Internal, StreamOpen }

    /// <summary>The list of loaded maps; the program keeps one, at index 0.</summary>
    public static class Maps
    {
        public static List<Map> map = new List<Map>();

        public static int Add(string path)
        {
            map.Add(new Map(path));
            return map.Count - 1;
        }

        public static void Remove(int index)
        {
            map.RemoveAt(index);
        }
    }

    public class Map
    {
        public class Header
        {
            public int fileSize, indexOffset, metaStart, metaSize, combinedSize;
        }

        public class Index
        {
            public int metaCount, tagsOffset;
        }

        public class Tags
        {
            public string[] TagType;
            public int[] Ident, Offset, Size;
        }

        public class StringIds
        {
            public string[] Name;
            public int[] Length;
        }

        public class TagNames
        {
            public string[] Name;
        }

        public class MapFunctions
        {
            /// <summary>The bytes that bring size up to a multiple of block.</summary>
            public int Padding(int size, int block)
            {
                int rest = size % block;
                return rest == 0 ? 0 : block - rest;
            }
        }

        public string FileName;
        public bool isOpen;
        public FileStream FS;
        public BinaryReader BR;
        public BinaryWriter BW;
        public int SecondaryMagic;
        public Header MapHeader = new Header();
        public Index IndexHeader = new Index();
        public Tags MetaInfo = new Tags();
        public StringIds Strings = new StringIds();
        public TagNames FileNames = new TagNames();
        public MapFunctions Functions = new MapFunctions();

        public Map(string path)
        {
            FileName = path;
        }

        /// <summary>Opens the file for reading and writing and reads its header, index and names.</summary>
        public void OpenMap(MapTypes type)
        {
            if (isOpen)
                CloseMap();
            FS = new FileStream(FileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            BR = new BinaryReader(FS);
            BW = new BinaryWriter(FS);
            isOpen = true;

            MapHeader.fileSize = ReadInt(0x8);
            MapHeader.indexOffset = ReadInt(0x10);
            MapHeader.metaStart = ReadInt(0x14);
            MapHeader.metaSize = ReadInt(0x18);
            MapHeader.combinedSize = ReadInt(0x1C);

            int indexOffset = MapHeader.indexOffset;
            int constant = ReadInt(indexOffset);
            IndexHeader.tagsOffset = ReadInt(indexOffset + 8) - (constant - (indexOffset + 32));
            IndexHeader.metaCount = ReadInt(indexOffset + 0x18);

            int count = IndexHeader.metaCount;
            MetaInfo.TagType = new string[count];
            MetaInfo.Ident = new int[count];
            MetaInfo.Offset = new int[count];
            MetaInfo.Size = new int[count];
            int[] address = new int[count];
            for (int i = 0; i < count; i++)
            {
                FS.Position = IndexHeader.tagsOffset + i * 16;
                char[] cls = Encoding.ASCII.GetChars(BR.ReadBytes(4));
                Array.Reverse(cls);
                MetaInfo.TagType[i] = new string(cls);
                MetaInfo.Ident[i] = BR.ReadInt32();
                address[i] = BR.ReadInt32();
                MetaInfo.Size[i] = BR.ReadInt32();
            }
            SecondaryMagic = count > 0 ? address[0] - (indexOffset + MapHeader.metaStart) : 0;
            for (int i = 0; i < count; i++)
                MetaInfo.Offset[i] = address[i] - SecondaryMagic;

            Strings.Name = ReadStrings(ReadInt(0x164), ReadInt(0x16C), ReadInt(0x170));
            Strings.Length = new int[Strings.Name.Length];
            for (int i = 0; i < Strings.Name.Length; i++)
                Strings.Length[i] = Strings.Name[i].Length;
            FileNames.Name = ReadStrings(ReadInt(0x2C0), ReadInt(0x2CC), ReadInt(0x2C4));
        }

        public void CloseMap()
        {
            if (!isOpen)
                return;
            BW.Flush();
            FS.Close();
            isOpen = false;
        }

        private int ReadInt(int position)
        {
            FS.Position = position;
            return BR.ReadInt32();
        }

        /// <summary>Reads count zero-terminated strings through a table of int32 offsets.</summary>
        private string[] ReadStrings(int count, int indexOffset, int tableOffset)
        {
            string[] names = new string[count];
            for (int i = 0; i < count; i++)
            {
                FS.Position = ReadInt(indexOffset + i * 4) + tableOffset;
                StringBuilder name = new StringBuilder();
                for (int b = BR.ReadByte(); b != 0; b = BR.ReadByte())
                    name.Append((char)b);
                names[i] = name.ToString();
            }
            return names;
        }
    }
}

/*
 * Rewrites a map's meta area after one tag's meta has been replaced with one of another size. Both
 * Add overloads read every tag's meta, put the new meta at its tag number and set the shared
 * statics TagNumber and SizeOfShift. They then open the map and call FixReflexives, which depends
 * on those statics. FixReflexives lays the metas out again in tag order and updates each index
 * entry's pointer and size. It then writes the meta bytes, pads the end and patches the header
 * sizes and file length.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using HaloMap;
using HaloMap.IFP;

namespace ScriptTools
{
    public sealed class TagChunkAdder
    {

        public class ChunkContainer
        {
            public string parent;
            public int size;
            public int offset;
            public int mapoffset;
            public MemoryStream MS = new MemoryStream();
            public List<ChunkContainer> Chunks = new List<ChunkContainer>();
            public int translation;
            public List<TagMeta.Item> References;
        }

        /// <summary>
        /// New size minus old size of the replaced meta: 0x100 growing to 0x140 gives 0x40, and a
        /// shrink gives a negative value; every later tag moves by it.
        /// </summary>
        public static int SizeOfShift;
        public static int OffsetOfShift;
        public static int TagNumber;
        public static TagMetaSplitter.SplitReflexive ChunkClipBoard;

        public static void Add(int mapnumber, int tagnumber, TagMetaSplitter metasplit)
        {
            TagNumber = tagnumber;
            ArrayList metas = new ArrayList(0);
            for (int i = 0; i < Maps.map[mapnumber].IndexHeader.metaCount; i++)
            {
                TagMeta meta = new TagMeta();
                meta.ReadMetaFromMap(i, mapnumber, true);
                IFPIO ifp = IFPHashMap.GetIfp(meta.type, mapnumber);
                meta.headersize = ifp.headerSize;
                MetaScanner ms = new MetaScanner();
                if (meta.type != "sbsp")
                    ms.ScanWithIFP(ref ifp, ref meta, mapnumber);
                metas.Add(meta);
            }

            TagMeta oldmeta, newmeta;
            oldmeta = (TagMeta)metas[tagnumber];
            newmeta = TagMetaBuilder.BuildMeta(metasplit, mapnumber);
            metas[tagnumber] = newmeta;
            SizeOfShift = newmeta.size - oldmeta.size;

            Maps.map[mapnumber].OpenMap(MapTypes.Internal);

            FixReflexives(metas, mapnumber);
            Maps.map[mapnumber].CloseMap();
            return;
        }


        /// <summary>
        /// Like the other Add, but the caller's meta is used in place of reading tag
        /// meta.tagnumber, and the old size comes from MetaInfo.Size.
        /// </summary>
        public static void Add(int mapnumber, TagMeta meta)
        {
            TagNumber = meta.tagnumber;
            ArrayList metas = new ArrayList(0);


            for (int i = 0; i < Maps.map[mapnumber].IndexHeader.metaCount; i++)
            {
                if (TagNumber == i)
                    metas.Add(meta);
                else
                {
                    TagMeta curmeta = new TagMeta();
                    curmeta.ReadMetaFromMap(i, mapnumber, true);
                    IFPIO ifp = IFPHashMap.GetIfp(curmeta.type, mapnumber);
                    curmeta.headersize = ifp.headerSize;
                    MetaScanner ms = new MetaScanner();
                    if (curmeta.type != "sbsp")
                        ms.ScanWithIFP(ref ifp, ref curmeta, mapnumber);
                    metas.Add(curmeta);
                }
            }
            SizeOfShift = meta.size - Maps.map[mapnumber].MetaInfo.Size[TagNumber];

            Maps.map[mapnumber].OpenMap(MapTypes.Internal);

            FixReflexives(metas, mapnumber);
            Maps.map[mapnumber].CloseMap();
            return;
        }



        public static void FixReflexives(ArrayList metas, int mapnumber)
        {
            int indexOffset = Maps.map[mapnumber].MapHeader.indexOffset;
            int metaStart = Maps.map[mapnumber].MapHeader.metaStart;
            int totalSizeShift = 0;
            // This is a copy because MetaInfo.Offset is overwritten in the loop.
            int[] oldOffsets = (int[])Maps.map[mapnumber].MetaInfo.Offset.Clone();
            int metaShift = 0;

            for (int i = 0; i < metas.Count; i++)
            {
                TagMeta meta = (TagMeta)metas[i];
                // Index entries are 16 bytes, holding the pointer at +8 and the size at +12.
                int indexPointer =
                    Maps.map[mapnumber].IndexHeader.tagsOffset + i * 16;
                // The old offset plus the padding added so far, plus SizeOfShift after the
                // replaced tag: 0x5000 with 0x10 padding and a shift of 0x40 gives 0x5050.
                int nextMetaOffset =
                    oldOffsets[i] + metaShift;

                if (i > TagNumber)
                    nextMetaOffset += SizeOfShift;

                int metaPointer =
                    nextMetaOffset + Maps.map[mapnumber].SecondaryMagic;
                int metaSize = meta.size;


                // For these types, the start moves up to the first offset whose last hex digit
                // equals meta.padding: from 0x1A3 with padding '0' it stops at 0x1B0, a 13-byte
                // gap. The gap is zero-filled, the previous meta's size plus the gap goes into the
                // previous entry, and all later tags move by it too.
                if (meta.type == "phmo" ||
                    meta.type == "coll" ||
                    meta.type == "spas")
                {
                    int paddedOffset = nextMetaOffset;
                    do
                    {
                        char[] charArray = paddedOffset.ToString("X").ToCharArray();
                        int charArrayLength = charArray.Length;
                        if (meta.padding == charArray[charArrayLength - 1])
                        {
                            int pad = paddedOffset - nextMetaOffset;
                            byte[] b = new byte[pad];
                            Maps.map[mapnumber].BW.BaseStream.Position = nextMetaOffset;
                            Maps.map[mapnumber].BW.Write(b);
                            int previoussize = ((TagMeta)metas[i - 1]).size;
                            previoussize += pad;
                            int metasizeoff =
                                Maps.map[mapnumber].IndexHeader.tagsOffset + ((i - 1) * 16) + 12;
                            Maps.map[mapnumber].BW.BaseStream.Position = metasizeoff;
                            Maps.map[mapnumber].BW.Write(previoussize);
                            nextMetaOffset = paddedOffset;
                            totalSizeShift += pad;
                            metaShift += pad;
                            break;
                        }
                        else
                            paddedOffset++;
                    } while (indexPointer != unchecked((int)0xFFFF2B4A));
                }

                // sbsp and ltmp metas get no new offset, index write or room in totalSizeShift.
                if (meta.type != "sbsp" && meta.type != "ltmp")
                {
                    totalSizeShift += metaSize;
                    Maps.map[mapnumber].MetaInfo.Offset[i] = nextMetaOffset;
                    metaPointer = Maps.map[mapnumber].MetaInfo.Offset[i] + Maps.map[mapnumber].SecondaryMagic;
                    Maps.map[mapnumber].BW.BaseStream.Position = indexPointer + 8;
                    Maps.map[mapnumber].BW.Write(metaPointer);
                    Maps.map[mapnumber].BW.Write(metaSize);
                }
            }

            // This runs after the first loop has set every new offset, so meta.offset already
            // holds the new position when WriteReferences is called.
            for (int i = 0; i < metas.Count; i++)
            {
                TagMeta meta = (TagMeta)metas[i];
                if (meta.type != "sbsp" && meta.type != "ltmp")
                {
                    meta.offset = Maps.map[mapnumber].MetaInfo.Offset[i];
                    meta.WriteReferences();
                    Maps.map[mapnumber].BW.BaseStream.Position = Maps.map[mapnumber].MetaInfo.Offset[i];
                    Maps.map[mapnumber].BW.BaseStream.Write(meta.MS.ToArray(), 0, meta.size);
                }
            }




            // Now handle padding
            int oldmetasize = Maps.map[mapnumber].MapHeader.fileSize - (Maps.map[mapnumber].MapHeader.indexOffset +
                        Maps.map[mapnumber].MapHeader.metaStart);
            // oldmetasize runs from indexOffset + metaStart to the end of the file; the new area
            // of totalSizeShift bytes is followed by the zero bytes Padding gives for 512, and
            // those bytes are counted in.
            int pad2 = Maps.map[mapnumber].Functions.Padding(totalSizeShift, 512);
            byte[] b2 = new byte[pad2];
            Maps.map[mapnumber].BW.BaseStream.Position = (Maps.map[mapnumber].MapHeader.indexOffset + Maps.map[mapnumber].MapHeader.metaStart + totalSizeShift);
            Maps.map[mapnumber].BW.Write(b2);
            totalSizeShift += pad2;

            // Now fix header offsets
            int mapchange = totalSizeShift - oldmetasize;
            // mapchange is the new length minus the old one: 0x10200 against 0x10000 adds 0x200 to
            // the file, meta and combined sizes alike.
            int newFileSize = Maps.map[mapnumber].MapHeader.fileSize + mapchange;
            Maps.map[mapnumber].BW.BaseStream.Position = 0x8;
            Maps.map[mapnumber].BW.Write(newFileSize);
            int newMetaSize = Maps.map[mapnumber].MapHeader.metaSize + mapchange;
            int newCombinedSize = Maps.map[mapnumber].MapHeader.combinedSize + mapchange;
            // Meta size and combined size are written back to back at 0x18 and 0x1C.
            Maps.map[mapnumber].BW.BaseStream.Position = 0x18;
            Maps.map[mapnumber].BW.Write(newMetaSize);
            Maps.map[mapnumber].BW.Write(newCombinedSize);
            // The file is cut or extended to the new size, so a smaller meta area drops the bytes
            // after it.
            Maps.map[mapnumber].FS.SetLength(newFileSize);



            return;
        }
    }

}

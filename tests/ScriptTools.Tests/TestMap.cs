/*
 * Writes a small synthetic map file into a per-run temp folder for the tests. Build first lays out
 * each tag's data with Tag.Data, which patches block counts and pointers into that tag's header.
 * It then writes a header, a string-id table and a tag-name table through WriteNames, a tag index
 * at IndexOffset, and the tag data from IndexOffset + MetaStart onward, padded to 512 bytes. The
 * scnr tag carries a string block, script and global entries from Entry, and syntax nodes from
 * Nodes, whose string fields point into Strings through StringOffset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Builds a small map to the layout in shared/map-format.md: a global and two scripts, a few scnr
/// blocks, and tags after scnr whose data holds blocks of their own.
/// </summary>
public static class TestMap
{
    /// <summary>
    /// Every pointer stored in the file is a file offset plus Magic.
    /// </summary>
    public const int Magic = 0x10000000;
    /// <summary>
    /// The tag data starts at 0x1000 + 0x100 = 0x1100; NodeCount is the number of 20-byte nodes in
    /// the scnr node block.
    /// </summary>
    public const int IndexOffset = 0x1000, MetaStart = 0x100, NodeCount = 48;
    /// <summary>
    /// These are the identity values written into the call and name nodes of print and sleep.
    /// </summary>
    public const int Print = 55, Sleep = 22;
    public static readonly string[] Strings = { "begin", "print", "hello", "sleep", "g_count" };
    /// <summary>
    /// This source matches the unshuffled nodes: g_count's value 5 is in node 4, and helper's tree
    /// at 21 sleeps 21 + 9 = 30.
    /// </summary>
    public const string Text =
        "(global short g_count 5)\r\n" +
        "(script startup main \r\n  (begin (print \"hello\") (sleep g_count))\r\n \r\n)\r\n" +
        "(script static helper \r\n  (begin (sleep 30))\r\n \r\n)";

    /// <summary>
    /// A folder of its own for each test run: the program's file dialogs list the folder they last
    /// used, and Mono's dialog is slow to list a crowded one such as /tmp.
    /// </summary>
    public static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scripttools-" + Guid.NewGuid().ToString("N"))).FullName;

    public static string NewFile(string extension) => Path.Combine(Folder, Guid.NewGuid().ToString("N") + extension);

    /// <summary>
    /// Offsets follow Build's string block, where each string ends in a zero byte: begin 0, print
    /// 6, hello 12, sleep 18, g_count 24. An unknown string throws.
    /// </summary>
    static int StringOffset(string s)
    {
        int offset = 0;
        foreach (string t in Strings)
        {
            if (t == s) return offset;
            offset += t.Length + 1;
        }
        throw new ArgumentException(s);
    }

    /// <summary>A syntax node: child is a node number for calls, else the four value bytes.</summary>
    static byte[] Node(int chunk, int identity, int valueType, int expType, int sibling, string str, byte[] value)
    {
        // The node is 2+2+2+2+4+4+4 = 20 bytes, the same size as a free node: the 58227-based
        // number, identity, value type, expression type, sibling link, string offset and value.
        var b = new List<byte>();
        b.AddRange(BitConverter.GetBytes((ushort)(58227 + chunk)));
        b.AddRange(BitConverter.GetBytes((short)identity));
        b.AddRange(BitConverter.GetBytes((short)valueType));
        b.AddRange(BitConverter.GetBytes((short)expType));
        // A node with no sibling gets all 0xFF; otherwise the link pairs the sibling's index with
        // the same number that sibling's first field holds.
        if (sibling < 0) b.AddRange(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
        else { b.AddRange(BitConverter.GetBytes((short)sibling)); b.AddRange(BitConverter.GetBytes((ushort)(58227 + sibling))); }
        // A null string gives offset 0, the same offset begin has.
        b.AddRange(BitConverter.GetBytes(str == null ? 0 : StringOffset(str)));
        b.AddRange(value);
        return b.ToArray();
    }

    /// <summary>
    /// The value links to node chunk + 1, so a call's function-name node must come directly after
    /// it.
    /// </summary>
    static byte[] Call(int chunk, int identity, int sibling) =>
        Node(chunk, identity, 4, 8, sibling, null, Concat(BitConverter.GetBytes((short)(chunk + 1)), BitConverter.GetBytes((ushort)(58227 + chunk + 1))));

    static byte[] Name(int chunk, int identity, string name, int sibling) => Node(chunk, identity, 2, 9, sibling, name, new byte[4]);

    static byte[] Concat(params byte[][] parts)
    {
        var all = new List<byte>();
        foreach (byte[] p in parts) all.AddRange(p);
        return all.ToArray();
    }

    /// <summary>
    /// The syntax nodes, laid out as Compile All lays them: four free nodes before each tree; a
    /// second global's single node stands at 6.
    /// </summary>
    static byte[] Nodes(bool third, bool second)
    {
        // Each free node has two zero bytes and then 0xBA. Every unused slot shares this one
        // array, and Concat only copies from it.
        byte[] free = new byte[20];
        for (int i = 2; i < 20; i++) free[i] = 0xBA;
        var nodes = new byte[NodeCount][];
        for (int i = 0; i < NodeCount; i++) nodes[i] = free;
        // This is g_count's value node at chunk 4, the chunk its global entry names.
        nodes[4] = Node(4, 7, 7, 9, -1, null, new byte[] { 5, 0, 0xFF, 0xFF });
        // g_a's node at chunk 6 is written only when more than one global is counted.
        if (second) nodes[6] = Node(6, 5, 5, 9, -1, null, new byte[] { 1, 0xFF, 0xFF, 0xFF });
        // Main's tree is call begin 9, name 10, then call print 11 (name 12, "hello" 13) with
        // sibling call sleep 14 (name 15, g_count 16).
        nodes[9] = Call(9, 0, -1);
        nodes[10] = Name(10, 0, "begin", 11);
        nodes[11] = Call(11, Print, 14);
        nodes[12] = Name(12, Print, "print", 13);
        nodes[13] = Node(13, 9, 9, 9, -1, "hello", new byte[4]);
        nodes[14] = Call(14, Sleep, -1);
        nodes[15] = Name(15, Sleep, "sleep", 16);
        nodes[16] = Node(16, 7, 7, 13, -1, "g_count", new byte[4]);
        // Each extra tree takes five nodes from at, and its sleep value is at + 9: 30 for the tree
        // at 21 and 39 for the tree at 30, which only the shuffled map has.
        foreach (int at in third ? new[] { 21, 30 } : new[] { 21 })
        {
            nodes[at] = Call(at, 0, -1);
            nodes[at + 1] = Name(at + 1, 0, "begin", at + 2);
            nodes[at + 2] = Call(at + 2, Sleep, -1);
            nodes[at + 3] = Name(at + 3, Sleep, "sleep", at + 4);
            nodes[at + 4] = Node(at + 4, 7, 7, 9, -1, null, new byte[] { (byte)(at + 9), 0, 0xFF, 0xFF });
        }
        return Concat(nodes);
    }

    /// <summary>
    /// Each 40-byte entry holds a zero-padded ASCII name in bytes 0–31, then type, a second short,
    /// the root chunk, and that chunk's 58227-based number.
    /// </summary>
    static byte[] Entry(string name, int type, int second, int chunk)
    {
        byte[] e = new byte[40];
        Encoding.ASCII.GetBytes(name).CopyTo(e, 0);
        BitConverter.GetBytes((short)type).CopyTo(e, 32);
        BitConverter.GetBytes((short)second).CopyTo(e, 34);
        BitConverter.GetBytes((short)chunk).CopyTo(e, 36);
        BitConverter.GetBytes((ushort)(58227 + chunk)).CopyTo(e, 38);
        return e;
    }

    /// <summary>
    /// Each record starts with its ASCII name; the rest of it stays zero.
    /// </summary>
    static byte[] Named(int size, params string[] names)
    {
        var all = new List<byte>();
        foreach (string n in names)
        {
            byte[] e = new byte[size];
            Encoding.ASCII.GetBytes(n).CopyTo(e, 0);
            all.AddRange(e);
        }
        return all.ToArray();
    }

    /// <summary>A tag's data: a header of headerSize bytes, then each block, its count and pointer at its place.</summary>
    class Tag
    {
        public string Class, Name;
        public byte[] Header;
        public List<Tuple<int, int, byte[]>> Blocks = new List<Tuple<int, int, byte[]>>();
        public Tag(string cls, string name, int headerSize) { Class = cls; Name = name; Header = new byte[headerSize]; }
        public Tag Block(int at, int count, byte[] data) { Blocks.Add(Tuple.Create(at, count, data)); return this; }
        /// <summary>
        /// Each block's pointer is offset + data so far + Magic. For scnr at 0x1100 + 16 + 0 + 8 =
        /// 0x1118, the first block points to 0x1118 + 0x250 + Magic = 0x10001368.
        /// </summary>
        public byte[] Data(int offset)
        {
            var data = new List<byte>(Header);
            foreach (var b in Blocks)
            {
                // Header is patched after data has already copied it, so the finished header is
                // copied back over the start of the result.
                BitConverter.GetBytes(b.Item2).CopyTo(Header, b.Item1);
                BitConverter.GetBytes(offset + data.Count + Magic).CopyTo(Header, b.Item1 + 4);
                data.AddRange(b.Item3);
            }
            byte[] all = data.ToArray();
            Header.CopyTo(all, 0);
            return all;
        }
    }

    /// <summary>
    /// Writes the map to a new file and returns its path. Shuffled, its scripts are later, boss and
    /// intro, whose orders in the file, by chunk and by name all differ. Its global block holds
    /// g_count and g_a (a bool) and counts the first globals of them.
    /// </summary>
    public static string Build(string scnrClass = "scnr", bool shuffled = false, int globals = 1)
    {
        // The string block is 32 bytes of strings and zeros plus 96 filler bytes, so its count is
        // 128.
        var strData = new List<byte>();
        foreach (string s in Strings) { strData.AddRange(Encoding.ASCII.GetBytes(s)); strData.Add(0); }
        for (int i = 0; i < 96; i++) strData.Add(0xCD);
        byte[] trigger = new byte[68]; BitConverter.GetBytes((short)1).CopyTo(trigger, 0);
        byte[] bsp = new byte[68]; BitConverter.GetBytes(0xE1000001).CopyTo(bsp, 20);
        byte[] squad = Named(116, "marines");
        byte[] title = new byte[36]; BitConverter.GetBytes((short)2).CopyTo(title, 0);

        // A tag's place in this list is its index, so scnr is tag 3. When shuffled there are three
        // script entries: later at chunk 21, boss at 30 and intro at 9. The global block always
        // holds both entries, but its count is globals. The 0x1E0 block cuts 116 bytes to two
        // 56-byte records, each with its name at byte 4.
        var tags = new List<Tag>
        {
            new Tag("matg", @"globals\globals", 16),
            new Tag("sbsp", @"levels\test\bsp", 0),
            new Tag("bipd", @"objects\chief", 8),
            new Tag(scnrClass, @"levels\test\test", 0x250)
                .Block(0x048, 2, Named(36, "crate", "door"))
                .Block(0x0A0, 1, Named(40, "doors"))
                .Block(0x0F8, 1, Named(68, "start"))
                .Block(0x108, 1, trigger)
                .Block(0x160, 1, squad)
                .Block(0x1B0, strData.Count, strData.ToArray())
                .Block(0x1B8, shuffled ? 3 : 2, shuffled ? Concat(Entry("later", 1, 4, 21), Entry("boss", 4, 4, 30), Entry("intro", 0, 4, 9))
                    : Concat(Entry("main", 0, 4, 9), Entry("helper", 3, 4, 21)))
                .Block(0x1C0, globals, Concat(Entry("g_count", 7, 0, 4), Entry("g_a", 5, 0, 6)))
                .Block(0x1E0, 2, Concat(new byte[4], Named(56, "flag_a", "flag_b")).Take(112).ToArray())
                .Block(0x1F0, 1, title)
                .Block(0x210, 1, bsp)
                .Block(0x238, NodeCount, Nodes(shuffled, globals > 1))
                .Block(0x240, 1, Named(124, "attack")),
            new Tag("hudg", @"ui\hud\default", 0x130).Block(0x124, 2, Named(104, "nav_a", "nav_b")),
            new Tag("char", @"ai\all", 0x60).Block(0x54, 2, Named(32, "guard", "patrol")),
            new Tag("effe", @"effects\boom", 12),
        };

        var file = new MemoryStream();
        var w = new BinaryWriter(file);
        w.Write(Encoding.ASCII.GetBytes("daeh"));
        w.Write(8);
        // String ids and tag names lie between the header and the index.
        string[] ids = { "", "volume_a", "title_a" };
        // The string-id count goes to 0x164, the index address 0x800 to 0x16C and the string table
        // address to 0x170.
        WriteNames(w, 0x800, 0x164, 0x16C, 0x170, ids);
        var names = new List<string>();
        foreach (Tag t in tags) names.Add(t.Name);
        // Tag names go in tag order, so name i belongs to tag i.
        WriteNames(w, 0xA00, 0x2C0, 0x2CC, 0x2C4, names.ToArray());
        file.Position = 0x7FC; w.Write(Encoding.ASCII.GetBytes("toof"));

        // The tag array starts 32 bytes past the index, at 0x1020; the constant is 0x20001020.
        int tagsOffset = IndexOffset + 32, constant = tagsOffset + 0x20000000;
        file.Position = IndexOffset;
        w.Write(constant); w.Write(0); w.Write(constant); w.Write(0xE1000003); w.Write(0xE1000000);
        file.Position = IndexOffset + 0x18; w.Write(tags.Count); w.Write(Encoding.ASCII.GetBytes("sgat"));
        int offset = IndexOffset + MetaStart;
        // Each 16-byte index entry holds the reversed class, an id of 0xE1000000 + i, the pointer
        // offset + Magic and the data length. Tags lie back to back in list order.
        for (int i = 0; i < tags.Count; i++)
        {
            byte[] data = tags[i].Data(offset);
            char[] cls = tags[i].Class.ToCharArray(); Array.Reverse(cls);
            file.Position = tagsOffset + i * 16;
            // unchecked is needed because 0xE1000000 is above int.MaxValue.
            w.Write(Encoding.ASCII.GetBytes(cls)); w.Write(unchecked((int)0xE1000000) + i); w.Write(offset + Magic); w.Write(data.Length);
            file.Position = offset; w.Write(data);
            offset += data.Length;
        }
        int metaSize = offset - (IndexOffset + MetaStart);
        // Rounds up to a multiple of 512: 700 gives 700 + 324 = 1024, and 1024 stays 1024 because
        // (512 − 0) % 512 = 0.
        metaSize += (512 - metaSize % 512) % 512;
        file.SetLength(IndexOffset + MetaStart + metaSize);
        // The total length goes in only after SetLength has fixed it.
        file.Position = 8; w.Write((int)file.Length);
        file.Position = 0x10; w.Write(IndexOffset); w.Write(MetaStart); w.Write(metaSize); w.Write(MetaStart + metaSize);

        // Every call writes a new file with a fresh name in the per-run folder.
        string path = NewFile(".map");
        File.WriteAllBytes(path, file.ToArray());
        return path;
    }

    /// <summary>
    /// Writes the count, the index address and the table address, then each name's table offset at
    /// at + i*4 followed by the zero-terminated name. With tag names the table is at 0xA00 + 28 =
    /// 0xA1C, and the offsets run 0, 16, 32 because the first two names are 15 characters each.
    /// </summary>
    static void WriteNames(BinaryWriter w, int at, int countField, int indexField, int tableField, string[] names)
    {
        int table = at + names.Length * 4, pos = 0;
        w.BaseStream.Position = countField; w.Write(names.Length);
        w.BaseStream.Position = indexField; w.Write(at);
        w.BaseStream.Position = tableField; w.Write(table);
        for (int i = 0; i < names.Length; i++)
        {
            w.BaseStream.Position = at + i * 4; w.Write(pos);
            w.BaseStream.Position = table + pos; w.Write(Encoding.ASCII.GetBytes(names[i])); w.Write((byte)0);
            pos += names[i].Length + 1;
        }
    }
}

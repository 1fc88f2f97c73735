/*
 * Decodes one script syntax record from the first loaded map's reader into fields, storing
 * references to other records as ScriptPointer objects without following them. The reading
 * constructor seeks to a chunk's record and reads its fixed header. It then picks which value
 * field to fill from the expression type and, for type 9, from the value type. Finally it seeks
 * elsewhere to read a name as null-terminated single-byte characters, leaving the reader just past
 * that name. ScriptOffsetInfo must hold the loaded map's offsets before any record is read.
 */
using System;
using System.Collections.Generic;
using HaloMap;


namespace ScriptTools
{
    public class ScriptExpression
    {
        public int Parent;
        public List<int> Children;
        public int ChunkNumber;
        public uint ExpressionIndex;
        public int ExpressionType;
        public int ValueType;
        public int Identity;
        /// <summary>
        /// Null when the record's sibling field is zero or negative; otherwise it holds that chunk
        /// number.
        /// </summary>
        public ScriptPointer Sibling;
        public long StringOffset;
        public string String;
        // Based on Value Type //
        public bool Bool;           // 5
        public byte Byte;
        public int Int;
        public long Long;           // 8
        public float Real;          // 6
        public ScriptPointer Child; // 10 (0) + 8
        public byte[] Hex;          // 12
        // End Based on Value Type //
        public ScriptDatabaseInfo DatabaseInfo;

        /// <summary>
        /// Only this constructor creates Children; the reading constructor leaves it null.
        /// </summary>
        public ScriptExpression()
        {
            Hex = new byte[4];
            Children = new List<int>();
        }

        public ScriptExpression(int chunk)
        {
            System.IO.BinaryReader reader = Maps.map[0].BR;
            // Records are 20 bytes each, so chunk 3 starts at ScriptSyntaxDataStart + 60.
            reader.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (chunk * 20);
            ChunkNumber = chunk;
            ExpressionIndex = reader.ReadUInt16();
            Identity = reader.ReadInt16();
            ValueType = reader.ReadInt16();
            ExpressionType = reader.ReadInt16();
            int sibling = reader.ReadInt16();
            if (sibling > 0)
            {
                Sibling = new ScriptPointer(sibling);
            }
            else Sibling = null;
            // Two bytes between the sibling field and the 32-bit string offset are skipped.
            reader.BaseStream.Position += 2;
            StringOffset = reader.ReadInt32();
            // The value starts at byte 12 of the record, and each case reads only as many bytes as
            // its field needs: one for a bool, two for a short and four for a real, int or hex
            // value.
            if (ExpressionType != 9)
            {
                switch (ExpressionType)
                {
                    case 8:
                        // A function call keeps the chunk number of its first child here.
                        Child = new ScriptPointer(reader.ReadInt16());
                        break;
                    case 10:
                        // With value type 2 the number stays in Int, and the type 10 name lookup
                        // below then uses it as the script entry number.
                        if (ValueType == 2)
                        {
                            Int = reader.ReadInt16();
                        }
                        else Child = new ScriptPointer(reader.ReadInt16());
                        break;
                    default:
                        Int = reader.ReadInt16();
                        break;
                }
            }
            else
            {
                switch (ValueType)
                {
                    case 5: // bool
                        Bool = reader.ReadBoolean();
                        break;
                    case 6: // real
                        Real = reader.ReadSingle();
                        break;
                    case 8: // Long
                        // Only 32 bits are read, and the value is sign-extended into the long
                        // field.
                        Long = reader.ReadInt32();
                        break;
                    case 11:
                        Int = reader.ReadInt16();
                        break;
                    case 12: // hex value
                        Hex = new byte[4];
                        for (int i = 0; i < 4; i++)
                        { 
                            Hex[i] = reader.ReadByte();
                        }
                        break;
                    case 9:
                        break;
                    default:
                        Int = reader.ReadInt16();
                        break;
                }
            }
            // Each byte becomes the character with the same code point, because a zero high byte
            // is added. The terminating zero is consumed but not kept, and a negative StringOffset
            // leaves String null.
            if(ExpressionType == 9 && StringOffset >= 0)
            {
                String = "";
                reader.BaseStream.Position = ScriptOffsetInfo.ScriptStringTableStart + StringOffset;
                byte read = 0x00;
                do
                {
                    read = reader.ReadByte();
                    if (read == 0x00) break;
                    String += BitConverter.ToChar(new byte[] { read, 0 }, 0).ToString();
                }
                while (read != 0);
            }
            else if(ExpressionType == 10)
            {
                // Type 10 reads the name at the start of 40-byte script entry number Int, or, for a
                // call with a child, Identity; entry 2 is at ScriptsOffset + 80.
                reader.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset + ((Child != null ? Identity : Int) * 40);
                byte read = 0x00;
                do
                {
                    read = reader.ReadByte();
                    if (read == 0x00) break;
                    String += BitConverter.ToChar(new byte[] { read, 0 }, 0).ToString();
                }
                while (read != 0);
            }
            else if(ExpressionType == 13)
            {
                // A positive Int selects 40-byte globals entry Int, so Int 2 reads at GlobalsStart
                // + 80. Zero or a negative value reads from the string table at StringOffset
                // instead.
                if(Int > 0)
                { 
                    reader.BaseStream.Position = ScriptOffsetInfo.GlobalsStart + (Int * 40);                    
                }
                else
                {                    
                    reader.BaseStream.Position = ScriptOffsetInfo.ScriptStringTableStart + StringOffset;
                }
                // If the first byte is zero, String stays null here and in the type 10 branch,
                // while type 9 yields an empty string.
                byte read = 0x00;
                do
                {
                    read = reader.ReadByte();
                    if (read == 0x00) break;
                    String += BitConverter.ToChar(new byte[] { read, 0 }, 0).ToString();
                }
                while (read != 0);
            }
            if (ExpressionType == 8)
            {
                // Only function calls get DatabaseInfo, with their identity and value type copied
                // in; its Parameters list starts empty.
                DatabaseInfo = new ScriptDatabaseInfo();
                DatabaseInfo.Identity = Identity;
                DatabaseInfo.ReturnType = ValueType;
            }
        }
    }
}

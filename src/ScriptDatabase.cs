using System;
using System.Collections.Generic;
using System.IO;


namespace ScriptTools
{
    // Summary:
    //     This class is used to hold information that is needed when
    //     manipulating script data. There are methods listed below
    //     for doing this.
    public static class ScriptDatabase
    {
        // Summary:
        //     This list of strings are the keys for each value in the database
        //     where the value is the numeric string representation.
        public static List<string> Strings { get; } = new List<string>();

        // Summary:
        //     This list of ints is associated with the Strings list of strings.
        //     Each index in this list is the script value type for the keyed
        //     string in the Strings list.
        public static List<int> Types { get; } = new List<int>();

        // Summary:
        //     This list of ints is associated with the Strings list of strings.
        //     Each index in this list is the script expression identity for the
        //     keyed string in the Strings list.
        public static List<int> Identities { get; } = new List<int>();

        // Summary:
        //     This list of int arrays is associated with the Strings list of strings.
        //     Each index in this list is the script expression value for the keyed
        //     string in the Strings list. Since, a script expression can contain 8
        //     bytes of data that can represent almost anything, all 8 bytes of data
        //     are in the int array.
        public static List<int[]> Values { get; } = new List<int[]>();

        // Summary:
        //     Adds a string, script value type, script expression identity, and
        //     script expression value to the database. Only add unique values to
        //     the database. If it is possible for the identity and value to be the
        //     same for different names, then it is possible to do the same for the
        //     type; putting type into the keys for the database.
        public static void AddValue(string name, int type, int identity, int[] value)
        {
            // The first entry goes straight in, since an empty list has nothing to order against.
            if (Types.Count == 0)
            {
                Types.Add(type);
                Strings.Add(name);
                Identities.Add(identity);
                Values.Add(value); return;
            }
            int index = Types.IndexOf(type);
            int lastIndex = Types.LastIndexOf(type);
            // A type not yet present starts a new group. Groups are kept in descending type order,
            // so the entry goes before the first smaller type, or at the end if none is smaller.
            // For example, adding 6 to {12, 8, 5} gives {12, 8, 6, 5}.
            if (index == -1 || lastIndex == -1) // Add type to the list
            {                                   // and all associated values
                for (int i = 0; i < Types.Count; i++)
                {
                    if (Types[i] < type)
                    {
                        Types.Insert(i, type);
                        Values.Insert(i, value);
                        Identities.Insert(i, identity);
                        Strings.Insert(i, name);
                        return;
                    }
                }
                Types.Add(type);
                Values.Add(value);
                Identities.Add(identity);
                Strings.Add(name);
                return;
            }
            // A null name is stored as "!" so that the character comparison below always has a
            // string to work on.
            if (name == null) name = "!";
            // Within the type's group, names are ordered by descending character code. The new
            // name goes before the first entry it beats at the first differing character, so
            // adding "b" lands ahead of "a". Entries that only share a prefix with it are passed
            // over, and a name that beats none goes after the group's last entry.
            for (int i = index; i <= lastIndex; i++)
            {
                char[] otherString = Strings[i].ToCharArray();
                char[] addString = name.ToCharArray();
                int length = otherString.Length > addString.Length ? addString.Length : otherString.Length;
                for (int j = 0; j < length; j++)
                {
                    if (addString[j] > otherString[j])
                    {
                        Strings.Insert(i, name);
                        Types.Insert(i, type);
                        Identities.Insert(i, identity);
                        Values.Insert(i, value);
                        return;
                    }
                    else if (otherString[j] > addString[j])
                    {
                        break;
                    }
                }
            }
            Strings.Insert(lastIndex + 1, name);
            Types.Insert(lastIndex + 1, type);
            Identities.Insert(lastIndex + 1, identity);
            Values.Insert(lastIndex + 1, value);
        }
        
        /// <summary>
        /// Writes one tab-separated line per entry: type, name, identity and the value in hex.
        /// </summary>
        public static void Save(FileInfo file)
        {
            using (StreamWriter writer = file.CreateText())
            {
                for (int i = 0; i < Strings.Count; i++)
                {
                    string valueString = "";
                    // Only the first four ints of each value are written, so every Values array
                    // must hold at least four. For example, {255, 16, 0, 1} becomes "FF 10 0 1 "
                    // with a trailing space.
                    for (int j = 0; j < 4; j++)
                    {
                        valueString += Values[i][j].ToString("X") + " ";
                    }
                    writer.WriteLine(Types[i] + "\t" + Strings[i] + "\t" + Identities[i] + "\t" + valueString);
                }
            }
        }
    }
}

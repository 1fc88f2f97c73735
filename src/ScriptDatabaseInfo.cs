/*
 * Records each distinct command signature, meaning identity, return type and parameter value
 * types, in one shared static list. It can then write that list to a text file. Add rejects any
 * signature already present, and Save sorts the list with ScriptDatabaseInfoComparer before
 * writing it, so entries come out grouped by identity.
 */
using System.Collections.Generic;
using System.IO;


namespace ScriptTools
{
    public class ScriptDatabaseInfo
    {
        public int Identity;
        public int ReturnType;
        public string Name;
        public List<int> Parameters;
        
        public ScriptDatabaseInfo()
        {
            Parameters = new List<int>();
        }

        public static List<ScriptDatabaseInfo> Entries { get; } = new List<ScriptDatabaseInfo>();

        /// <summary>
        /// An entry counts as a duplicate when its identity, return type and full parameter list
        /// all match, in order. Name is not compared, so the first name added for a signature is
        /// the one kept.
        /// </summary>
        public static void Add(ScriptDatabaseInfo info)
        {
            for(int i = 0; i < Entries.Count; i++)
            {
                if(Entries[i].Identity == info.Identity && Entries[i].ReturnType == info.ReturnType && Entries[i].Parameters.Count == info.Parameters.Count)
                {
                    bool result = true;
                    for(int j = 0; j < info.Parameters.Count; j++)
                    {
                        if (Entries[i].Parameters[j] != info.Parameters[j])
                        {
                            result = false;
                            break;
                        }
                    }
                    if (result) return;
                }
            }
            Entries.Add(info);
        }

        public static void Save(FileInfo file)
        {
            // The sort is done in place, so Entries stays in this order after Save returns.
            Entries.Sort(new ScriptDatabaseInfoComparer());
            using (StreamWriter writer = file.CreateText())
            {
                for (int i = 0; i < Entries.Count; i++)
                {
                    ScriptDatabaseInfo info = Entries[i];
                    string parameterTypes = "";                    
                    for (int j = 0; j < info.Parameters.Count; j++)
                    {
                        int index = info.Parameters[j];
                        // A parameter code outside the Names array is dropped from the line
                        // without leaving any placeholder.
                        if(index >= 0 && index < ScriptValueTypes.Names.Length)
                        {
                            parameterTypes += "\t" + ScriptValueTypes.Names[Entries[i].Parameters[j]];
                        }
                        
                    }
                    // The line is tab separated, and parameterTypes already starts with a tab. So
                    // identity 5, return code 4, name "sleep" and one parameter code 7 give
                    // "5\tvoid\tsleep\t\tshort".
                    writer.WriteLine(Entries[i].Identity + "\t" + ScriptValueTypes.Names[Entries[i].ReturnType] + "\t" + Entries[i].Name + "\t" + parameterTypes);
                }
                // The file ends with one empty line after the last entry.
                writer.WriteLine("");
            }
        }
    }
}

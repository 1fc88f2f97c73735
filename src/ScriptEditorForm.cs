using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using HaloMap;

namespace ScriptTools
{
    /// <summary>
    /// Editor window holding one script's text in a multiline box under a menu with a single
    /// Compile item. The static methods do the reading, parsing and writing, and work through the
    /// shared static lists and the map rather than through fields of their own.
    /// </summary>
    public class ScriptEditorForm : Form
    {
        /// <summary>
        /// Index into ScriptListForm.scripts of the script being edited; the Compile click passes
        /// it to getsize and writeScript. Nothing in this class assigns it, so whoever opens the
        /// form must set it first.
        /// </summary>
        public int scriptNum;

        private IContainer components;
        private TextBox textBox1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem compileToolStripMenuItem;

        public ScriptEditorForm()
        {
            InitializeComponent();
        }

        public static string Decompile(Script sinfo)
        {
            // Uses the display name of the script's Type and starts the walk at its ChunkNumber,
            // with collection into the databases turned on.
            return decomp("script", ScriptTypes.Names[sinfo.Type], sinfo.Name, sinfo.ChunkNumber, true);
        }
		
		/// <summary>
		/// Walks the expression tree without recursion and returns its text. Chunks keeps every
		/// expression in the order reached, and Depth holds indices into Chunks of the groups whose
		/// children are being written, innermost last. A group (expression type 8, or 10 with a
		/// value type other than 2) is visited twice: first to open its bracket and step to its
		/// child, then again, found through Depth, to step to its sibling or close further. The
		/// do-while lets the first pass run while Depth is still empty.
		/// </summary>
		public static string decomp(string scriptType, string typetext, string name, int chunkNumber, bool database)
		{
			// Every record read positions the first loaded map's reader directly from a chunk
			// number.
			BinaryReader BR = Maps.map[0].BR;
			
			List<ScriptExpression> Chunks = new List<ScriptExpression>();
            List<int> Depth = new List<int>();
			
            string plaintext = "";
            // Header text "(<scriptType> <type name> <name> "; its matching bracket is appended
            // after the loop.
            plaintext += "(" + scriptType + " " + typetext + " " + name + " ";

            // Current indentation: one space to start, one more for each level opened at a
            // begin-style group, one fewer when such a level closes.
            String tabs = " ";
            
            // The expression is built for the given chunk number; its Child and Sibling pointers
            // drive the walk, and it goes into Chunks as soon as it is reached.
            ScriptExpression current = new ScriptExpression(chunkNumber);
            Chunks.Add(current);
			
			do
            {
                // Samples raw values for types whose name is "unknown", or type 12, from
                // expressions that are not type-8 groups: the four bytes at offset 16 of the
                // record, where comp writes a leaf's value bytes, are stored with the expression's
                // string, type and identity. The 0..56 bounds keep the name lookup within that
                // range.
                if (current.ExpressionType != 8 && current.ValueType >= 0 && current.ValueType < 57 &&
                    (ScriptValueTypes.Names[current.ValueType] == "unknown" || current.ValueType == 12) && database)
                {
                    // Records are 20 bytes each, so chunk n starts at n * 20; for chunk 10 the
                    // value bytes are read from ScriptSyntaxDataStart + 216.
                    BR.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (current.ChunkNumber * 20) + 16;
                    int[] hex = new int[4];
                    for (int i = 0; i < 4; i++)
                    {
                        hex[i] = BR.ReadByte();
                    }
                    ScriptDatabase.AddValue(current.String, current.ValueType, current.Identity, hex);
                }

                // Records argument types for the open built-in call, a type-8 group with Identity
                // above 1. Depth's top equal to Chunks.Count - 2 means the current expression is
                // that group's first child, the call's name, so it is left out; a group being
                // returned to has its child already marked followed, so each argument is counted
                // once, on its first visit.
                if (Depth.Count > 0 && Chunks[Depth[Depth.Count - 1]].ExpressionType == 8 && Chunks[Depth[Depth.Count - 1]].Identity > 1 &&
                    Depth[Depth.Count - 1] != Chunks.Count - 2 && (current.Child == null || !current.Child.Followed) && database)
                {
                    Chunks[Depth[Depth.Count - 1]].DatabaseInfo.Parameters.Add(current.ValueType);
                }

                if (current.ExpressionType == 8 || (current.ExpressionType == 10 && current.ValueType != 2))
                {
                    if (current.Child.Followed) //means we've finished the chunks children
					{
                        if (current.Sibling == null) //we've reached a closing bracket
						{

                            current = Chunks[Depth[Depth.Count - 1]]; //this moves us back our original position based on depth
                            Depth.Remove(Depth[Depth.Count - 1]);

                            // A begin-style group (Identity 0 or 1, which comp gives to begin and
                            // begin_random) closes on its own line one level less indented; a call
                            // instead hands its collected name and argument types to
                            // ScriptDatabaseInfo.
                            if (current.Identity < 2)
                            {
                                tabs = tabs.Substring(1, tabs.Length - 1);
                                plaintext += "\r\n" + tabs;
                            }
							else if (current.DatabaseInfo != null)
							{
								ScriptDatabaseInfo.Add(current.DatabaseInfo);
							}

                            // This bracket closes the group just returned to, not the one being
                            // left; that group is marked followed, so the next pass moves on to
                            // its sibling or closes again.
                            plaintext += ")";
                        }
						else
						{
                            // Moving to a sibling adds the expression to Chunks but not to Depth,
                            // so Depth's top stays the enclosing group.
                            plaintext += " ";
							current = new ScriptExpression(current.Sibling.ChunkNumber);
                            Chunks.Add(current);
                        }
                    }
					else //we move into the chunks children
					{
                        // Chunks.Count - 1 is current's own index, since each expression is
                        // appended to Chunks as soon as it is reached.
                        Depth.Add(Chunks.Count - 1);
                        //if it's a new script or its parent is a new script then go to a new line
                        if (current.Identity < 2 || (Chunks.Count > 1 && Chunks[Chunks.Count - 2].Identity < 2))
                        {
                            // Chunks[Count - 2] is the entry appended just before this group, so a
                            // group starts a new, deeper line when it is begin-style itself or
                            // when that previous entry has Identity below 2.
                            tabs += " ";
                            plaintext += "\r\n" + tabs;
                        }
                        else if (current.ValueType == 4)
                        {
                            // A group of value type 4 that opens no new level still starts on a
                            // new line at the current indent.
                            plaintext += "\r\n" + tabs;
                        }
						plaintext += "(" ;
                        // Marking the child pointer makes the second visit to this group take the
                        // followed branch.
                        current.Child.Followed = true;
                        current = new ScriptExpression(current.Child.ChunkNumber);
                        Chunks.Add(current);
                        if (Chunks[Depth[Depth.Count - 1]].ExpressionType == 8)
                        {
                            // A call's first child is its name, which becomes the name of the
                            // signature gathered for it.
                            Chunks[Depth[Depth.Count - 1]].DatabaseInfo.Name = current.String;
                        }
						
						
					}
                }
				else
				{
                    // Leaves print by expression type: 9 as a literal formatted by value type, 10
                    // (a script call, as comp marks them, here with value type 2) as "(name)"
                    // without descending, 13 as the expression's string.
                    switch (current.ExpressionType)
                    {
                        case 9:
							switch(current.ValueType)
							{
								case 4:
									plaintext += "void";
									break;
								case 5:
									plaintext += current.Bool;
									break;
								case 6:
									plaintext += current.Real;
									break;
								case 7:
									plaintext += current.Int;
									break;
								case 8:
									plaintext += current.Long;
									break;
								case 9:
									// Quoted so comp reads it back as one token up to the closing
									// quote, spaces included.
									plaintext += "\"" + current.String + "\"";
									break;
								case 11:
									// Spaces become underscores because comp ends an unquoted
									// token at a space.
									plaintext += current.String.Replace(' ', '_');
									break;
								default:
									plaintext += current.String;
									break;
							}
                            break;
                        case 10:
							if (current.ValueType == 4)
							{
								plaintext += "\r\n" + tabs;
							}
							plaintext += "(" + current.String + ")";
                            break;
						case 13:
                            plaintext += current.String;
                            break;
                        default:
                            // Unrecognised expression types stay visible in the text with their
                            // type number and string.
                            plaintext += "<UNKNOWN:" + current.ExpressionType + ", " + current.String + ">";
                            break;
					}
										
					//if there's no sibling move us to the parent chunk
                    if (current.Sibling == null)
                    {
                        // With Depth empty the root itself was a leaf and nothing is popped;
                        // otherwise the walk returns to the enclosing group and closes its
                        // bracket.
                        if (Depth.Count > 0)
                        {
                            current = Chunks[Depth[Depth.Count - 1]];
                            Depth.Remove(Depth[Depth.Count - 1]);
                            plaintext += ")";
                            // Closing a built-in call hands its signature to ScriptDatabaseInfo,
                            // as in the group branch above.
                            if (current.Identity > 1 && current.DatabaseInfo != null)
                            {
                                ScriptDatabaseInfo.Add(current.DatabaseInfo);
                            }
                        }
                        // if it's a new script or its parent is a new script then remove a tab
                        if (current.Identity < 2) 
                        {
                            // current is now the group just returned to, or the leaf itself when
                            // nothing was popped; a begin-style one drops a level of indent.
                            tabs = tabs.Substring(1, tabs.Length - 1);
                            plaintext += "\r\n" + tabs;
                        }
                    }
					else //otherwise we move to the sibling chunk
					{
                        plaintext += " ";
						current = new ScriptExpression(current.Sibling.ChunkNumber);
                        Chunks.Add(current);
					}
				}
			}
			while (Depth.Count > 0);
            
            // A script's text ends with its closing bracket on its own line; a global's closes on
            // the same line.
            if (scriptType == "script")
            {
                plaintext += "\r\n)";
            }
            else
            {
                plaintext += ")";
            }
			return plaintext;
		}

        /// <summary>
        /// A global's header uses the name of its value type, not a script type.
        /// </summary>
        public static string DecompileGlobal(ScriptGlobal gbl)
        {
			return decomp("global", ScriptValueTypes.Names[gbl.Type], gbl.Name, gbl.ChunkNumber, true);
        }

        /// <summary>
        /// Fills the text box for the given script, then saves what the walk collected:
        /// ScriptDatabase to log.txt and ScriptDatabaseInfo to db.txt in the application folder,
        /// with any existing db.txt deleted before that save.
        /// </summary>
        public void decompile(Script sinfo)
        {
            textBox1.Text = Decompile(sinfo);
            FileInfo dbfinfo = new FileInfo(Path.Combine(Application.StartupPath, "db.txt"));
            if (dbfinfo.Exists)
            {
                dbfinfo.Delete();
            }
            ScriptDatabase.Save(new FileInfo(Path.Combine(Application.StartupPath, "log.txt")));
            ScriptDatabaseInfo.Save(dbfinfo);
        }

		/// <summary>
		/// Parses script or global text into expression records numbered from startChunk plus a
		/// header, returning null after a message on the errors it detects. Chunks gets one
		/// ScriptExpression per record in record order, so entry k becomes chunk startChunk + k;
		/// Depth holds Chunks indices of open groups; parameterNumberArray runs parallel to Chunks
		/// and, for a call group, holds the index in ScriptDatabaseInfo.Entries of the overload
		/// currently chosen. When a choice proves wrong the loop handles the same character again
		/// with continue after changing it, so overloads of one call must lie next to each other in
		/// Entries.
		/// </summary>
		public static scriptInfo comp(string script, int startChunk)
		{	
			scriptInfo info = new scriptInfo();
			List<ScriptExpression> Chunks = new List<ScriptExpression>();
            List<int> Depth = new List<int>();
            List<int> parameterNumberArray = new List<int>();
            
            int start;
			int end;
			
			// Header word: the text between the first '(' and the next space, compared
			// case-insensitively.
			start = script.IndexOf('(') + 1;
            end = script.IndexOf(' ', start);
			if (script.Substring(start, end - start).ToLower() == "script")
			{
                info.type = type.Script;
			}
			else if (script.Substring(start, end - start).ToLower() == "global")
			{
				info.type = type.Global;
			}
            else
            {
                MessageBox.Show("Error!  Invalid header!");
                return null;
            }
			
			start = end + 1;
            end = script.IndexOf(' ', start);
			// Type word, looked up as a value type for a global and as a script type for a script;
			// the low two bytes of its index go to header bytes 32-33.
			string stype = script.Substring(start, end - start);
            
            if (info.type == type.Global)
            {
                byte[] typeHex = BitConverter.GetBytes(ScriptValueTypes.GetIndex(stype));
                info.header[32] = typeHex[0];
                info.header[33] = typeHex[1];
            }
            else
            {
                byte[] typeHex = BitConverter.GetBytes(ScriptTypes.GetIndex(stype));
                info.header[32] = typeHex[0];
                info.header[33] = typeHex[1];
            }
            // Bytes 36-37 hold the start chunk and 38-39 the start chunk plus 58227, both as low
            // 16 bits; for startChunk 100 that is 58327 = 0xE3D7, stored as D7 E3.
            byte[] startChunkHex = BitConverter.GetBytes(startChunk);
            info.header[36] = startChunkHex[0];
            info.header[37] = startChunkHex[1];

            byte[] indexHex = BitConverter.GetBytes(58227 + startChunk);
            info.header[38] = indexHex[0];
            info.header[39] = indexHex[1];

			// The name runs up to a space, CR, tab or '('.
			start = end + 1;
			end = script.IndexOfAny(new char[] {' ', '\r', '\t', '('}, start);
			string sname = script.Substring(start, end - start);
			char[] nameArray = script.ToCharArray(start, end - start);
			
			// The body starts at the next '('; with none, as in "(global <type> x 5)", end falls
			// back to the character after the name, here the 5.
			start = end + 1;
			end = script.IndexOfAny(new char[] {'('}, start);
			if (end == -1)
				end = start;
			
			// Bytes 0-31 take the name, one byte per character, cut at 32; a shorter name leaves
			// the remaining bytes untouched.
			for (int i = 0; i < (nameArray.Length < 32 ? nameArray.Length : 32); i++)
			{
				info.header[i] = (byte)nameArray[i];
			}
			
			// Each pass adds one record, or two for '('. The loop leaves on a ')' when no group is
			// open.
			while (true)
			{
				// Each record's parent is the innermost open group, and its chunk number is fixed
				// now from its position, since it will be appended at Chunks.Count.
				ScriptExpression current = new ScriptExpression();
                ScriptExpression parent = null;
                if (Depth.Count > 0)
                {
                    current.Parent = Depth[Depth.Count - 1];
                }
                current.ChunkNumber = startChunk + Chunks.Count;
                current.ExpressionIndex = (uint)(startChunk + Chunks.Count + 58227);
				// An opening bracket yields two records: the group (type 8) and right after it its
				// name record (type 9, value type 2), which is why the group's child pointer is
				// one past its own chunk.
				if (script.Substring(end, 1) == "(")
				{
                    //add a child
                    if (Chunks.Count > 0)
                    {
                        //if is has children add a Follower pointer to its last children
                        if (Chunks[current.Parent].Children.Count > 0)
                        {
                            // Sibling links chain a group's name record to its first argument and
                            // each argument to the next; Children lists arguments only, so with no
                            // arguments yet the link starts from the name record at Parent + 1.
                            Chunks[Chunks[current.Parent].Children[Chunks[current.Parent].Children.Count - 1]].Sibling = new ScriptPointer(Chunks.Count + startChunk);
                        }
                        //if not add a follower pointer to the script/parentheses
                        else
                        {
                            Chunks[current.Parent + 1].Sibling = new ScriptPointer(Chunks.Count + startChunk);
                        }
                    }

					Depth.Add(Chunks.Count); //number of valid parents
                    // Keeps parameterNumberArray as long as Chunks; the pass adds a second entry
                    // at its end for the name record.
                    parameterNumberArray.Add(0); //current part
					
					
					current.ExpressionType = 8; //"(()x" type
					parent = current;

					current = new ScriptExpression();
					current.Parent = Chunks.Count;
					parent.Child = new ScriptPointer(Chunks.Count + startChunk + 1);

					Chunks.Add(parent);
					current.ChunkNumber = startChunk + Chunks.Count;
                    current.ExpressionIndex = (uint)(startChunk + Chunks.Count + 58227);
                    
					parameterNumberArray[current.Parent] = 0;
					current.ExpressionType = 9; //"plaintext" type
					current.ValueType = 2; //void
					
					// Skips the '(' so the name is read next.
					end++;
                }
				else
				{
					if (script.Substring(end, 1) == ")") //it's a closing paranthasese
					{
						// A ')' with no open group is the header's own closing bracket and ends
						// parsing.
						if (Depth.Count <= 0)
							break;
						current = Chunks[Depth[Depth.Count - 1]];
						
                        // Type checks apply only to groups nested in another group; the outermost
                        // body group has no enclosing call to check against.
                        if (Depth.Count > 1)
                        {
                            // parameterNumber is the closing group's chosen overload, and identity
                            // is that overload's Identity, used below to find its sibling
                            // overloads.
                            int parameterNumber = parameterNumberArray[Depth[Depth.Count - 1]];
                            int identity = ScriptDatabaseInfo.Entries[parameterNumber].Identity;
                            if (current.ExpressionType == 10) //compile on
                            {
                                // A begin takes any number of children; a command needs a
                                // parameter of the script's return type at this position.
                                if (Chunks[current.Parent].Identity < 2 || (ScriptDatabaseInfo.Entries[parameterNumberArray[current.Parent]].Parameters.Count > Chunks[current.Parent].Children.Count &&
                                    ScriptDatabaseInfo.Entries[parameterNumberArray[current.Parent]].Parameters[Chunks[current.Parent].Children.Count] == current.ValueType))
                                {
                                    // Accepted as the parent's next argument; the number of
                                    // arguments already accepted is the parameter position
                                    // checked, so a third argument is checked against
                                    // Parameters[2].
                                    Chunks[current.Parent].Children.Add(Depth[Depth.Count - 1]);
                                }
								else
								{
									// Another overload of the parent that takes the script's type is
									// sought; the same ')' is then handled again with it.
									int repId = ScriptDatabaseInfo.Entries[parameterNumberArray[current.Parent]].Identity;
									int tempnum = parameterNumberArray[current.Parent];
									// Scans forward from the chosen overload while entries keep
									// the same Identity.
									while (tempnum < ScriptDatabaseInfo.Entries.Count && ScriptDatabaseInfo.Entries[tempnum].Identity == repId)
									{
                                        if (ScriptDatabaseInfo.Entries[tempnum].Parameters.Count > Chunks[current.Parent].Children.Count &&
											ScriptDatabaseInfo.Entries[tempnum].Parameters[Chunks[current.Parent].Children.Count] == current.ValueType)
                                        {
                                            parameterNumberArray[current.Parent] = tempnum;
                                            break;
                                        }
									
										tempnum++;
									}
                                    // The scan ended without a break, at the list's end or at
                                    // another Identity.
                                    if (tempnum == ScriptDatabaseInfo.Entries.Count || repId != ScriptDatabaseInfo.Entries[tempnum].Identity)
									{
										MessageBox.Show("Invalid Parameters\n" + Chunks[current.Parent + 1].String, "Error!");
										return null;
									}
                                    continue;
                                }
                            }
                            else if (Chunks[current.Parent].Identity > 1)
                            {
                                // The parent's chosen overload takes no more arguments, so the
                                // next entry in Entries is chosen and the same ')' handled again.
                                if (Chunks[current.Parent].Children.Count >= ScriptDatabaseInfo.Entries[parameterNumberArray[current.Parent]].Parameters.Count)
                                {
                                    parameterNumberArray[current.Parent]++;
                                    continue;
                                }

								// param is the type the parent's overload expects at this
								// position.
								int parameter = ScriptDatabaseInfo.Entries[parameterNumberArray[current.Parent]].Parameters[Chunks[current.Parent].Children.Count];
                                int parameterIdentity = ScriptDatabaseInfo.Entries[parameterNumberArray[current.Parent]].Identity;
                                if (parameter == ScriptDatabaseInfo.Entries[parameterNumber].ReturnType)
                                {
                                    // The nested call takes the return type of its chosen
                                    // overload.
                                    current.ValueType = ScriptDatabaseInfo.Entries[parameterNumber].ReturnType;
                                    Chunks[current.Parent].Children.Add(Depth[Depth.Count - 1]);
                                }
                                else
                                {
                                    // First the nested call is re-chosen: its overloads from the
                                    // current one on, with the same Identity, are searched for one
                                    // returning param. A change in its parameterNumberArray entry
                                    // means one was found.
                                    int previousParameter = parameterNumberArray[current.Parent];
                                    int i = parameterNumber;
                                    while (ScriptDatabaseInfo.Entries[i].Identity == identity)
                                    {
                                        if (ScriptDatabaseInfo.Entries[i].ReturnType == parameter)
                                        {
                                            parameterNumberArray[Depth[Depth.Count - 1]] = i;
                                            break;
                                        }
                                        i++;
                                    }
                                    if (parameterNumberArray[Depth[Depth.Count - 1]] != parameterNumber)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        // Failing that, the parent is re-chosen: an overload of
                                        // the same Identity whose parameter at this position is
                                        // the nested call's return type; comparing with
                                        // previousParameter tells whether one was found.
                                        i = parameterNumberArray[current.Parent];
                                        while (ScriptDatabaseInfo.Entries[i].Identity == parameterIdentity)
                                        {
                                            if (ScriptDatabaseInfo.Entries[i].Parameters.Count > Chunks[current.Parent].Children.Count &&
                                                ScriptDatabaseInfo.Entries[i].Parameters[Chunks[current.Parent].Children.Count] == ScriptDatabaseInfo.Entries[parameterNumber].ReturnType)
                                            {
                                                parameterNumberArray[current.Parent] = i;
                                                break;
                                            }
                                            i++;
                                        }
                                        if (parameterNumberArray[current.Parent] != previousParameter)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            // Neither call has an overload that fits the other;
                                            // Parent + 1 is the parent's name record, whose string
                                            // names it in the message.
                                            MessageBox.Show("Parameter Mismatch\n" + Chunks[current.Parent + 1].String, "Error!");
                                            return null;
                                        }
                                    }
                                }
                            }
							else
							{
								// Inside a begin-style group any nested call is accepted and takes
								// its chosen overload's return type.
								current.ValueType = ScriptDatabaseInfo.Entries[parameterNumber].ReturnType;
								Chunks[current.Parent].Children.Add(Depth[Depth.Count - 1]);
							}
                        }
						if (current.Identity < 2 && current.ExpressionType == 8)
						{
							// A begin-style group takes the value type of its last argument; for a
							// script body this becomes the return type written at header byte 34.
							current.ValueType = Chunks[current.Children[current.Children.Count - 1]].ValueType;
						}
						// The group is closed; later tokens attach to the group below it.
						Depth.RemoveAt(Depth.Count - 1);
						// Steps past the ')' and any spaces, CR, LF and tabs after it: length
						// starts at 1 for the bracket, so ")\r\n  (" gives 5 and leaves end on the
						// '('.
						int length = 1;
						CharEnumerator ce = (script.Substring(end + 1)).GetEnumerator();
						ce.MoveNext();
						while (ce.Current == ' ' || ce.Current == '\r' || ce.Current == '\n' || ce.Current == '\t')
                        {
							length++;
						    ce.MoveNext();
                        }
						end += length;
						continue;
					}
                    else
                    {
                        if (Chunks.Count > 0)
                        {
                            //if is has children add a Follower pointer to its last children
                            if (Chunks[current.Parent].Children.Count > 0)
                            {
                                Chunks[Chunks[current.Parent].Children[Chunks[current.Parent].Children.Count - 1]].Sibling = new ScriptPointer(Chunks.Count + startChunk);
                            }
                            //if not add a follower pointer to the script/parentheses
                            else
                            {
                                Chunks[current.Parent + 1].Sibling = new ScriptPointer(Chunks.Count + startChunk);
                            }
                        }
                        // A bare token is a leaf of type 9; its value type and bytes are settled
                        // below.
                        current.ExpressionType = 9;
                    }
				}
				
                string lookforstring;
				// A quoted token runs to the next double quote and may contain spaces; end moves
				// past the closing quote.
				if (script.Substring(end, 1) == "\"")
				{
					start = end + 1;
					end = script.IndexOf('"', start);
					lookforstring = script.Substring(start, end - start);
					end++;
				}
				else
				{
					// An unquoted token stops at a space, CR, tab or bracket; LF is not a stopper
					// but is skipped as whitespace after a CR.
					start = end;
					end = script.IndexOfAny(new char[] {' ', '\r', '\t', '(', ')'}, start);
					lookforstring = script.Substring(start, end - start);
				}
                
                // Numbers and true/false get no string-table entry, so "5" (which parses as a
                // float) keeps none; every other token, names included, is found in or added to
                // the string table and the record keeps its byte offset.
                if (lookforstring != "(" && !float.TryParse(lookforstring, out _) && !bool.TryParse(lookforstring, out _))
				{
					current.StringOffset = getStringPointer(lookforstring);
				}
				
				// Skips whitespace after the token so end rests on the next token or bracket.
				int len = 0;
				CharEnumerator enumer = (script.Substring(end)).GetEnumerator();
				enumer.MoveNext();
				while (enumer.Current == ' ' || enumer.Current == '\r' || enumer.Current == '\n' || enumer.Current == '\t')
                { 
					len++;
					enumer.MoveNext();
				}
				end += len;


                // This pass opened a group, so the token names the call: begin and begin_random
                // get Identity 0 and 1, script names are tried next and database entries last, so
                // a script whose name matches a database entry is the one chosen.
                if (parent != null)
                {
                    int scriptIndex = -1;
                    // The name record is typed 2 whatever it names.
                    current.ValueType = 2;
                    current.String = lookforstring;
                    if (lookforstring == "begin")
                    {
                        scriptIndex = 0;
                        current.Identity = 0;
                        parent.Identity = 0;
                    }
                    else if (lookforstring == "begin_random")
                    {
                        scriptIndex = 1;
                        current.Identity = 1;
                        parent.Identity = 1;
                    }
                    else
                    {
                        // A script call turns the group into type 10 carrying the script's entry
                        // number as Identity and its return type as value type.
                        for (int i = 0; i < ScriptListForm.scripts.Length; i++)
                        {

                            if (ScriptListForm.scripts[i].Name == lookforstring)
                            {
                                scriptIndex = i;
                                current.Identity = ScriptListForm.scripts[i].EntryNumber;
                                parent.Identity = ScriptListForm.scripts[i].EntryNumber;
                                parent.ExpressionType = 10;
                                parent.ValueType = ScriptListForm.scripts[i].ReturnType;
                                break;
                            }
                        }
                    }
                    if (scriptIndex < 0)
                    {
                        // The first entry with the name becomes the starting overload; the
                        // argument checks and the ')' handling move on from it to later ones.
                        for (int i = 0; i < ScriptDatabaseInfo.Entries.Count; i++)
                        {
                            if (ScriptDatabaseInfo.Entries[i].Name == lookforstring)
                            {
                                scriptIndex = i;
                                current.Identity = ScriptDatabaseInfo.Entries[i].Identity;
                                parent.Identity = ScriptDatabaseInfo.Entries[i].Identity;
                                parameterNumberArray[current.Parent] = i;
                                break;
                            }
                        }
                    }
                    if (scriptIndex < 0)
                    {
                        MessageBox.Show("Unknown Script:\n" + lookforstring, "Error");
                        return null;
                    }
                }
                else
                {
                    BinaryReader BR = Maps.map[0].BR;
                    // A value inside a body; the other case is a global whose value is a bare
                    // token, where Chunks is still empty.
                    if (info.type == type.Script || Chunks.Count > 0)
                    {
                        // Begin-style groups accept any value without a type check.
                        if (Chunks[current.Parent].Identity < 2)
                        {
                            Chunks[current.Parent].Children.Add(Chunks.Count);
                        }
                        else
                        {
                            // Tries overloads in order from the chosen one; each with a parameter
                            // at this position sets the expected type, and a global of the token's
                            // name, or a value getvalue can read as that type, ends the search. A
                            // failed read moves the chosen overload on.
                            for (int j = parameterNumberArray[current.Parent]; ; j++)
                            {
                                // Overloads are walked while the entry name still equals the call
                                // name. Reaching another name, or the end of the list, means no
                                // overload accepts this value.
                                if (j == ScriptDatabaseInfo.Entries.Count || ScriptDatabaseInfo.Entries[j].Name != Chunks[current.Parent + 1].String)
                                {
                                    string offender = Chunks[current.Parent + 1].String;
                                    MessageBox.Show("Invalid Parameters\n" + lookforstring + "\n" + offender);
                                    return null;
                                }
                                else
                                {
                                    if (ScriptDatabaseInfo.Entries[j].Parameters.Count > Chunks[current.Parent].Children.Count)
                                    {
                                        int param = ScriptDatabaseInfo.Entries[j].Parameters[Chunks[current.Parent].Children.Count];
                                        current.ValueType = param;
                                        // Identity is preset to the expected type; for type 2,
                                        // getvalue reads it back to tell whether a match was
                                        // found.
                                        current.Identity = param;
                                        // A global reference takes precedence over a literal: it
                                        // becomes type 13 with the global's index as value and the
                                        // global's own type.
                                        for (int k = 0; k < ScriptListForm.globals.Length; k++)
                                        {
                                            if (ScriptListForm.globals[k].Name == lookforstring)
                                            {
                                                current.ExpressionType = 13;
                                                current.Int = k;
                                                current.Hex = BitConverter.GetBytes(k);
                                                current.ValueType = ScriptListForm.globals[k].Type;
                                                current.String = lookforstring;
                                                break;
                                            }
                                        }
                                        if (current.ExpressionType == 13)
                                        {
                                            break;
                                        }
                                        bool parsed = getvalue(ref current, param, lookforstring);
                                        if (current == null)
                                        {
                                            MessageBox.Show("Problem with the script!");
                                            return null;
                                        }
                                        else if (parsed)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            parameterNumberArray[current.Parent]++;
                                        }
                                    }
                                }
                            }
                            // Recorded as an argument only after an overload accepted it; the
                            // index is the one it gets at the append below.
                            Chunks[current.Parent].Children.Add(Chunks.Count);
                        }

                    }
                    else
                    {
                        // The global's type from header byte 32, the low byte of its type index,
                        // is the expected type of its value.
                        int param = info.header[32];
                        for (int i = 0; i < ScriptListForm.globals.Length; i++)
                        {
                            if (ScriptListForm.globals[i].Name == lookforstring)
                            {
                                current.ExpressionType = 13;
                                current.Int = i;
                                current.Hex = BitConverter.GetBytes(i);
                                current.ValueType = ScriptListForm.globals[i].Type;
                                current.String = lookforstring;
                                break;
                            }
                        }
                        if (current.ExpressionType != 13)
                        {
                            if (!getvalue(ref current, param, lookforstring))
                            {
                                MessageBox.Show("Invalid Global value!");
                                return null;
                            }
                        }
                        // The record keeps the global's declared type, replacing a referenced
                        // global's type set above.
                        current.ValueType = param;
                        current.Identity = param;
                    }
                }

                // Appending here keeps parameterNumberArray parallel to Chunks.
                Chunks.Add(current);
                parameterNumberArray.Add(0);
            }
			
			// Header bytes 34-35 take the script's return type, the value type of the body group,
			// which is the first record.
			if (info.type == type.Script)
				System.BitConverter.GetBytes((short)Chunks[0].ValueType).CopyTo(info.header, 34);
			
			// Record layout, little-endian, 20 bytes: 0-1 expression index, 2-3 identity, 4-5
			// value type, 6-7 expression type, 8-9 and 10-11 sibling chunk and index, 12-15 string
			// offset, 16-19 child chunk and index for a group or four value bytes otherwise.
			// getsize and writeScript read the same offsets; for the 2-byte fields only the low
			// two bytes of each value are kept.
			for (int i = 0; i < Chunks.Count; i++)
			{
                ScriptExpression write = Chunks[i];
				byte[] record = new byte[20];
				
				//index
				byte[] fieldBytes = System.BitConverter.GetBytes(write.ExpressionIndex);
				record[0] = fieldBytes[0];
				record[1] = fieldBytes[1];
				
				//identity
				fieldBytes = System.BitConverter.GetBytes(write.Identity);
				record[2] = fieldBytes[0];
				record[3] = fieldBytes[1];

                //type
                fieldBytes = System.BitConverter.GetBytes(write.ValueType);
				record[4] = fieldBytes[0];
				record[5] = fieldBytes[1];

                //expression type
				fieldBytes = System.BitConverter.GetBytes(write.ExpressionType);
				record[6] = fieldBytes[0];
				record[7] = fieldBytes[1];
				
				//sibling chunk
                if (write.Sibling == null)
				{
					// FFFF at bytes 8-9 reads back as -1, which getsize and writeScript treat as
					// no sibling.
					record[8] = 0xFF;
					record[9] = 0xFF;
					record[10] = 0xFF;
					record[11] = 0xFF;
				}
				else
				{
					fieldBytes = System.BitConverter.GetBytes(write.Sibling.ChunkNumber);
					record[8] = fieldBytes[0];
					record[9] = fieldBytes[1];
					           
					//index
					fieldBytes = System.BitConverter.GetBytes(write.Sibling.ExpressionIndex);
					record[10] = fieldBytes[0];
					record[11] = fieldBytes[1];
				}
				
				//string
                byte[] offsetHex = System.BitConverter.GetBytes(write.StringOffset);
				record[12] = offsetHex[0];
				record[13] = offsetHex[1];
				record[14] = offsetHex[2];
				record[15] = offsetHex[3];
				
                if (write.Child != null)
				{
					//child chunk
					fieldBytes = System.BitConverter.GetBytes(write.Child.ChunkNumber);
					record[16] = fieldBytes[0];
					record[17] = fieldBytes[1];
					
					//index
					fieldBytes = System.BitConverter.GetBytes(write.Child.ExpressionIndex);
					record[18] = fieldBytes[0];
					record[19] = fieldBytes[1];
				}
				else
				{
                    // A record without a child stores its four Hex bytes, set by getvalue or the
                    // global lookup.
                    record[16] = write.Hex[0];
                    record[17] = write.Hex[1];
                    record[18] = write.Hex[2];
                    record[19] = write.Hex[3];
				}
				for (int j = 0; j < 20; j++)
				{
					// Records are appended in Chunks order, so writing info.syntax at startChunk *
					// 20 puts each at its own chunk number.
					info.syntax.Add(record[j]);
				}
			}

            if (info.type == type.Script)
            {
                // The script info for the caller mirrors the header: start chunk, its index, name,
                // return type and script type.
                info.sinfo = new Script();
                info.sinfo.ChunkNumber = startChunk;
                info.sinfo.ExpressionIndex = (uint)(58227 + startChunk);
                info.sinfo.Name = sname;
                info.sinfo.ReturnType = Chunks[0].ValueType;
                info.sinfo.Type = ScriptTypes.GetIndex(stype);
            }
            else
            {
                // The global info carries the same start chunk and index, with the value type
                // index as its type.
                info.ginfo = new ScriptGlobal();
                info.ginfo.ChunkNumber = startChunk;
                info.ginfo.ExpressionIndex = (uint)(58227 + startChunk);
                info.ginfo.Name = sname;
                info.ginfo.Type = ScriptValueTypes.GetIndex(stype);
            }

			return info;
		}
		
		/// <summary>
		/// Reads a token as a value of expected type param into chunk.Hex, the four value bytes of
		/// its record, and for some types also Int, String, Identity or ExpressionType; true means
		/// accepted, false lets comp try another overload. A few fixed names are checked before
		/// param is looked at. Names of scenario objects are found by walking blocks in the map: a
		/// count and a pointer at an offset in tag meta, the pointer minus map.SecondaryMagic
		/// giving the file position of fixed-size elements, and the matching element's index
		/// becomes the value.
		/// </summary>
		public static bool getvalue(ref ScriptExpression chunk, int param, string command)
		{
			Map map = Maps.map[0];
			BinaryReader BR = map.BR;
            // These names get fixed byte patterns whatever param is.
            if (command == "destroyed")
            {
                chunk.Hex = new byte[4] { 0x04, 0x00, 0xFF, 0xFF };
                chunk.Identity = 48;
                chunk.ValueType = 48;
                return true;
            }
            else if (command.StartsWith("ai_combat_status_"))
            {
                chunk.ExpressionType = 13;
                chunk.ValueType = 7;
                chunk.Identity = 7;
                // Substring(17) drops the 17-character "ai_combat_status_" prefix; the movement
                // branch below drops the 12-character "ai_movement_" the same way.
                switch (command.Substring(17))
                {
                    case "alert":
                        chunk.Hex = new byte[4] { 0x27, 0x83, 0xFF, 0xFF };
                        break;
                    case "active":
                        chunk.Hex = new byte[4] { 0x28, 0x83, 0xFF, 0xFF };
                        break;
                    case "uninspected":
                        chunk.Hex = new byte[4] { 0x29, 0x83, 0xFF, 0xFF };
                        break;
                    case "definite":
                        chunk.Hex = new byte[4] { 0x2A, 0x83, 0xFF, 0xFF };
                        break;
                    case "certain":
                        chunk.Hex = new byte[4] { 0x2B, 0x83, 0xFF, 0xFF };
                        break;
                    case "visible":
                        chunk.Hex = new byte[4] { 0x2C, 0x83, 0xFF, 0xFF };
                        break;
                    case "clear_los":
                        chunk.Hex = new byte[4] { 0x2D, 0x83, 0xFF, 0xFF };
                        break;
                    case "dangerous":
                        chunk.Hex = new byte[4] { 0x2E, 0x83, 0xFF, 0xFF };
                        break;
                    case "idle":
                        chunk.Hex = new byte[4] { 0x2F, 0x83, 0xFF, 0xFF };
                        break;
                }

            }
            else if (command.StartsWith("ai_movement_"))
            {
                chunk.ExpressionType = 13;
                chunk.ValueType = 7;
                chunk.Identity = 7;
                switch (command.Substring(12))
                {
                    case "patrol":
                        chunk.Hex = new byte[4] { 0x30, 0x83, 0xFF, 0xFF };
                        break;
                    case "combat":
                        chunk.Hex = new byte[4] { 0x31, 0x83, 0xFF, 0xFF };
                        break;
                    case "flee":
                        chunk.Hex = new byte[4] { 0x32, 0x83, 0xFF, 0xFF };
                        break;
                }
            }
			else if (param > 2 && param < 9)
			{
				// Parse failures throw and come back as false, so comp tries the next overload.
				try
				{
					switch(param)
					{
                        case 4:
                            chunk.Hex = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };
                            break;
						case 5:
							chunk.Bool = Boolean.Parse(command);
                            // A bool keeps 1 or 0 in the first byte and FF in the rest.
                            chunk.Hex = new byte[4] { (byte)(chunk.Bool == true ? 0x01 : 0x00), 0xFF, 0xFF, 0xFF };
							break;
						case 6:
							chunk.Real = float.Parse(command);
							chunk.Hex = System.BitConverter.GetBytes(chunk.Real);
							break;
						case 7:
							chunk.Int = int.Parse(command);
                            byte[] intBytes = System.BitConverter.GetBytes(chunk.Int);
                            // Only the low two bytes of an int are kept, e.g. "300" gives 2C 01 FF
                            // FF.
                            chunk.Hex = new byte[4] { intBytes[0], intBytes[1], 0xFF, 0xFF };
                            break;
						case 8:
							// The bytes come from parsing the same text as a 32-bit int, so text
							// beyond int range throws here and returns false.
							chunk.Long = long.Parse(command);
							chunk.Hex = System.BitConverter.GetBytes(int.Parse(command));
							break;
					}

				}
				catch
				{
					return false;
				}
			}
			else
			{
				// Types in this list are settled by name lookups or fixed names; other types fall
				// to the generic block lookup below.
				if (param == 2 || (param >= 9 && param <= 13) || param == 16 || param == 19 || param == 21 || param == 26 || param == 28 || (param >= 31 && param <= 41) || param == 44 || param == 45)
				{
					TagMeta scenario = new TagMeta();
					// Tag 3's meta is read as scenario; the blocks searched below sit at offsets
					// within it.
					scenario.ReadMetaFromMap(3, 0, false);
					
					chunk.String = command;
                    if (param == 2)
                    {
                        chunk.Hex = new byte[4];
                        for (int i = 0; i < ScriptDatabaseInfo.Entries.Count; i++)
                        {
                            if (ScriptDatabaseInfo.Entries[i].Name == command)
                            {
                                chunk.Identity = ScriptDatabaseInfo.Entries[i].Identity;
                                break;
                            }
                        }
                        // comp sets Identity to param, 2, before the call, so Identity still 2
                        // means no database entry had this name.
                        if (chunk.Identity == 2)
                        {
                            return false;
                        }
                    }
                    else if (param == 10 || param == 21)
					{
						bool found = false;
						// There is no break, so with duplicate names the last script wins; the
						// value is its entry number as four bytes.
						for (int i = 0; i < ScriptListForm.scripts.Length; i++)
						{
							if (ScriptListForm.scripts[i].Name == command)
							{
								chunk.Hex = System.BitConverter.GetBytes(ScriptListForm.scripts[i].EntryNumber);
								chunk.Int = ScriptListForm.scripts[i].EntryNumber;
								found = true;
							}
						}
                        if (found == false)
                        {
                            return false;
                        }
					}
					else if (param == 11)
					{
						for (int i = 0; i < map.Strings.Name.Length; i++)
						{
							if (map.Strings.Name[i] == command)
							{
								byte[] t = BitConverter.GetBytes(i);
								// The value is the string's index in its low two bytes, a zero,
								// then its length as a byte; a result with zero in that last byte
								// is rejected.
								chunk.Hex = new byte[4] { t[0], t[1], 0x00, (byte)map.Strings.Length[i] };
								break;
							}
						}
                        if (chunk.Hex[3] == 0)
                        {
                            return false;
                        }
					}
					else if (param == 13)
					{
						// Each element starts with a 2-byte string id, read into a zeroed 4-byte
						// buffer; 2 bytes read plus 66 skipped makes a 68-byte stride.
						BR.BaseStream.Position = scenario.offset + 264;
						int count = BR.ReadInt32();
						BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
						bool found = false;
						for (int i = 0; i < count; i++)
						{
							byte[] offset = new byte[4];
                            for (int j = 0; j < 2; j++)
							{
								offset[j] = BR.ReadByte(); //name
							}
							int id = BitConverter.ToInt32(offset, 0);

                            if (command == map.Strings.Name[id])
                            {
                                chunk.Int = i;
                                chunk.Hex = BitConverter.GetBytes(i);
								found = true;
                                break;
							}
							BR.BaseStream.Position += 66;
						}
                        if (found == false)
                        {
                            return false;
                        }
					}
					else if (param == 16)
					{
						// Same shape as above with a 36-byte stride: 2 bytes read plus 34 skipped.
						BR.BaseStream.Position = scenario.offset + 496;
						int count = BR.ReadInt32();
						BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
						bool found = false;
						for (int j = 0; j < count; j++)
						{
							byte[] offset = new byte[4];
							for (int k = 0; k < 2; k++)
							{
								offset[k] = BR.ReadByte(); //name
							}
							int id = BitConverter.ToInt32(offset, 0);

                            if (command == map.Strings.Name[id])
                            {
                                chunk.Int = j;
                                chunk.Hex = BitConverter.GetBytes(j);
								found = true;
                                break;
							}
							BR.BaseStream.Position += 34;
						}
                        if (found == false)
                        {
                            return false;
                        }
					}
					else if (param == 19)
					{
						// Every match sets a new Hex array, so an unchanged one means no match.
						byte[] unset = chunk.Hex;
                        if (command == "ai_current_actor")
						{
							chunk.Hex = new byte[4] {0x1e, 0x83, 0xFF, 0xFF};
							chunk.ExpressionType = 13;
						}
						else if (command == "ai_current_squad")
						{
							chunk.Hex = new byte[4] {0x1d, 0x83, 0xFF, 0xFF};
							chunk.ExpressionType = 13;
						}
						else
						{
							// A name a/b is split: a names the element searched here, b a
							// sub-element inside it.
							string[] split = null;
							if(command.IndexOf('/') > 0)
							{
								split = command.Split('/');
								command = split[0];
							}
							
							BR.BaseStream.Position = scenario.offset + 352;
							int count = BR.ReadInt32();
							BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
							for(int i = 0; i < count; i++)
							{
								string sName = "";
								// Names are 32-byte fields ending at a NUL; after a NUL at
								// position j, j + 1 bytes are read and 31 - j skipped, e.g. j = 5
								// reads 6 and skips 26, landing at the field's end.
								for(int j = 0; j < 32; j++)
								{
									byte by = BR.ReadByte();
									if(by == 0)
									{
										BR.BaseStream.Position += 31 - j;
										break;
									}
									sName += System.BitConverter.ToChar(new byte[] {by, 0x00}, 0).ToString();
								}
								if (sName == command)
								{
									if (split != null)
									{
										// On a match the reader is 32 bytes into the element; 40
										// more reach the count and pointer of its sub-block, whose
										// elements are a 32-byte name plus 68 bytes, 100 in all.
										BR.BaseStream.Position += 40;
										count = BR.ReadInt32();
										BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
										for(int j = 0; j < count; j++)
										{
											sName = "";
											for (int k = 0; k < 32; k++)
											{
												byte by = BR.ReadByte();
												if (by == 0)
												{
													BR.BaseStream.Position += 31 - k;
													break;
												}
												sName += System.BitConverter.ToChar(new byte[] {by, 0x00}, 0).ToString();
											}
											if(sName == split[1])
											{
												byte[] actorNum = BitConverter.GetBytes(i);
												byte[] variantNum = BitConverter.GetBytes(j);
												// Value: element index in two bytes, sub-element
												// index in one, then C0.
												chunk.Hex = new byte[] {actorNum[0], actorNum[1], variantNum[0], 0xC0};
												break;
											}
											BR.BaseStream.Position += 68;
										}
									}
									else
									{
										chunk.Hex = BitConverter.GetBytes(i);
									}
									break;
								}
								// A 32-byte name plus 84 gives a 116-byte element.
								BR.BaseStream.Position += 84;
							}
							
							// The second block is searched whatever the first found, so a match
							// here replaces one from above.
							BR.BaseStream.Position = scenario.offset + 344;
							count = BR.ReadInt32();
							BR.BaseStream.Position = (uint)(BR.ReadUInt32() - map.SecondaryMagic);
							for(int i = 0; i < count; i++)
							{
								string sName = "";
								for(int j = 0; j < 32; j++)
								{
									byte by = BR.ReadByte();
									if(by == 0)
									{
										// Names here skip to 36 bytes, so these elements are 36
										// bytes long.
										BR.BaseStream.Position += 35 - j;
										break;
									}
									sName += System.BitConverter.ToChar(new byte[] {by, 0x00}, 0).ToString();
								}
								if (sName == command)
								{
									byte[] squadNum = BitConverter.GetBytes(i);
									// Value: the element index in the low byte, then 00 00 40.
									chunk.Hex = new byte[] {squadNum[0], 0x00, 0x00, 0x40};
									break;
								}
							}
						}
                        if (chunk.Hex == unset)
                        {
                            return false;
                        }
					}
					else if (param == 26)
					{
						int tagIdent = 0;
						bool found = false;
						// A token with a backslash is matched against full tag paths, otherwise
						// against the last path part of "sbsp" tags; the match's ident is then
						// looked for in the scenario block.
						if(command.Contains("\\"))
						{
							for(int j = 0; j < map.FileNames.Name.Length; j++)
							{
								if(map.FileNames.Name[j] == command)
								{
									// FileNames and MetaInfo are indexed alike: position j names
									// the tag whose ident is MetaInfo.Ident[j].
									tagIdent = map.MetaInfo.Ident[j];
									break;
								}
							}
						}
						else
						{
						
							for(int j = 0; j < map.MetaInfo.TagType.Length; j++)
							{
								if(map.MetaInfo.TagType[j] == "sbsp")
								{
									string[] pathParts = map.FileNames.Name[j].Split('\\');
									if (pathParts[pathParts.Length - 1] == command)
									{
										tagIdent = map.MetaInfo.Ident[j];
										break;
									}
								}
							}
						}
						// Elements are 68 bytes: 20 skipped, the 4-byte ident compared, 44
						// skipped.
						BR.BaseStream.Position = scenario.offset + 528;
						int count = BR.ReadInt32();
						BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
						for(int i = 0; i < count; i++)
						{
							BR.BaseStream.Position += 20;
							if (BR.ReadInt32() == tagIdent)
							{
								chunk.Int = i;
								chunk.Hex = BitConverter.GetBytes(i);
								found = true;
								break;
							}
							BR.BaseStream.Position += 44;
						}
						if (found == false)
						{
							return false;
						}
					}
					else if (param == 28)
					{
						// Either mode or mode/state: the first names an element of the block
						// reached through the pointer at offset 476, the second one of that
						// element's own sub-block.
						string[] parts = command.Split('/');
						BR.BaseStream.Position = scenario.offset + 476;
						BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
						int count = BR.ReadInt32();
						BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
						for(int i = 0; i < count; i++)
						{
							string name = "";
							for(int j = 0; j < 32; j++)
							{
								char nextChar = BR.ReadChar();
								if(nextChar == 0) 
								{
									BR.BaseStream.Position += 31 - j;
									break;
								}
								name += nextChar;
							}
							if (name == parts[0])
							{
								if (parts.Length == 1)
								{
									byte[] mode = BitConverter.GetBytes(i);
									// Mode alone: FF FF, then the mode index byte, then 00.
									chunk.Hex = new byte[] {0xFF, 0xFF, mode[0], 0x00};
									break;
								}
								else
								{
									// The sub-block's count and pointer follow the 32-byte name
									// directly.
									int count2 = BR.ReadInt32();
									BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
									for(int j = 0; j < count2; j++)
									{
										name = "";
										for(int k = 0; k < 32; k++)
										{
											char nextChar = BR.ReadChar();
											if(nextChar == 0) 
											{
												BR.BaseStream.Position += 31 - k;
												break;
											}
											name += nextChar;
										}
										if(name == parts[1])
										{
											byte[] mode = BitConverter.GetBytes(i);
											byte[] state = BitConverter.GetBytes(j);
											// Value: state index, 00, mode index, 00.
											chunk.Hex = new byte[] {state[0], 0x00, mode[0], 0x00};
											break;
										}
										// Sub-elements are a 32-byte name plus 28, 60 in all.
										BR.BaseStream.Position += 28;
									}
									break;
								}
							}
							// Unmatched elements are a 32-byte name plus 16, 48 in all.
							BR.BaseStream.Position += 16;
						}
					}
					else if (param == 31)
					{
						if (command == "ai_current_actor")
						{
							chunk.Hex = new byte[4] {0x1e, 0x83, 0xFF, 0xFF};
							chunk.ExpressionType = 13;
						}
						else
						{
							// Elements are 36 bytes, a 32-byte name and 4 more skipped; the value
							// is the index in two bytes, then FF FF.
							BR.BaseStream.Position = scenario.offset + 72;
							int count = BR.ReadInt32();
							BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
							for (int i = 0; i < count; i++)
							{
								string sName = "";
								for (int j = 0; j < 32; j++)
								{
									char nextChar = BR.ReadChar();
									if(nextChar == 0) 
									{
										BR.BaseStream.Position += 31 - j;
										break;
									}
									sName += nextChar;
								}

								if (sName == command)
								{
									byte[] tmpHex = BitConverter.GetBytes(i);
									chunk.Hex = new byte[] {tmpHex[0], tmpHex[1], 0xFF, 0xFF};
									break;
								}
								BR.BaseStream.Position += 4;
							}
						}
					}
					else if (param >= 32 && param < 43 && param != 39 && param != 40)
					{
						// Every match sets a new Hex array, so an unchanged one means no tag of
						// that name and type.
						byte[] unset = chunk.Hex;
						
						// Anything from the first '.' on is dropped so the token matches the tag
						// path.
						if(command.IndexOf('.') > 0)
						{
							command = command.Substring(0, command.IndexOf('.'));
						}
						// Every tag of that name is checked and the last one of an allowed type is
						// kept; the value is its tag index as four bytes. Allowed types: 32
						// snd!/ssce, 33 effe, 34 jpt!, 35 lsnd, 36 jmad, 38 bipd/weap, 41
						// mode/sbsp.
						for (int i = 0; i < map.MetaInfo.Ident.Length; i++)
						{
							if (map.FileNames.Name[i] == command)
							{
								byte[] id = System.BitConverter.GetBytes(i);
								if (param == 32)
								{
									if (map.MetaInfo.TagType[i] == "snd!" || map.MetaInfo.TagType[i] == "ssce")
									{
										chunk.Hex = id;
										continue;
									}
								}
								if (param == 33)
								{
									if (map.MetaInfo.TagType[i] == "effe")
									{
										chunk.Hex = id;
									}
								}
								else if (param == 34)
								{
									if(map.MetaInfo.TagType[i] == "jpt!")
									{
										chunk.Hex = id;
									}
								}
								else if (param == 35)
								{
									if(map.MetaInfo.TagType[i] == "lsnd")
									{
										chunk.Hex = id;
									}
								}
								else if (param == 36)
								{
									if(map.MetaInfo.TagType[i] == "jmad")
									{
										chunk.Hex = id;
									}
								}
								else if (param == 38)
								{
									if(map.MetaInfo.TagType[i] == "bipd" || map.MetaInfo.TagType[i] == "weap")
									{
										chunk.Hex = id;
										continue;
									}
								}
								else if (param == 41)
								{
									if(map.MetaInfo.TagType[i] == "mode" || map.MetaInfo.TagType[i] == "sbsp")
									{
										chunk.Hex = id;
									}
								}
							}
						}
                        if (chunk.Hex == unset)
                        {
                            return false;
                        }
					}
					else if (param == 44)
					{
						// Each name maps to its position in the list, 0 to 3, in two bytes, then
						// FF FF.
						switch (command)
						{
							case "easy":
                                chunk.Int = 0;
                                chunk.Hex = new byte[] { 0x00, 0x00, 0xFF, 0xFF };
                                break;
							case "normal":
                                chunk.Int = 1;
                                chunk.Hex = new byte[] { 0x01, 0x00, 0xFF, 0xFF };
                                break;
							case "heroic":
                                chunk.Int = 2;
                                chunk.Hex = new byte[] { 0x02, 0x00, 0xFF, 0xFF };
                                break;
							case "legendary":
                                chunk.Int = 3;
                                chunk.Hex = new byte[] { 0x03, 0x00, 0xFF, 0xFF };
                                break;
                            default:
                                return false;
						}
					}
					else if (param == 45)
					{
						// Each name maps to its position in the list, 0 to 7, in two bytes, then
						// FF FF.
						switch (command)
						{
							case "none":
                                chunk.Hex = new byte[] { 0x00, 0x00, 0xFF, 0xFF };
								break;
							case "player":
								chunk.Hex = new byte[]{0x01, 0x00, 0xFF, 0xFF};
								break;
							case "human":
								chunk.Hex = new byte[]{0x02, 0x00, 0xFF, 0xFF};
								break;
							case "covenant":
								chunk.Hex = new byte[]{0x03, 0x00, 0xFF, 0xFF};
								break;
							case "flood":
								chunk.Hex = new byte[]{0x04, 0x00, 0xFF, 0xFF};
								break;
							case "sentinel":
								chunk.Hex = new byte[]{0x05, 0x00, 0xFF, 0xFF};
								break;
							case "heretic":
								chunk.Hex = new byte[]{0x06, 0x00, 0xFF, 0xFF};
								break;
							case "prophet":
                                chunk.Hex = new byte[] { 0x07, 0x00, 0xFF, 0xFF };
                                break;
                            default:
                                return false;
						}
					}
				}
				else
				{
					chunk.String = command;
					
					// Generic name lookup: a count and pointer at tagOffset within the tag, then
					// elements of tagSize bytes, each a tagMax-byte prefix and a 32-byte name. The
					// skip after each name is tagSize - 32 - tagMax; for type 14 that is 56 - 32 - 4
					// = 20.
					int tagOffset = 0;
					int tagMax = 0;
					int tagSize = 0;
					// Tag 3 is searched unless the type picks another below.
					int tagIndex = 3;
					TagMeta tag = new TagMeta();
					
					if(param == 14)
					{
						tagOffset = 480;
						tagMax = 4;
						tagSize = 56;
					}
					else if (param == 15)
					{
						// For type 15, 64 - 32 - 4 = 28 bytes are skipped after each name.
						tagOffset = 488;
						tagMax = 4;
						tagSize = 64;
					}
					else if (param == 18)
					{
						// Types that leave tagMax at 0 have the name at the element start.
						tagOffset = 160;
						tagSize = 40;
					}
					else if (param == 22)
					{
						tagOffset = 84;
						tagSize = 32;
						// Type 22 searches the tag named ai\all.
						for (int i = 0; i < map.FileNames.Name.Length; i++)
						{
							if (map.FileNames.Name[i] == @"ai\all")
							{
								tagIndex = i;
								break;
							}
						}
					}
					else if (param == 23)
					{
						tagOffset = 576;
						tagSize = 124;
					}
					else if (param == 24)
					{
						tagOffset = 248;
						tagSize = 68;
					}
					else if (param == 27)
					{
						tagOffset = 292;
						tagSize = 104;
						// Type 27 searches the first tag of type hudg.
						for (int i = 0; i < map.FileNames.Name.Length; i++)
						{
							if (map.MetaInfo.TagType[i] == "hudg")
							{
								tagIndex = i;
								break;
							}
						}
					}
					else if (param == 48)
					{
						// Type 48 sets this pattern and returns false, so comp moves on to another
						// overload.
						chunk.Hex = new byte[4] {0x04, 0x00, 0xFF, 0xFF};
						return false;
					}
					else if (param >= 50 && param < 57)
					{
						// Types 50 to 56 share offset 72 and 36-byte elements.
						tagOffset = 72;
						tagSize = 36;
					}
					tag.ReadMetaFromMap(tagIndex, 0, false);
					BR.BaseStream.Position = tag.offset + tagOffset;
					int count = BR.ReadInt32();
					BR.BaseStream.Position = BR.ReadUInt32() - map.SecondaryMagic;
					for(int i = 0; i < count; i++)
					{
						// The prefix before the name is skipped first.
						BR.BaseStream.Position += tagMax;
						string sName = "";
						for (int j = 0; j < 32; j++)
						{
							char nextChar = BR.ReadChar();
							if(nextChar == 0) 
							{
								BR.BaseStream.Position += 31 - j;
								break;
							}
							sName += nextChar;
						}
						if (sName == command)
						{
							chunk.Int = i;
							// The value is the element's index as four bytes.
							chunk.Hex = BitConverter.GetBytes(i);
							break;
						}
						BR.BaseStream.Position += tagSize - 32 - tagMax;
					}
				}
				
			}
            return true;
		}

        /// <summary>
        /// Returns the byte offset of str in the script string table, appending it when absent.
        /// Offsets are running sums of length + 1 over earlier entries. A new string is written at
        /// once through the map's writer at ScriptStringTableEnd, followed by a NUL, and the end is
        /// moved past it, so the write stands even if comp later rejects the text.
        /// </summary>
        public static long getStringPointer(string str)
        {
            int offset = 0;
            for (int i = 0; i < ScriptListForm.stringTable.Length; i++)
            {
                if (ScriptListForm.stringTable[i] == str)
                {
                    return offset;
                }
                offset += ScriptListForm.stringTable[i].Length + 1;
            }

            BinaryWriter BW = Maps.map[0].BW;
            BW.BaseStream.Position = ScriptOffsetInfo.ScriptStringTableEnd;
            ScriptOffsetInfo.ScriptStringTableEnd += str.Length + 1;
            for (int i = 0; i < str.Length; i++)
            {
                // Each char is written as one byte, its low 8 bits.
                BW.Write((byte)str[i]);
            }
            BW.Write((byte)0);

            // The table ends with the empty piece after the last NUL; the new string goes before
            // it, so the sum of lengths still gives each string's offset.
            string[] oldTable = ScriptListForm.stringTable;
            ScriptListForm.stringTable = new string[oldTable.Length + 1];
            oldTable.CopyTo(ScriptListForm.stringTable, 0);
            ScriptListForm.stringTable[oldTable.Length - 1] = str;
            ScriptListForm.stringTable[oldTable.Length] = "";
            // offset has by now counted the trailing empty piece as well, so offset - 1 is where
            // that piece began; for {"ab", "c", ""} the loop ends at 6 and a new "d" gets 5.
            return offset - 1;
        }

		/// <summary>
		/// Writes comp's records over the script's old range lowestNumber..highestNumber and its
		/// header into its 40-byte slot, keeping the in-memory script entry in step. offsetDiff is
		/// the growth in bytes, a multiple of 20 because both sizes count whole records. When the
		/// text did not grow, or enough free records follow the range, the records go in place;
		/// otherwise everything after the range moves offsetDiff bytes later, and the chunk numbers
		/// and indexes in the moved records and in affected headers shift to match.
		/// </summary>
		public static void writeScript(int scriptNum, int lowestNumber, int highestNumber, int sizepadding, scriptInfo info)
		{
			BinaryReader BR = Maps.map[0].BR;
			// E.g. range 100..119 is 20 records, 400 bytes; 15 new records give offsetDiff -100.
			int size = (highestNumber - lowestNumber + 1) * 20;
			int offsetDiff = info.syntax.Count - size;
			BinaryWriter BW = Maps.map[0].BW;
            // Filler for freed records; its first two bytes are zero, which getsize counts as free
            // and the move below copies unchanged.
            byte[] spaceEnd = new byte[20] { 0x00, 0x00, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA };
            // In place when not larger, or when the free bytes after the range exceed the growth
            // by at least 80 (four records): growth of 40 needs sizepadding of 120 or more.
            if (offsetDiff <= 0 || sizepadding >= 80 + offsetDiff)
			{
                BW.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (lowestNumber * 20);
                byte[] bytes = new byte[info.syntax.Count];
                info.syntax.CopyTo(bytes);
                BW.Write(bytes);
                BW.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset + (ScriptListForm.scripts[scriptNum].EntryNumber * 40);
                BW.Write(info.header);
                // Chunk number and index are read back from header bytes 36-39 as comp wrote them.
                ScriptListForm.scripts[scriptNum].ChunkNumber = System.BitConverter.ToInt16(info.header, 36);
                ScriptListForm.scripts[scriptNum].ExpressionIndex = (uint)System.BitConverter.ToInt16(info.header, 38);
                // The in-memory name is the header's first 32 bytes up to a NUL.
                string name = "";
				for(int i = 0; i < 32; i++)
				{
					char nextChar = (char)info.header[i];
					if (nextChar == 0) break;
					name += nextChar;
				}
				ScriptListForm.scripts[scriptNum].Name = name;
				
				if (offsetDiff < 0)
                {
                    // With offsetDiff -100 on range 100..119 this fills records 115 to 119.
                    for (int i = lowestNumber + info.syntax.Count / 20; i <= highestNumber; i++)
                    {
                        BW.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + i * 20;
                        BW.Write(spaceEnd);
                    }
                }
			}
			else
            {
                // start is the first record after the old range; it and every record after it up
                // to lastRecord moves.
                int start = highestNumber + 1;
                // The move is bounded by scanning forward from the highest script's first record
                // to the first record whose first two bytes are zero. That record is taken as the
                // end of the used data; if none is found, that script's chunk number is used.
                int highestChunk = 0;
                foreach (Script s in ScriptListForm.scripts)
                    highestChunk = Math.Max(highestChunk, s.ChunkNumber);
                int lastRecord = highestChunk;
                TagMeta scenario = new TagMeta();
                scenario.ReadMetaFromMap(3, 0, false);
                // The count read at offset 568 of tag 3's meta limits the scan.
                BR.BaseStream.Position = scenario.offset + 568;
                int count = BR.ReadInt32();

                for (int i = highestChunk; i < count; i++)
                {
                    BR.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (i * 20);
                    if (BR.ReadInt16() == 0)
                    {
                        lastRecord = i;
                        break;
                    }
                }

                // Moved from the end backwards: records go to higher positions, so going forward
                // would overwrite records not yet read.
                for (int m = lastRecord; m >= start; m--)
                {
                    BR.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + m * 20;
                    byte[] record = BR.ReadBytes(20);

                    byte[] fieldBytes;
                    // Bytes 0-1 hold the expression index; zero marks a free record.
                    ushort expressionIndex = System.BitConverter.ToUInt16(record, 0);

                    // Free records move without change.
                    if (expressionIndex == 0)
                    {
                        BW.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + m * 20 + offsetDiff;
                        BW.Write(record);
                        continue;
                    }
                    else
                    {
						try
						{
							expressionIndex += (ushort)(offsetDiff / 20);
						}
						catch
						{
							expressionIndex = (ushort)(expressionIndex + (offsetDiff / 20) - 0x010000);
						}
                        fieldBytes = System.BitConverter.GetBytes(expressionIndex);
                        fieldBytes.CopyTo(record, 0);

                        // A sibling of -1 is left alone; others shift by offsetDiff / 20 records,
                        // e.g. 251 becomes 254 when offsetDiff is 60.
                        short curChunk = System.BitConverter.ToInt16(record, 8);
                        if (curChunk != -1)
                        {
                            curChunk += (short)(offsetDiff / 20);
                            fieldBytes = System.BitConverter.GetBytes(curChunk);
                            fieldBytes.CopyTo(record, 8);

                            ushort index = System.BitConverter.ToUInt16(record, 10);
							try
							{
								index += (ushort)(offsetDiff / 20);
							}
							catch
							{
								index = (ushort)(index + (offsetDiff / 20) - 0x010000);
							}
                            fieldBytes = System.BitConverter.GetBytes(index);
                            fieldBytes.CopyTo(record, 10);
                        }

                        // Only groups (8 and 10, from the low byte of the expression type) hold a
                        // child pointer in bytes 16-19; other records keep their value bytes
                        // there.
                        byte type = record[6];
                        if (type == 8 || type == 10) //child chunk & index
						{
                            fieldBytes = System.BitConverter.GetBytes((short)(System.BitConverter.ToInt16(record, 16) + (short)(offsetDiff / 20)));
                            fieldBytes.CopyTo(record, 16);
							
							ushort index = System.BitConverter.ToUInt16(record, 18);
							try
							{
								index += (ushort)(offsetDiff / 20);
							}
							catch
							{
								index = (ushort)(index + (offsetDiff / 20) - 0x010000);
							}
							fieldBytes = System.BitConverter.GetBytes(index);
							fieldBytes.CopyTo(record, 18);
                        }

                        // Written at its old position plus offsetDiff bytes.
                        BW.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + m * 20 + offsetDiff;
                        BW.Write(record);
                    }
                }

                // All scripts and globals whose tree starts after the old end get new chunk
                // numbers. These are written to header bytes 36-39 and to the in-memory lists, so
                // both agree with the moved data.
                for (int i = 0; i < ScriptListForm.scripts.Length; i++)
                {
                    if (ScriptListForm.scripts[i].ChunkNumber >= start)
                    {
                        // Script headers sit at their EntryNumber slot, while globals below use
                        // their position in the list.
                        BW.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset + ScriptListForm.scripts[i].EntryNumber * 40 + 36;
                        int newChunkNum = ScriptListForm.scripts[i].ChunkNumber + (offsetDiff / 20);
                        ScriptListForm.scripts[i].ChunkNumber = newChunkNum;
						ushort newIndexNum = (ushort)ScriptListForm.scripts[i].ExpressionIndex;
						try
						{
							newIndexNum += (ushort)(offsetDiff / 20);
						}
						catch
						{
							newIndexNum -= (ushort)(newIndexNum + (offsetDiff / 20) - 0x010000);
						}
						ScriptListForm.scripts[i].ExpressionIndex = newIndexNum;
                        byte[] hexNum = System.BitConverter.GetBytes(newChunkNum);
                        byte[] hexIndex = System.BitConverter.GetBytes(newIndexNum);
                        byte[] hexNumIndex = {hexNum[0], hexNum[1], hexIndex[0], hexIndex[1]};
                        BW.Write(hexNumIndex);
                    }
                }

                for (int i = 0; i < ScriptListForm.globals.Length; i++)
                {
                    if (ScriptListForm.globals[i].ChunkNumber >= start)
                    {
                        BW.BaseStream.Position = ScriptOffsetInfo.GlobalsStart + i * 40 + 36;
                        int newChunkNum = ScriptListForm.globals[i].ChunkNumber + (offsetDiff / 20);
                        ScriptListForm.globals[i].ChunkNumber = newChunkNum;
						ushort newIndexNum = (ushort)ScriptListForm.globals[i].ExpressionIndex;
						try
						{
							newIndexNum += (ushort)(offsetDiff / 20);
						}
						catch
						{
							newIndexNum -= (ushort)(newIndexNum + (offsetDiff / 20) - 0x010000);
						}
						ScriptListForm.globals[i].ExpressionIndex = newIndexNum;
                        byte[] hexNum = System.BitConverter.GetBytes(newChunkNum);
                        byte[] hexIndex = System.BitConverter.GetBytes(newIndexNum);
                        byte[] hexNumIndex = {hexNum[0], hexNum[1], hexIndex[0], hexIndex[1]};
                        BW.Write(hexNumIndex);
                    }
                }

                // With later records moved, the new records fill from lowestNumber and end just
                // before the moved data begins.
                BW.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + lowestNumber * 20;
                byte[] bytes = new byte[info.syntax.Count];
                info.syntax.CopyTo(bytes);
                BW.Write(bytes);

                // Header and in-memory entry are updated as in the in-place path.
                BW.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset + ScriptListForm.scripts[scriptNum].EntryNumber * 40;
                BW.Write(info.header);
				ScriptListForm.scripts[scriptNum].ChunkNumber = System.BitConverter.ToInt16(info.header, 36);
				ScriptListForm.scripts[scriptNum].ExpressionIndex = (uint)System.BitConverter.ToInt16(info.header, 38);
				
				string name = "";
				for(int i = 0; i < 32; i++)
				{
					char nextChar = (char)info.header[i];
					if (nextChar == 0) break;
					name += nextChar;
				}
				ScriptListForm.scripts[scriptNum].Name = name;
            }
		}
		
        /// <summary>
        /// Walks a script's tree in the map from its ChunkNumber and returns {lowest chunk, highest
        /// chunk, bytes of free records right after the highest}. Groups (type 8 or 10) are entered
        /// through the child at bytes 16-17; other records go to the sibling at bytes 8-9, and a
        /// sibling of -1 climbs the parents list to the nearest open group that has one. depth
        /// counts open groups and the walk stops when it reaches zero. Records of one tree need not
        /// be contiguous, so the range comes from the lowest and highest chunk seen.
        /// </summary>
        public static int[] getsize(int scriptNum)
        {
            int lowestNumber = ScriptListForm.scripts[scriptNum].ChunkNumber;
            int highestNumber = lowestNumber;

            int currentNumber = lowestNumber;
            int depth = 0;
            List<int> parents = new List<int>();

			BinaryReader BR = Maps.map[0].BR;
            while (true)
            {
                if (currentNumber < lowestNumber)
                {
                    lowestNumber = currentNumber;
                }
                if (currentNumber > highestNumber)
                {
                    highestNumber = currentNumber;
                }
                
                // The expression type sits at bytes 6-7 of the record.
                BR.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + currentNumber * 20;
                BR.BaseStream.Position += 6;
                ushort exType = BR.ReadUInt16();
                if (exType == 8 || exType == 10)
                {
                    depth++;
                    // 8 bytes past the type's end reach the child chunk at byte 16.
                    BR.BaseStream.Position += 8;
                    parents.Add(currentNumber);
                    currentNumber = BR.ReadInt16();
                    continue;
                }
                
                // The reader is at byte 8 here, the sibling chunk.
                short sibling = BR.ReadInt16();
                if (sibling == -1)
                {
                    // The innermost group has no more children.
                    depth--;
                    if (depth == 0)
                    {
                        break;
                    }
                    
                    // From the innermost parent outwards: the first with a sibling is where the
                    // walk goes on, and each without one closes another level.
                    for (int i = parents.Count; i > 0; i--)
                    {
                        BR.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + parents[i - 1] * 20 + 8;
                        sibling = BR.ReadInt16();
                        if (sibling != -1)
                        {
                            currentNumber = sibling;
                            break;
                        }
                        else
                        {
                            depth--;
                            parents.RemoveAt(i - 1);
                            if (depth == 0)
                            {
                                break;
                            }
                        }
                    }
                    if (depth == 0)
                    {
                        break;
                    }
                    else
                    {
                    	// The parent whose sibling is followed is finished too, so it leaves the
                    	// list.
                    	parents.RemoveAt(parents.Count - 1);
                    }
                }
                else
                {
                    currentNumber = sibling;
                }
			}

            // Counts records after the range whose first two bytes are zero, 20 bytes each; two
            // such records give 40.
            int freeBytes = 0;
            int nextNumber = highestNumber + 1;
            while (true)
            {
                BR.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + nextNumber * 20;
                if (BR.ReadInt16() != 0)
                {
                    break;
                }
                else
                {
                    freeBytes += 20;
                    nextNumber++;
                }
            }
            
            return new int[] { lowestNumber, highestNumber, freeBytes };
        }

        /// <summary>
        /// getsize gives the range and free space, comp builds records starting at the range's
        /// lowest chunk, and writeScript puts them in. A null from comp means its error was already
        /// shown; globals are refused because writeScript writes a script header.
        /// </summary>
        private void compileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int[] sizes = getsize(scriptNum);
            scriptInfo info = comp(textBox1.Text, sizes[0]);
            if (info == null)
            {
                return;
            }
            else if (info.type != type.Script)
            {
                MessageBox.Show("Don't compile globals here!");
                return;
            }
            writeScript(scriptNum, sizes[0], sizes[1], sizes[2], info);
            MessageBox.Show("Script Compiled!", "Success!");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the text box filling the area below the menu strip and wires the Compile item
        /// to its click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new TextBox();
            this.menuStrip1 = new MenuStrip();
            this.compileToolStripMenuItem = new ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Dock = DockStyle.Fill;
            this.textBox1.Location = new Point(0, 24);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Size = new Size(356, 287);
            this.textBox1.TabIndex = 1;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.compileToolStripMenuItem });
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(356, 24);
            this.menuStrip1.TabIndex = 3;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // compileToolStripMenuItem
            // 
            this.compileToolStripMenuItem.Name = "compileToolStripMenuItem";
            this.compileToolStripMenuItem.Size = new Size(56, 20);
            this.compileToolStripMenuItem.Text = "Compile";
            this.compileToolStripMenuItem.Click += new EventHandler(this.compileToolStripMenuItem_Click);
            // 
            // ScriptEditorForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(356, 311);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Plaintext";
            this.Text = "Script Plaintext Viewer";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Chimp.Core;

/// <summary>
/// Handles the talk system. Every game conversation is parsed and saved in the 
/// .talk files. Some where they have no answer are just a single linear array
/// (nodes.Length == 1). Others can have 1 - n nodes associated with them.
/// </summary>

namespace VelnoRo
{
    /// <summary>
    /// One conversation node. A new node attaches itself to its parent's Nodes, which builds a
    /// chain the game can step through.
    /// </summary>
    public class GameTalk
    {
        //Holds the repsonses back
        public GameTalk Parent = null;

        public float RepMod = 0;

        public List<string> Text = new List<string>();
        public List<GameTalk> Nodes = new List<GameTalk>();

        //Greeted by
        public string From = "";
        public string To = "";

        public List<ChimpBase> FromGive = new List<ChimpBase>();
        public List<ChimpBase> ToGive = new List<ChimpBase>();
        public float FromCashGive = 0;
        public float ToCashGive = 0;

        public float MinRep = -1;

        /// <summary>
        /// Process the text, split it up by lines and line items
        /// </summary>
        /// <param name="text">Line by line text</param>
        /// <param name="p">Parent of this conversation</param>
        public GameTalk(string text, GameTalk p)
        {

            // With a parent, this node is appended to that parent's Nodes, so building a node
            // changes the parent as well.
            if(p!=null)
            {
                p.Nodes.Add(this);
                this.Parent = p;
            }

            // Lines are split only on '\n', so any '\r' stays at the end of each line.
            foreach (string s in text.Split('\n'))
                if(s != null)
                    Text.Add(s);
        }

        public GameTalk(string path)
        {
            LoadPath(path);
        }

        public GameTalk(GameTalk p)
        {
            //Watch out for the reference
            if (p != null)
            {
                p.Nodes.Add(this);
                this.Parent = p;
            }
        }

        public void LoadPath(string p)
        {
            // The reader takes off any byte order mark and decodes the characters after it.
            FileStream strm = new FileStream(p + ".talk", FileMode.Open, FileAccess.Read);

            StreamReader r = new StreamReader(strm);

            GameTalk node = null;


            //Because of bugs
            //when we save a file in my editor
            //we save either:
            //1. With Unicode+signature
            //2. With BigEndian
            //3. With Ascii+signature
            //we need to skip these!

            // A line ends at '\n', '\r', a zero character or end of file. Empty lines are
            // skipped, which also takes care of the one between '\r' and '\n'.
            while (r.Peek() >= 0)
            {
                string op = "";
                while (true)
                {
                    int bt = r.Read();
                    if (bt == -1) break;
                    char c = (char)bt;
                    //Called this when I fetched a \n
                    string ch = c.ToString();
                    if (ch == "\n" || ch == "\r" || ch == "\0" || c == (char)0) break;
                    op += ch;
                }
                Console.WriteLine("Op:" + op);
                //ok now parse the op
                if (op.Length < 1) continue;
                // A line starting with '-' begins a new node. The first one fills this instance
                // and each later one becomes a child of the node before it, so nodes form a
                // straight chain.
                if (op[0].ToString() == "-")
                {
                    //If this is the first or root node we use this instance
                    if (node == null)
                        node = this;
                    else
                        node = new GameTalk(node);
                    //Our parent is the previous node

                    //add names to our from to list
                    string[] names = op.Split('-');

                    // "-A>B" gives the names "A>B". A bare "-" gives an empty second part, which
                    // still goes to ParseNames.
                    if(names.Length > 1)
                        node.ParseNames(names[1]);

                   

                    continue;
                }

                //Gives us conversation pieces!
                //Could be empty so we have to check for this
                if (node != null)
                {
                    node.Text.Add(op);
                    Console.WriteLine("Says:" + op);
                }

            }

            strm.Close();
            strm = null;
        }

        /// <summary>
        /// Parse the names into groups. From and To
        /// </summary>
        /// <param name="t">From>To</param>
        public void ParseNames(string t)
        {
            // Without a '>', only From is set and To stays as it was.
            if(!t.Contains(">"))
            {
                From = t;
                Console.WriteLine("FromGroup:" + From);
                return;
            }

            // "A>B>C" keeps just A and B. Anything after the second '>' is ignored.
            string[] ns = t.Split('>');
            
            From = ns[0];
            To = ns[1];

            Console.WriteLine("From:" + From + ">" + To);
        }
    }
}

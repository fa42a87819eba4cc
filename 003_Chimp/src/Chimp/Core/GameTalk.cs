using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK.Input;
using System.IO;

namespace Chimp.Core
{
    //NOTE: This is legacy in the way it's structured~
    //It has the info on the dialog pre-script and such, 
    //it'll need to be repurposed to hold the information for ingame actors to use.
    public class GameTalk
    {
        public GameTalk Parent;
        public List<string> Text = new List<string>();
        public List<GameTalk> Nodes = new List<GameTalk>();
        //Speaker Name, should be rarely used.
        public string From = "";
        public string To = "";
        public float RepMod = 0f;
        public List<ChimpBase> FromGive = new List<ChimpBase>();
        public float FromCashGive = 0f;
        public List<ChimpBase> ToGive = new List<ChimpBase>();
        public float ToCashGive = 0f;
        //Beginning reputation check to display this menu.
        public float MinRep = -1f;

        //NOTE:A talk is a follow through scene with an actor, or multiple actors.
        public GameTalk(string text,GameTalk p)
        {
            if (p != null)
            {
                p.Nodes.Add(this);
                this.Parent = p;
            }

            //NOTE:This happens with our early debug talks
            foreach (string d in text.Split('\n')) { if (d != null) { Text.Add(d); } }
        }

        public GameTalk(string path)
        {
            LoadPath(path);
        }

        public GameTalk (GameTalk p)
        {
            if (p != null)
            {
                p.Nodes.Add(this);
                this.Parent = p;
            }
        }

        //NOTE: working with basic opentk stuff, because we'll need the 'server' to
        //read this stuff, and it's built for ChimpNet backing.
        public void LoadPath(string p)
        {
            // The file name gets ".talk" appended, so callers pass the path without an extension.
            // A missing file throws from here.
            FileStream fs = new FileStream(p + ".talk", FileMode.Open, FileAccess.Read);
            StreamReader rr = new StreamReader(fs);

            // cn is null until the first line starting with "-", so any text lines before that tag
            // are dropped.
            GameTalk cn = null;

            // The reader takes off any byte order mark (UTF-8, UTF-16 either way round) and
            // decodes the characters after it.
            while (rr.Peek() >= 0)
            {
                string ln = "";
                while (true)
                {
                    //for our purposes, first char denotes type of tag.
                    //say>sound
                    int rb = rr.Read();
                    var c = (char)rb;
                    // A line ends at "\n", "\r", a zero character or end of file; the empty line
                    // between "\r" and "\n" is skipped below.
                    if (rb < 0 || c.ToString() == "\n" || c.ToString()=="\0" || c==0 || c == '\r')
                    {
                        break;
                    }
                    else
                    {
                        ln += c.ToString();
                    }
                }

                Console.WriteLine("Op:"+ln);
                if (ln.Length >= 1)
                {
                    //With the S being started.
                    if (ln[0].ToString() == "-")
                    {
                        //New talk tag.
                        if (cn == null) { cn = this; }
                        else { cn = new GameTalk(cn); }
                        var sf = ln.Split('-');
                        if (sf.Length > 1)
                        {
                            cn.ParseNames(sf[1]);
                        }
                    }
                    else
                    {
                        if (cn != null)
                        {
                            cn.Text.Add(ln);
                            Console.WriteLine("Says:" + ln);
                        }
                    }
                }
            }

            fs.Close();
            fs = null;
        }

        /// <summary>
        /// "A&gt;B" sets From to A and To to B. With no "&gt;" only From is set, and To keeps its
        /// previous value.
        /// </summary>
        public void ParseNames(string t)
        {
            if (t.Contains(">") == true)
            {
                //Form A to B.
                var ss = t.Split('>');
                From = ss[0];
                // With more than one ">", anything after the second one is ignored.
                To = ss[1];
                Console.WriteLine("From:" + From + ">" + To);
            }
            else
            {
                From = t;
                Console.WriteLine("FromGroup:" + From);
            }
        }
    }
}

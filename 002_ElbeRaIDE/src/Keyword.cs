/*
 * A colouring rule for one token. Key "~" matches any token, and Prev and Next constrain the
 * neighbouring tokens, where "" or "~" means no constraint.
 */
using System.Drawing;

namespace ElbeRaIDE
{
    public class Keyword
    {
        public string Key = "";
        public string Prev = "";
        public string Next = "";
        public Color WorkCol = Color.Blue;
        public Color FailCol = Color.Red;
        /// <summary>
        /// The first extra argument becomes Prev and the second becomes Next; any further arguments
        /// are ignored.
        /// </summary>
        public Keyword(string key, Color work, params string[] other)
        {
            Key = key;
            WorkCol = work;
            if (other.Length > 0)
            {
                Prev = other[0];
            }
            if (other.Length > 1)
                Next = other[1];
        }
        /// <summary>
        /// For example, Key "~" with Prev "." matches "x" when p is "." whatever n is, and fails
        /// when p is "=".
        /// </summary>
        public bool Match(string key, string p, string n)
        {
            if (key == Key || Key == "~")
            {
                if (Prev != "" && Prev != "~")
                {
                    if (p != Prev)
                        return false;
                }
                if (Next != "" && Next != "~")
                {
                    if (n != Next)
                        return false;
                }
                return true;
            }
            return false;
        }
    }
}

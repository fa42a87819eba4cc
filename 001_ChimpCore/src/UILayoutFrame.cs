/*
 * Positions child widgets on every render, after the base render runs. When MultiLine is set,
 * children flow into rows that wrap; otherwise they form one row or one column. BorderSize
 * separates neighbouring items.
 */
using OpenTK;

namespace Chimp.Core {
    public class UILayoutFrame : ChimpWidget {

        public Vector2 BlockSize = new Vector2(64, 32);

        public float BorderSize = 4;

        public bool LeftToRight = true;

        public bool AutoFit = false;

        public bool MultiLine = true;

        public UILayoutFrame(float x, float y, float w, float h, ChimpWidget p) : base(new Vector2(x, y), new Vector2(w, h), p) { }

        public override void OnRender() {
            base.OnRender();

            if (MultiLine) {
                float cx = 0, cy = 0;
                float mh = 0;

                foreach (ChimpWidget w in Widgets) {
                    w.Pos = new Vector2(cx, cy);
                    
                    if (AutoFit) {
                        w.Size = BlockSize;
                        cx += BlockSize.X + BorderSize;
                    }
                    else {
                        cx += w.Size.X + BorderSize;
                    }

                   
                
                    // The wrap test uses a 2-pixel margin. In a 200-wide frame with 64-wide
                    // children and a BorderSize of 4, children go at x 0, 68 and 136. The third
                    // ends at 200, which is over 198, so it moves to x 0 on the next row. That row
                    // sits at cy plus the tallest height of the row just ended plus 4. A first
                    // child wider than Size.X - 2 also wraps, to y 4.
                    if ((w.Pos.X + w.Size.X) > (Size.X-2)) {
                        cx = 0;
                        cy += mh+BorderSize;
                        mh = 0;
                        w.Pos = new Vector2(cx, cy);
                        cx += w.Size.X +BorderSize;
                    }

                    if (w.Size.Y > mh) {
                        mh = w.Size.Y;
                    }
                }
            }
            else if (LeftToRight) {
                float cx = 0;
                foreach (ChimpWidget w in Widgets) {
                    w.Pos = new Vector2(cx, 0);
                    cx += w.Size.X + BorderSize;
                }
            }
            else {
                float cy = 0;
                foreach (ChimpWidget w in Widgets) {
                    w.Pos = new Vector2(0, cy);
                    cy += w.Size.Y + BorderSize;
                }
            }
        }

    }
}

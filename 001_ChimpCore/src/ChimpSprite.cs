/*
 * A textured scene object with diffuse, normal and specular maps, a rigid body and a box shape
 * sized to the sprite. When drawn, it makes one pass per scene light: the first pass alpha-blends
 * and the later ones use Lighten, so each further light can only brighten the result.
 */
using System;
using OpenTK;
using Chimp.Core.Physics;

namespace Chimp.Core
{
    public class ChimpSprite : ChimpBase
    {
        public ChimpSprite()
            : base()
        {

        }

        public ChimpSprite(string name, string ext, Vector2 size, float mass, float density)
        {
            // Texture file names are built from the name: "name.ext", then "name_NORM.ext" and
            // "name_SPEC.ext".
            Visual = new ChimpTexture2D(name + "." + ext);
            Normal = new ChimpTexture2D(name + "_NORM." + ext);
            Specular = new ChimpTexture2D(name + "_SPEC." + ext);

            Size = size;

            Color = new Vector4(1, 1, 1, 1);
            Body = new ChimpRBody(mass);
            // The collision box matches the sprite's Size and is tied to the body created just
            // above.
            Shape = ChimpRShape.CreateBox(0, 0, size.X, size.Y, Body, density);
        }

        public ChimpRBody Body { get; set; }
        public ChimpRShape Shape { get; set; }
        public ChimpTexture2D Visual { get; set; }
        public ChimpTexture2D Normal { get; set; }
        public ChimpTexture2D Specular { get; set; }
        public Vector4 Color { get; set; }


        public override void SetPos(Vector2 pos)
        {
            base.SetPos(pos);
            Pos = pos;
        }


        public override Boolean OnUpdate(Vector2 pos)
        {

            base.OnUpdate(pos);
            return false;



        }
        public override void OnDraw(Vector2 pos)
        {

            // The pos argument is overridden; drawing uses the DrawPos, DrawRotation and DrawScale
            // values.
            pos = DrawPos;
            float rot = DrawRotation;
            float scale = DrawScale;

            ChimpDraw.BlendMode = ChimpBlend.Alpha;
            foreach (ChimpLight l in Scene.LightList)
            {
                // The rectangle is offset by half the size, so DrawPos is the sprite's centre.
                ChimpDraw.Image(new Vector4(pos.X - (Size.X / 2), pos.Y - (Size.Y / 2), Size.X, Size.Y), rot, scale, this.Color, Visual, Normal, Specular, l);
                // Set after the first pass, so only that pass alpha-blends; with no lights nothing
                // is drawn.
                ChimpDraw.BlendMode = ChimpBlend.Lighten;
            }
        }

    }
}

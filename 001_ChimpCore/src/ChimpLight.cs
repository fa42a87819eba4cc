/*
 * Scene light holding colour, specular colour, shine and range. The defaults are white light, a
 * dim grey specular, shine 0.25 and range 0.4.
 */
namespace Chimp.Core
{
    public class ChimpLight : ChimpBase
    {
        public ChimpLight()
        {
            Color = new OpenTK.Vector3(1, 1, 1);
            Specular = new OpenTK.Vector3(0.2f, 0.2f, 0.2f);
            Shine = 0.25f;
            Range = 0.4f;
        }

        public OpenTK.Vector3 Color { get; set; }

        public OpenTK.Vector3 Specular { get; set; }

        public float Shine { get; set; }

        public float Range { get; set; }
    }
}

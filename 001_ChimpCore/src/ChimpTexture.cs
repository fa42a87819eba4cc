/*
 * Holds texture ids, size and format, with virtual Bind and Unbind that do nothing at this level.
 */
namespace Chimp.Core {
    public class ChimpTexture {
        public int ImageID = 0;

        public int Texture = 0;
        public int Width { get; set; }
        public int Height { get; set; }
        public TextureFormat Format {get;set;}


        public virtual void Bind(int texunit) {

        }
        public virtual void Unbind(int texunit) {

        }
    }
}

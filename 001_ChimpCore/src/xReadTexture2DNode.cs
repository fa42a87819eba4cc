/*
 * A shader graph node with one texture input and one RGBA output; its segment samples the
 * connected texture at the current texture coordinate.
 */
using System.Collections.Generic;

namespace Chimp.Core
{
    public class xReadTexture2DNode : ChimpFXNode
    {
        public xReadTexture2DNode()
            : base("xReadTexture2DNode", EffectNodeType.Function)
        {
           AddIn(EffectParameterType.Texture2D, "Texture2D", "Texture2D Input");
           AddOut(EffectParameterType.Vector4, "RGBA", "RGBA Color Value");
        }


        public override void ProduceSegment(List<ChimpEffectPar> pars)
        {


            // With an input owner named Tex1 and output ID 3, this emits vec4 tex2d_Tex1_3 =
            // texture2D( Tex1 ,gl_TexCoord[0].xy);.
            ChimpFX.Code("vec4 tex2d_" + In[0].To.Owner.PropNodeName + "_" + Out[0].ID + " = " + "texture2D( " + In[0].To.Owner.PropNodeName + " ,gl_TexCoord[0].xy);");

            // Readers of the output add "_" + its ID to this name (InTo), which gives the
            // variable declared above.
            PropNodeName = "tex2d_" + In[0].To.Owner.PropNodeName;


        }
        /// <summary>
        /// Returns a new node of this type with the same input and output set up by the
        /// constructor.
        /// </summary>
        public override ChimpFXNode CreateNew()
        {
            return new xReadTexture2DNode();
        }
    }
}

namespace Chimp.Core
{
    /// <summary>
    ///     Contains a collection of Chimp FX Nodes, which control how the 3D scene in Chimp is rendered.
    /// </summary>
    public class ChimpFXGraph
    {
        public ChimpFXNode ColorNode { get; set; }

        public ChimpFXNode NormalNode { get; set; }

        public ChimpFXNode SpecularNode { get; set; }

        public ChimpFXNode GlowNode { get; set; }

        public ChimpFXNode BlurNode { get; set; }

        public ChimpFXNode AmbientNode { get; set; }
    }
}

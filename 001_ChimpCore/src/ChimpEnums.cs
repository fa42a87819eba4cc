/*
 * Enumerations that label the kind of an effect graph node, the value type an effect parameter
 * carries, and the kind of statement or expression a strand stands for. None of the members has an
 * explicit value, so each one takes its position from zero, and inserting a member in the middle
 * renumbers every member after it.
 */
namespace Chimp.Core
{
    public enum EffectNodeType
    {
        Constant,
        Function,
        Operation,
        EngineInput,
    };

    public enum EffectParameterType
    {
        Float,
        Int,
        Texture1D,
        Texture2D,
        Texture3D,
        TextureCUBE,
        Vector2,
        Vector3,
        Vector4,
        Matrix,
        Quat,
        Constant,
        Condition,
        Anything,
    };

    public enum StrandType
    {
        SetList,
        If,
        ElseIF,
        Else,
        End,
        Transient,
        App,
        State,
        Event,
        Meth,
        CallMeth,
        SetVar,
        Expr,
        Value,
        Constant,
        CIF,
        CELSE,
        CEND,
        CELSEIF,
        OR,
        GetList,
        DebugList,
        DebugMessage,
    };
}

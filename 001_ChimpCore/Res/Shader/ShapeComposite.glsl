// ChimpDraw.ShapeComposite: SourceMap kept only where KeyMap's shape is opaque.
uniform sampler2D SourceMap;
uniform sampler2D KeyMap;

void main()
{
	vec2 uv = gl_TexCoord[0].xy;
	gl_FragColor = texture2D(SourceMap, uv) * texture2D(KeyMap, uv).a;
}

// PostFX_Static: the source shaken by the noise in StaticMap and sprinkled with ColorMap's bands,
// both as strong as StaticLevel.
uniform sampler2D SourceMap;
uniform sampler2D StaticMap;
uniform sampler2D ColorMap;
uniform float StaticLevel;

void main()
{
	vec2 uv = gl_TexCoord[0].xy;
	vec4 noise = texture2D(StaticMap, uv);
	vec4 src = texture2D(SourceMap, uv + (noise.xy - 0.5) * StaticLevel * 0.5);
	gl_FragColor = src + texture2D(ColorMap, uv) * noise.x * StaticLevel * 10.0;
}

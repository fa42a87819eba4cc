// PostFX_CinematicBloom: the source plus a blur of what is brighter than MinLevel, scaled by
// BloomScale; BlurRadius is the step between samples in texture units.
uniform sampler2D SourceMap;
uniform float MinLevel;
uniform float BlurRadius;
uniform float BloomScale;

void main()
{
	vec2 uv = gl_TexCoord[0].xy;
	vec4 glow = vec4(0.0);
	for (int x = -1; x <= 1; x++)
	{
		for (int y = -1; y <= 1; y++)
		{
			glow += max(texture2D(SourceMap, uv + vec2(x, y) * BlurRadius) - MinLevel, 0.0);
		}
	}
	gl_FragColor = texture2D(SourceMap, uv) + glow / 9.0 * BloomScale * 0.1;
}

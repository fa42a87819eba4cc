// ChimpBase.SetBaseFX_Blur: a box blur of SourceMap, BlurRadius texture units wide each way.
uniform sampler2D SourceMap;
uniform float BlurRadius;

void main()
{
	vec4 sum = vec4(0.0);
	for (int x = -1; x <= 1; x++)
	{
		for (int y = -1; y <= 1; y++)
		{
			sum += texture2D(SourceMap, gl_TexCoord[0].xy + vec2(x, y) * BlurRadius);
		}
	}
	gl_FragColor = sum / 9.0;
}

// PostFX_VolumetricLighting: rays from one light, made by blurring the source along the line to
// LightPos; LightCol near the light fades to ShadowCol at LightRange.
uniform sampler2D SourceMap;
uniform vec2 LightPos;
uniform vec3 LightCol;
uniform float LightRange;
uniform vec3 ShadowCol;

void main()
{
	vec2 uv = gl_TexCoord[0].xy;
	vec2 step = (LightPos - uv) / 16.0;
	vec3 rays = vec3(0.0);
	for (int i = 0; i < 16; i++)
	{
		rays += texture2D(SourceMap, uv + step * float(i)).rgb;
	}
	float near = clamp(1.0 - distance(uv, LightPos) / LightRange, 0.0, 1.0);
	gl_FragColor = vec4(rays / 16.0 * mix(ShadowCol, LightCol, near), 1.0);
}

// ChimpDraw.Image: BasicMode 1 draws DiffMap tinted by QuadCol; BasicMode 0 lights it with one
// light, using NormMap, SpecMap and the screen position that ChimpDraw sends on unit 1.
uniform sampler2D DiffMap;
uniform sampler2D NormMap;
uniform sampler2D SpecMap;
uniform int BasicMode;
uniform vec4 QuadCol;
uniform vec3 LightPos;
uniform vec3 LightCol;
uniform vec3 LightSpec;
uniform float LightShine;

void main()
{
	vec2 uv = gl_TexCoord[0].xy;
	vec4 dif = texture2D(DiffMap, uv) * QuadCol;
	if (BasicMode == 1)
	{
		gl_FragColor = dif;
		return;
	}
	vec3 n = normalize(texture2D(NormMap, uv).xyz * 2.0 - 1.0);
	vec3 l = normalize(vec3(LightPos.xy - gl_TexCoord[1].xy, LightPos.z));
	vec3 h = normalize(l + vec3(0.0, 0.0, 1.0));
	float spec = pow(max(dot(n, h), 0.0), 1.0 + LightShine * 64.0) * texture2D(SpecMap, uv).r;
	gl_FragColor = vec4(dif.rgb * LightCol * max(dot(n, l), 0.0) + LightSpec * spec, dif.a);
}

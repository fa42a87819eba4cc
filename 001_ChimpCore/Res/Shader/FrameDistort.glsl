// ChimpDraw.ImageDistort: the scene behind a frame (SourceMap, read at the screen position sent on
// unit 1), shifted by DistortMap, under the frame image tinted by FrameCol.
uniform sampler2D SourceMap;
uniform sampler2D FrameMap;
uniform sampler2D DistortMap;
uniform vec4 FrameCol;
uniform float DistortStrength;

void main()
{
	vec2 uv = gl_TexCoord[0].xy;
	vec2 shift = (texture2D(DistortMap, uv).xy * 2.0 - 1.0) * DistortStrength;
	vec4 back = texture2D(SourceMap, vec2(gl_TexCoord[1].x, 1.0 - gl_TexCoord[1].y) + shift);
	vec4 frame = texture2D(FrameMap, uv) * FrameCol;
	gl_FragColor = vec4(mix(back.rgb, frame.rgb, frame.a), FrameCol.a);
}

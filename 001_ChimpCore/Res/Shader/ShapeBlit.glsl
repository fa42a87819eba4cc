// ChimpDraw.ShapeBlit: the shape of an image, white where it is opaque.
uniform sampler2D SourceMap;

void main()
{
	gl_FragColor = vec4(1.0, 1.0, 1.0, texture2D(SourceMap, gl_TexCoord[0].xy).a);
}

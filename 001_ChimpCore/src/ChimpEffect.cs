namespace Chimp.Core
{
	using System;
	using System.Drawing;
	using System.IO;

	using OpenTK;
	using OpenTK.Graphics.OpenGL;

	/// <summary>
	///   A typical shader effect
	/// </summary>
	public class ChimpEffect
	{
		#region Unmanaged Resources

		/// <summary>
		///   Fragment shader ID
		/// </summary>
		private readonly int _Fragment;

		/// <summary>
		///   Shader program ID
		/// </summary>
		private readonly int _Program;

		/// <summary>
		///   Vertex shader ID
		/// </summary>
		private readonly int _Vertex;

		/// <summary>
		///   Geometry shader ID
		/// </summary>
		private int _Geo;

		#endregion

		#region Constructor

		/// <summary>
		///   Initializes a new instance of the <see cref="ChimpEffect" /> class.
		/// </summary>
		/// <param name="vertPath">Vertex shader file path.</param>
		/// <param name="fragPath">Fragment shader file path.</param>
		public ChimpEffect(string vertPath, string fragPath)
		{
			// The constructor creates, compiles, attaches and links in this order; a missing path
			// simply leaves that stage out.
			this.VertexPath = vertPath;
			this.FragmentPath = fragPath;
			this._Program = CreateProgram();
			if (vertPath != string.Empty && vertPath != null)
			{
				this._Vertex = CreateShader(vertPath, ShaderType.VertexShader);
				this.HasVertex = true;
			}

			if (fragPath != string.Empty && fragPath != null)
			{
				this._Fragment = CreateShader(fragPath, ShaderType.FragmentShader);
				this.HasFragment = true;
			}

			// No geometry shader is loaded here, so _Geo is never attached.
			this.HasGeo = false;
			this.AttachShaders();
			this.LinkEffect();
		}

		#endregion

		#region Public Fields
			/// <summary>
			///  Gets a value indicating whether geo shader is loaded
			/// </summary>
			public bool HasGeo { get; private set; }

			/// <summary>
			///  Gets a value indicating whether vertex shader is loaded
			/// </summary>
			public bool HasVertex { get; private set; }

			/// <summary>
			///  Gets a value indicating whether fragment shader is loaded
			/// </summary>
			public bool HasFragment { get; private set; }

			/// <summary>
			///   Gets or sets the file path for the vertex shader
			/// </summary>
			public string VertexPath { get; set; }

			/// <summary>
			/// Gets or sets the file path for the fragment shader
			/// </summary>
			public string FragmentPath { get; set; }

			#endregion

		#region Destructor

		/// <summary>The destructor.</summary>
		~ChimpEffect()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		///   Link the effect to its shaders
		/// </summary>
		public void LinkEffect()
		{
			// Link status is never checked; a link failure only shows up when the program is used.
			GL.LinkProgram(this._Program);
		}

		/// <summary>
		///   Attach the shaders to the effect
		/// </summary>
		public void AttachShaders()
		{
			if (this.HasGeo)
			{
				GL.AttachShader(this._Program, this._Geo);
			}

			if (this.HasVertex)
			{
				GL.AttachShader(this._Program, this._Vertex);
			}

			if (this.HasFragment)
			{
				GL.AttachShader(this._Program, this._Fragment);
			}
		}

		/// <summary>
		///   Set an integer value in the effect
		/// </summary>
		/// <param name="val">The value to set</param>
		/// <param name="name">The name of the variable to set</param>
		public void SetInt(string name, int val)
		{
			// Each call looks up the location by name; an unknown name gives location -1, which
			// OpenGL ignores.
			GL.Uniform1(GL.GetUniformLocation(this._Program, name), val);
		}

		/// <summary>
		///   Set a float value in the effect
		/// </summary>
		/// <param name="val">The value to set</param>
		/// <param name="name">The name of the variable to set</param>
		public void SetFloat(string name, float val)
		{
			GL.Uniform1(GL.GetUniformLocation(this._Program, name), val);
		}

		/// <summary>
		///   Set an array of floats in the effect
		/// </summary>
		/// <param name="vals">The array of floats to set</param>
		/// <param name="name">The name of the variable to set</param>
		public void SetFloats(string name, float[] vals)
		{
			GL.Uniform1(GL.GetUniformLocation(this._Program, name), vals.Length, vals);
		}

		/// <summary>
		///   Set a vector2 value in the effect
		/// </summary>
		/// <param name="val">The value to set</param>
		/// <param name="name">The name of the variable to set</param>
		public void SetVec2(string name, Vector2 val)
		{
			GL.Uniform2(GL.GetUniformLocation(this._Program, name), val);
		}

		/// <summary>
		///   Set an array of vector2s in the effect
		/// </summary>
		/// <param name="vals">The array of vectors to set</param>
		/// <param name="name">The name of the variable to set</param>
		public void SetVec2s(string name, Vector2[] vals)
		{
			// The vectors are flattened as X,Y pairs, e.g. two vectors give four floats, and sent
			// as a float array rather than as vec2.
			float[] f = new float[vals.Length * 2];
			int vv = 0;
			foreach (Vector2 v in vals)
			{
				f[vv] = v.X;
				f[vv + 1] = v.Y;
				vv += 2;
			}

			GL.Uniform1(GL.GetUniformLocation(this._Program, name), f.Length, f);
			f = null;
		}

		/// <summary>
		///   Set a vector3 value in the effect
		/// </summary>
		/// <param name="val">The value to set</param>
		/// <param name="name">The name of the variable to set</param>
		public void SetVec3(string name, Vector3 val)
		{
			GL.Uniform3(GL.GetUniformLocation(this._Program, name), val);
		}

		/// <summary>
		///   Set a vector4 value in the effect
		/// </summary>
		/// <param name="val">The value to set</param>
		/// <param name="name">The name of the variable to set</param>
		public void SetVec4(string name, Vector4 val)
		{
			GL.Uniform4(GL.GetUniformLocation(this._Program, name), val);
		}

		/// <summary>
		///   Set a matrix4 value in the effect
		/// </summary>
		/// <param name="transpose">Transpose the matrix</param>
		/// <param name="val">The value to set</param>
		/// <param name="name">The name of the variable to set</param>
		public void SetMat4(string name, Matrix4 val, bool transpose)
		{
			GL.UniformMatrix4(GL.GetUniformLocation(this._Program, name), transpose, ref val);
		}

		/// <summary>
		///   Set a color variable in the effect
		/// </summary>
		/// <param name="val">The value to set</param>
		/// <param name="name">The name of the variable to set</param>
		public void SetColor(string name, Color val)
		{
			// Colour channels of 0 to 255 are scaled to 0 to 1, e.g. 128 becomes about 0.502.
			this.SetVec4(
				name, new Vector4(val.R / 255.0f, val.G / 255.0f, val.B / 255.0f, val.A / 255.0f));
		}

		/// <summary>
		///   Enable the current effect
		/// </summary>
		public void Use()
		{
			GL.UseProgram(this._Program);
		}

		/// <summary>
		///   Disable the current effect
		/// </summary>
		public void Fin()
		{
			// Program 0 unbinds any program, not only this one.
			GL.UseProgram(0);
		}

		#endregion

		#region Public Methods and Operators

		#region Static Constructors
			/// <summary>Create an OpenGL Shader Program ID</summary>
			/// <returns>ID of the program</returns>
			public static int CreateProgram()
			{
				return GL.CreateProgram();
			}

			/// <summary>
			///   Creates the shader.
			/// </summary>
			/// <param name="path">Path to the shader text file</param>
			/// <param name="type">Type of the shader to open</param>
			/// <returns> id of the shader </returns>
			public static int CreateShader(string path, ShaderType type)
			{
				int id = GL.CreateShader(type);

				// The reader, and with it the file, is closed once the source is read.
				FileStream fr = new FileStream(path, FileMode.Open, FileAccess.Read);
				TextReader r = new StreamReader(fr);
				GL.ShaderSource(id, r.ReadToEnd());
				r.Close();
				GL.CompileShader(id);
				int i;
				GL.GetShader(id, ShaderParameter.CompileStatus, out i);
				// A compile failure is only logged; the shader ID is still returned and attached.
				if (i == 0)
				{
					string info = string.Empty;
					GL.GetShaderInfoLog(id, out info);

					// error info to log
					
					ChimpDebug.LogError("Effect Compile Error:" + info + "\nShaderType:" + type, "XenoEffect.CreateShader");
				}

				return id;
			}
		#endregion
		#endregion
	}
}

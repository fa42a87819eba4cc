namespace Chimp.Core
{
	using System;

	using OpenTK;
	using OpenTK.Graphics.OpenGL;

	/// <summary>
	///   A node in a FX Graph
	/// </summary>
	public class ChimpFXNode
	{
		/// <summary>
		///   Create a default ChimpFXNode
		/// </summary>
		public ChimpFXNode()
		{
			this.UIPos = Vector2.Zero;
			this.UIWidth = this.UIHeight = 0.0f;
			this.ID = string.Empty;
			this.NodeType = EffectNodeType.Constant;
			this.PropNodeName = string.Empty;
			this.PropComment = string.Empty;
		}

		/// <summary>
		///   Create a ChimpFXNode with a specified ID and Type
		/// </summary>
		/// <param name="id">ID to give this node.</param>
		/// <param name="type">The <see cref="EffectNodeType" /> to specify.</param>
		public ChimpFXNode(string id, EffectNodeType type)
		{
			this.ID = id;
			this.NodeType = type;
			this.PropComment = string.Empty;
			this.PropNodeName = id;
		}

		/// <summary>
		///   Gets or sets the UI position
		/// </summary>
		public Vector2 UIPos { get; set; }

		/// <summary>
		///   Gets or sets the UI width
		/// </summary>
		public float UIWidth { get; set; }

		/// <summary>
		///   Gets or sets the UI height
		/// </summary>
		public float UIHeight { get; set; }

		/// <summary>
		///   Gets or sets the ID
		/// </summary>
		public string ID { get; set; }

		/// <summary>
		///   Gets or sets the node type
		/// </summary>
		public EffectNodeType NodeType { get; set; }

		/// <summary>
		///   Gets or sets the node name
		/// </summary>
		public string PropNodeName { get; set; }

		/// <summary>
		///   Gets or sets the comment
		/// </summary>
		public string PropComment { get; set; }

		/// <summary>
		///   Write Node Data
		/// </summary>
		///    
		/// <param name="w">BinaryWriter to use.</param>
		public void WriteParameters(System.IO.BinaryWriter w)
		{
			// Inputs are written before outputs, so a reader must consume the In records first to
			// keep parameter order.
			foreach (ChimpEffectPar p in this.In)
			{
				this.WriteParameter(w, p);
			}

			foreach (ChimpEffectPar p in this.Out)
			{
				this.WriteParameter(w, p);
			}
		}

		/// <summary>
		///   Write Parameter Data
		/// </summary>
		///  
		/// <param name="w">BinaryWriter to use.</param>
		/// <param name="p">Parameter to write.</param>
		private void WriteParameter(System.IO.BinaryWriter w, ChimpEffectPar p)
		{
			// The record order is ID, internal name, type, link flag, optional linked name, owner
			// name; ReadParameter reads the same order.
			w.Write(p.ID); // ID (vec4, someIn)
			// The internal name is node name, underscore, parameter ID, e.g. "Texture2DNode" and
			// "RGBA" give "Texture2DNode_RGBA", and this is the key used in ParMap when loading.
			w.Write(this.PropNodeName + "_" + p.ID); // internal variable (Texture2DNode_vec4)
			w.Write((int)p.Type); // type enumeration
			if (p.To != null)
			{
				// The flag tells the reader whether a linked name string follows; without it the
				// stream could not be parsed.
				w.Write(true);

				w.Write(p.To.Owner.PropNodeName + "_" + p.To.ID); // attached variable (aNode_someOut)
			}
			else
			{
				w.Write(false);
			}

			w.Write(p.Owner.PropNodeName); // parent node name
		}


		/// <summary>
		///   Read Parameter Data
		/// </summary>
		/// <param name="r">BinaryReader to use.</param>
		/// 
		/// <returns>
		///     the <see cref="ChimpEffectPar" />.
		/// </returns>
		public static ChimpEffectPar ReadParameter(System.IO.BinaryReader r)
		{
			ChimpEffectPar par = new ChimpEffectPar();
			par.ID = r.ReadString();
			par.ThisName = r.ReadString();
			par.Type = (EffectParameterType)r.ReadInt32();
			if (r.ReadBoolean())
			{
				par.ToName = r.ReadString();
			}
			else
			{
				// Unlinked parameters get the literal "None" as ToName instead of null.
				par.ToName = "None";
			}

			par.OwnerName = r.ReadString();

			return par;
		}

		/// <summary>
		///   Write Node Data
		/// </summary>
		///  
		/// <param name="w">BinaryWriter to use.</param>
		public void WriteNode(System.IO.BinaryWriter w)
		{
			// The runtime type name is written first so ReadNode can recreate the concrete
			// subclass before reading the rest.
			w.Write(this.GetType().Name); // Type
			w.Write(this.UIPos.X);
			w.Write(this.UIPos.Y);
			w.Write(this.UIWidth);
			w.Write(this.UIHeight);
			w.Write(this.ID);
			w.Write((int)this.NodeType);
			// Properties sit between the header and the parameter lists, so adding or removing a
			// Prop property changes the stream layout for every saved node of that type.
			this.WriteProperties(w);
			// Only the internal names of parameters are stored here; ReadNodeAux resolves them
			// through ParMap, so ParMap must already hold them.
			w.Write(this.In.Count); // Input Count
			foreach (ChimpEffectPar p in this.In)
			{
				w.Write(this.PropNodeName + "_" + p.ID);
			}

			w.Write(this.Out.Count); // Output Count
			foreach (ChimpEffectPar p in this.Out)
			{
				w.Write(this.PropNodeName + "_" + p.ID);
			}
		}

		/// <summary>
		///   Read Properties
		/// </summary>
		/// <param name="w">BinaryReader to use.</param>
		public void ReadProperties(System.IO.BinaryReader w)
		{
			// Only public properties whose name starts with "Prop" and is at least five characters
			// long are read, and only int, float, string and bool are handled; others are skipped
			// with no bytes read.
			Type t = this.GetType();
			// Read and write both walk GetProperties in the same order, so the stream stays
			// aligned only while both sides see the same property set.
			foreach (System.Reflection.PropertyInfo pi in t.GetProperties())
			{
				if (pi.Name.Length >= 5 && pi.Name.Substring(0, 4) == "Prop")
				{
					Type tx = pi.PropertyType;
					if (tx == typeof(int))
					{
						pi.SetValue(this, w.ReadInt32(), null);
					}

					if (tx == typeof(float))
					{
						pi.SetValue(this, w.ReadSingle(), null);
					}

					if (tx == typeof(string))
					{
						pi.SetValue(this, w.ReadString(), null);
					}

					if (tx == typeof(bool))
					{
						pi.SetValue(this, w.ReadBoolean(), null);
					}
				}
			}
		}

		/// <summary>
		///   Write Properties
		/// </summary>
		/// <param name="w">BinaryWriter to use.</param>
		public void WriteProperties(System.IO.BinaryWriter w)
		{
			Type t = this.GetType();
			foreach (System.Reflection.PropertyInfo pi in t.GetProperties())
			{
				// This filter must match ReadProperties exactly, or the stream will no longer line
				// up on load.
				if (pi.Name.Length >= 5 && pi.Name.Substring(0, 4) == "Prop")
				{
					Type tx = pi.PropertyType;
					if (tx == typeof(int))
					{
						// The value goes through ToString and back, so it matches the reader's
						// ReadInt32 or ReadSingle.
						w.Write(int.Parse(pi.GetValue(this, null).ToString()));
					}

					if (tx == typeof(float))
					{
						w.Write(float.Parse(pi.GetValue(this, null).ToString()));
					}

					if (tx == typeof(string))
					{
						// A null string property would throw here.
						w.Write(pi.GetValue(this, null).ToString());
					}

					if (tx == typeof(bool))
					{
						w.Write((bool)pi.GetValue(this, null));
					}
				}
			}
		}

		/// <summary>
		///   Read Node Data
		/// </summary>
		/// <param name="w">BinaryReader to use.</param>
		/// <returns>ChimpFXNode</returns>
		public static ChimpFXNode ReadNode(System.IO.BinaryReader w)
		{
			string type = w.ReadString();
			// The type name written by WriteNode is looked up in Chimp.Core, where the node types are.
			ChimpFXNode nn = Activator.CreateInstance(Type.GetType("Chimp.Core." + type)) as ChimpFXNode;
			// The constructor adds default parameters; they are cleared so only the saved ones
			// from ParMap remain.
			nn.In.Clear();
			nn.Out.Clear();
			nn.ReadNodeAux(w);
			return nn;
		}


		/// <summary>
		///   Read Node Data (after reading Type)
		/// </summary>
		/// <param name="w">BinaryReader to use.</param>
		public void ReadNodeAux(System.IO.BinaryReader w)
		{
			// The field order here mirrors WriteNode after the type name: position X then Y,
			// width, height, ID, node type, properties, then the In and Out lists.
			this.UIPos = new Vector2(w.ReadSingle(), w.ReadSingle());
			this.UIWidth = w.ReadSingle();
			this.UIHeight = w.ReadSingle();
			this.ID = w.ReadString();
			this.NodeType = (EffectNodeType)w.ReadInt32();
			this.ReadProperties(w);
			int iC = w.ReadInt32();
			for (int i = 0; i < iC; i++)
			{
				string name = w.ReadString();
				// A name not yet present in ParMap throws KeyNotFoundException, so parameters must
				// be loaded into ParMap before nodes.
				this.In.Add(ParMap[name]);
			}

			int oC = w.ReadInt32();
			for (int i = 0; i < oC; i++)
			{
				string name = w.ReadString();
				this.Out.Add(ParMap[name]);
			}
		}

		/// <summary>
		///   Create a new node
		/// </summary>
		/// 
		/// <returns>
		///     the <see cref="ChimpFXNode" />.
		/// </returns>
		public virtual ChimpFXNode CreateNew()
		{
			return new ChimpFXNode(this.ID, this.NodeType);
		}

		/// <summary>
		///   Get the name of the node whose output is attached to this inputs
		/// </summary>
		/// <param name="i">Index of Input parameter to retrieve.</param>
		/// <returns>Name of input node</returns>
		public string InTo(int i)
		{
			// This assumes input i is linked; an unlinked input has a null To and throws.
			return this.In[i].To.Owner.PropNodeName + "_" + this.In[i].To.ID;
		}

		/// <summary>
		///   Get the ChimpEffectPar with the specified ID from the In collection
		/// </summary>
		/// <param name="id">ID of the in parameter to retrieve</param>
		/// <returns>ChimpEffectPar</returns>
		public ChimpEffectPar GetIn(string id)
		{
			// Returns the first In parameter with the given ID, or null if none matches.
			return this._FindPar(id, this.In);
		}

		public ChimpEffectPar _FindPar(string id, System.Collections.Generic.List<ChimpEffectPar> pars)
		{
			foreach (ChimpEffectPar par in pars)
			{
				if (par.ID == id)
				{
					return par;
				}
			}

			return null;
		}

		/// <summary>
		/// These maps are static and shared by every graph being loaded at once.
		/// </summary>
		public static System.Collections.Generic.Dictionary<string, ChimpFXNode> NodeMap =
			new System.Collections.Generic.Dictionary<string, ChimpFXNode>();

		public static System.Collections.Generic.Dictionary<string, ChimpEffectPar> ParMap =
			new System.Collections.Generic.Dictionary<string, ChimpEffectPar>();

		/// <summary>
		///   A list of In parameters
		/// </summary>
		public System.Collections.Generic.List<ChimpEffectPar> In = new System.Collections.Generic.List<ChimpEffectPar>();

		/// <summary>
		///   A list of Out parameters
		/// </summary>
		public System.Collections.Generic.List<ChimpEffectPar> Out = new System.Collections.Generic.List<ChimpEffectPar>();

	
		/// <summary>
		///   Add an In parameter
		/// </summary>
		/// <param name="type">Type of the parameter</param>
		/// <param name="id">Identifier for the parameter</param>
		/// <param name="info">Information about the parameter</param>
		public void AddIn(EffectParameterType type, string id, string info)
		{
			ChimpEffectPar par = new ChimpEffectPar(id, type);
		
			this.In.Add(par);
			// Owner is set so WriteParameter and InTo can build names from the owning node.
			par.Owner = this;
		}

		/// <summary>
		///   Add an Out parameter
		/// </summary>
		/// <param name="type">Type of the parameter</param>
		/// <param name="id">Identifier for the parameter</param>
		/// <param name="info">Information about the parameter</param>
		public void AddOut(EffectParameterType type, string id, string info)
		{
			ChimpEffectPar par = new ChimpEffectPar(id, type);
		
			this.Out.Add(par);
			par.Owner = this;
		}

		/// <summary>
		///   Produce code for this node
		/// </summary>
		/// <param name="pars">Any parameters to use</param>
		public virtual void ProduceSegment(System.Collections.Generic.List<ChimpEffectPar> pars)
		{
		}
	}

	#region Sample Nodes

	/// <summary>
	///   A simple node that outputs a Texture 2D
	/// </summary>
	public class xTexture2DNode : ChimpFXNode
	{
		/// <summary>
		///   Constructor for Creating a texture 2d node
		/// </summary>
		public xTexture2DNode()
			: base("Texture2DNode", EffectNodeType.EngineInput)
		{
			this.AddOut(EffectParameterType.Texture2D, "RGBA", "Texture2D RGBA Value");
			this.PropUVSet = 0;
		}

		/// <summary>
		///   Gets or sets the UVSet to use for this texture
		/// </summary>
		public int PropUVSet { get; set; }

		/// <summary>
		///   Write the Node Code to be put in the main body
		/// </summary>
		/// <param name="pars">Parameters to use</param>
		public override void ProduceSegment(System.Collections.Generic.List<ChimpEffectPar> pars)
		{
			// A second texture node with the same name would declare the sampler twice, so a
			// comment line is emitted instead of a duplicate declaration.
			if (ChimpFX.PreCode.Contains("uniform sampler2D " + this.PropNodeName + ";"))
			{
				ChimpFX.InitCode("//You have defined two texture nodes with the same name.:" + this.PropNodeName);
				return;
			}

			ChimpFX.InitCode("uniform sampler2D " + this.PropNodeName + ";");
		}

		/// <summary>
		///   Create a new texture 2d node
		/// </summary>
		/// <returns>ChimpFXNode</returns>
		public override ChimpFXNode CreateNew()
		{
			return new xTexture2DNode();
		}
	}

	/// <summary>
	///   A node that multiplies two values
	/// </summary>
	public class xOperatorMultiply : ChimpFXNode
	{
		/// <summary>
		///   Construct a multiply node
		/// </summary>
		public xOperatorMultiply()
			: base("Multiply", EffectNodeType.Operation)
		{
			this.AddIn(EffectParameterType.Anything, "Value1", "First Value");
			this.AddIn(EffectParameterType.Anything, "Value2", "Second Value");
			this.AddOut(EffectParameterType.Anything, "OutputValue", "Result Value");
		}

		/// <summary>
		///   Create a normal multiply node
		/// </summary>
		/// <returns>ChimpFXNode</returns>
		public override ChimpFXNode CreateNew()
		{
			return new xOperatorMultiply();
		}

		/// <summary>
		///   Produce Code from node
		/// </summary>
		/// <param name="pars">Parameters to use</param>
		public override void ProduceSegment(System.Collections.Generic.List<ChimpEffectPar> pars)
		{
			ChimpEffectPar a = pars[0];
			ChimpEffectPar b = pars[1];
			// A colour times a float is a vec4; two floats give a float.
			string type = (a.To.Type == EffectParameterType.Vector4 || b.To.Type == EffectParameterType.Vector4) ? "vec4" : "float";

			// The node name is overwritten with "floatResult" and the count of code lines so far,
			// which differs for each multiply node, and the result variable is named from that
			// and the output ID, e.g. "floatResult7_OutputValue".
			this.PropNodeName = "floatResult" + ChimpFX.MainCode.Count;
		

			ChimpFX.Code(type + " " + this.PropNodeName + "_" + this.Out[0].ID + ";");

			ChimpFX.Code(this.PropNodeName + "_" + this.Out[0].ID + " = " + this.InTo(0) + " * " + this.InTo(1) + ";");
			// The output type becomes the product's once code is produced, though it was declared as
			// Anything.
			this.Out[0].Type = type == "vec4" ? EffectParameterType.Vector4 : EffectParameterType.Float;
		}
	}

	#endregion

	/// <summary>
	///   A scene creates an object container
	/// </summary>
	public class ChimpScene : ChimpBase
	{
		#region Destructor

		/// <summary>The destructor.</summary>
		~ChimpScene()
		{
			// The finalizer stops the scene manager thread and every update job thread. When the
			// process ends, those threads end with it: aborting one then would leave the mutex it
			// holds to a thread still waiting on it, which fails.
			if (Environment.HasShutdownStarted)
			{
				return;
			}
			J_SceneManager.T.Abort();
			foreach (JobSceneUpdate ob in J_SceneManager.Jobs)
			{
				ob.T.Abort();
			}

			J_SceneManager.Jobs.Clear();
		}

		#endregion

		public ChimpScene(int layers)
		{
			ObjectList = new System.Collections.Generic.List<ChimpBase>();
			ObjectMap = new System.Collections.Generic.Dictionary<string, ChimpBase>();
			LightList = new System.Collections.Generic.List<ChimpLight>();
			RtFB = new ChimpRenderTarget();
			// The offscreen buffer takes the app size at construction; a later resize does not
			// change it.
			TxFB = new ChimpTexture2D((int)ChimpApp.W, (int)ChimpApp.H);
			PostFXList = new System.Collections.Generic.List<ChimpPostFX>();
			this.ViewPos = new Vector2();
			this.ViewZoom = 1.0f;
			this.ViewRotation = 0.0f;
			// FBTex is static, so the last scene built replaces it for all scenes.
			FBTex = TxFB;

			// The scene manager is built with 4 as its second argument.
			this.J_SceneManager = new JobSceneManager(this, 4);

			this.LayerCount = layers;
		}

		/// <summary>
		///   Scene update job manager
		/// </summary>
		public JobSceneManager J_SceneManager;

		/// <summary>
		///   Gets or sets Lights
		/// </summary>
		public System.Collections.Generic.List<ChimpLight> LightList { get; set; }

		/// <summary>
		///   Gets or sets ObjectList
		/// </summary>
		public System.Collections.Generic.List<ChimpBase> ObjectList { get; set; }

		/// <summary>
		///   Gets or sets ObjectMap
		/// </summary>
		public System.Collections.Generic.Dictionary<string, ChimpBase> ObjectMap { get; set; }

		/// <summary>
		///   Gets or sets RtFB
		/// </summary>
		public ChimpRenderTarget RtFB { get; set; }

		/// <summary>
		///   Gets or sets TxFB
		/// </summary>
		public ChimpTexture2D TxFB { get; set; }

		/// <summary>
		///   Gets or sets PostFxList
		/// </summary>
		public System.Collections.Generic.List<ChimpPostFX> PostFXList { get; set; }
		public System.Collections.Generic.List<System.Collections.Generic.List<ChimpPostFX>> LayerFX;

		/// <summary>
		///   Gets or sets ViewPos
		/// </summary>
		public Vector2 ViewPos { get; set; }

		/// <summary>
		///   Gets or sets ViewZoom
		/// </summary>
		public float ViewZoom { get; set; }

		/// <summary>
		///   Gets or sets ViewRotation
		/// </summary>
		public float ViewRotation { get; set; }

		public ChimpTexture2D[] LayerFB;

		/// <summary>
		///   Gets or sets LayerCount
		/// </summary>
		public int LayerCount { get; set; }

		public static ChimpTexture2D FBTex;
		public System.Threading.Mutex ObjectLock = new System.Threading.Mutex();

		/// <summary>
		///   Set Scene View Position
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		public void SetView(float x, float y)
		{
			this.ViewPos = new Vector2(x, y);
		}

		/// <summary>
		///   Add a light to the scene
		/// </summary>
		/// <param name="l">The <see cref="ChimpLight" />.</param>
		public void AddLight(ChimpLight l)
		{
			this.LightList.Add(l);
			this.AddObj(l);
		}

		/// <summary>
		///   Add PostFX to a specific Layer
		/// </summary>
		/// <param name="layer">Layer to put fx at</param>
		/// <param name="fx">FX to add to the layer</param>
		public void AddPostFX(int layer, ChimpPostFX fx)
		{
			// Callers pass a one-based layer; it is stored zero-based, e.g. layer 1 becomes
			// LayerID 0.
			layer--;
			this.PostFXList.Add(fx);
			
			fx.LayerID = layer;
			fx.Scene = this;
		}

		/// <summary>
		///   Remove PostFX from the fullscreen list
		/// </summary>
		/// <param name="fx">PostFX to remove</param>
		public void RemovePostFX(ChimpPostFX fx)
		{
			this.PostFXList.Remove(fx);
			fx.Scene = null;
		}

		/// <summary>
		///   Remove a light from the Object and LightList data
		/// </summary>
		/// <param name="l">Light to remove</param>
		public void RemoveLight(ChimpLight l)
		{
			this.LightList.Remove(l);
			this.RemoveObj(l);
		}

		/// <summary>
		///   Remove a light that has the same ID as selected
		/// </summary>
		/// <param name="id">ID to remove based on</param>
		public void RemoveLight(string id)
		{
			ChimpBase a = this.ObjectMap[id];
			this.LightList.Remove(a as ChimpLight);
			this.RemoveObj(a);
		}

		/// <summary>
		///   Add a ChimpBase Object to the scene render list
		/// </summary>
		/// <param name="obj">Object to add to the scene</param>
		public void AddObj(ChimpBase obj)
		{
			this.ObjectLock.WaitOne();
			this.ObjectList.Add(obj);
			// A null ID becomes the empty string so it can be used as a dictionary key.
			if (obj.ID == null)
			{
				obj.ID = "";
			}

			// IDs are unique in ObjectMap; adding a duplicate ID replaces the map entry, while the
			// earlier object stays in ObjectList.
			if (this.ObjectMap.ContainsKey(obj.ID))
			{
				this.ObjectMap.Remove(obj.ID);
			}

			this.ObjectMap.Add(obj.ID, obj);
			this.ObjectLock.ReleaseMutex();

			obj.Scene = this;
		}

		/// <summary>
		///   Remove an object from the Scene Render List
		/// </summary>
		/// <param name="obj">Object to remove from the scene</param>
		public void RemoveObj(ChimpBase obj)
		{
			// The map entry goes too, unless a later object with the same ID has taken it.
			this.ObjectLock.WaitOne();
			this.ObjectList.Remove(obj);
			if (this.ObjectMap.ContainsKey(obj.ID) && this.ObjectMap[obj.ID] == obj)
			{
				this.ObjectMap.Remove(obj.ID);
			}
			this.ObjectLock.ReleaseMutex();
			obj.Scene = null;
		}

		/// <summary>
		///   Remove an Object from the Scene Render List based on an ID
		/// </summary>
		/// <param name="id">ID to remove the object with</param>
		public void RemoveObj(string id)
		{
			// Throws KeyNotFoundException if no object has this ID.
			ChimpBase a = this.ObjectMap[id];
			this.ObjectList.Remove(a);
			this.ObjectMap.Remove(a.ID);
			a.Scene = null;
		}

		#region Object Update / Draw

		/// <summary>
		///   Scene Update Override
		/// </summary>
		/// <param name="pos">Position of the scene. This should not be used, use SetView instead.</param>
		/// <returns>true on end of scene</returns>
		public override bool OnUpdate(Vector2 pos)
		{
			return false;
		}

		/// <summary>
		/// The transform is refreshed before update so the object sees current draw values.
		/// </summary>
		public void UpdateObject(ChimpBase o)
		{
			this.PrepObj(ref o);
			o.Update(-this.ViewPos);
		}

		private static Vector2 FinObj(ChimpBase o, float lr, float ls, Vector2 op)
		{
			return op;
		}
		
		/// <summary>
		/// Sums every object's level for the ID, scaled linearly by distance and clamped at zero at
		/// the range edge; e.g. level 2, range 10, distance 4 gives 2 × (1 − 0.4) = 1.2.
		/// </summary>
		public float GetLevelAt(Vector2 pos, string id)
		{
			float ret = 0.0f;
			foreach (ChimpBase b in this.ObjectList)
			{
				float l = b.GetLevel(id);
				Vector2 op = pos;
				op -= b.Pos;
				float ol = op.Length;
				// An object with no range for this ID has range 0, so the division yields infinity
				// or NaN.
				ol /= b.GetRange(id);
				
				// Distances beyond the range, and the NaN above, are clamped to zero instead of
				// going negative.
				ol = 1.0f - ol > 0.0f ? 1.0f - ol : 0.0f;
				l = l * ol;
				ret += l;
			}

			return ret;
		}

		/// <summary>
		///   Prepare Object for Rendering (Set DrawPos and DrawScale)
		/// </summary>
		/// <param name="o">Object to edit</param>
		private void PrepObj(ref ChimpBase o)
		{
			float lr = this.ViewRotation;
			float ls = this.ViewZoom;

			o.DrawScale = o.Scale * ls;
			o.DrawRotation = lr + o.Rotation;
			// The offset is taken about the screen centre so rotation and zoom pivot on the middle
			// of the view.
			Vector2 op = (o.Pos - this.ViewPos) - ChimpApp.Mid;
			op = ChimpMath.Rotate(ref op, ref lr);
			o.DrawPos = ChimpApp.Mid + ChimpMath.Scale(ref op, ref ls);
		}

		/// <summary>
		///   Draw Scene to Screen
		/// </summary>
		public void Draw()
		{
			// This loop spins until the update jobs report done, then clears the flag so the next
			// frame waits again.
			while (true)
			{
				this.J_SceneManager.Lock();
				if (this.J_SceneManager.UpdateDone)
				{
					this.J_SceneManager.UpdateDone = false;
					this.J_SceneManager.Release();
					break;
				}

				this.J_SceneManager.Release();
			}

			// Objects with their own render target are drawn into it before the main buffer is
			// bound.
			foreach (ChimpBase o in this.ObjectList)
			{
				o.Prerender(Vector2.Zero);
			}

			foreach (ChimpPostFX fx in this.PostFXList)
			{
				fx.OnPreRender();
			}

			this.RtFB.Bind();
			this.RtFB.AttachTexture(this.TxFB);
			GL.Clear(ClearBufferMask.ColorBufferBit);
			
			// Layers are drawn in ascending order, so higher LayerID values end up on top; objects
			// with a LayerID outside 0 to LayerCount-1 are never drawn.
			for (int l = 0; l < this.LayerCount; l++)
			{
				for (int o = 0; o < this.ObjectList.Count; o++)
				{
					if (this.ObjectList[o].LayerID == l)
					{
						this.ObjectList[o].Draw(-this.ViewPos);
					}
				}
			}

			// UI is drawn into the offscreen buffer, so post effects also apply to it.
			ChimpUI.RenderUI();
			this.RtFB.Unbind();

			if (this.PostFXList.Count == 0)
			{
				ChimpDraw.BlendMode = ChimpBlend.Lighten;
				ChimpDraw.Image(
					new Vector4(0, 0, ChimpApp.W, ChimpApp.H), this.TxFB, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
			}
			else
			{
				ChimpTexture2D ct = this.TxFB;
				// Each effect takes the previous result as input, so list order is the order of
				// effects.
				foreach (ChimpPostFX a in this.PostFXList)
				{
					ct = a.Render(ct);
				}

				ChimpDraw.BlendMode = ChimpBlend.Lighten;
				ChimpDraw.Image(new Vector4(0, 0, ChimpApp.W, ChimpApp.H), ct, new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
			}

			// Setting PerformUpdate after drawing lets the update jobs start the next frame.
			this.J_SceneManager.Lock();
			this.J_SceneManager.PerformUpdate = true;
			this.J_SceneManager.Release();
		}

		#endregion
	}
	
	/// <summary>
	///   The Base Class of a Renderable Object in a <see cref="ChimpScene">Scene</see>
	/// </summary>
	public class ChimpBase
	{
		#region Constructor

		/// <summary>
		///   Constructor for a FX Scene
		/// </summary>
		/// <param name="rtw">Render Target Width</param>
		/// <param name="rth">Render Target Height</param>
		public ChimpBase(int rtw, int rth)
		{
			// This constructor leaves ID null; AddObj turns that into the empty string.
			this.RT = new ChimpRenderTarget();
			this.RTtex = new ChimpTexture2D(rtw, rth);
			this.Size = new Vector2(rtw, rth);
			this.Scale = 1.0f;
		}

		/// <summary>
		///   Constructor for a normal drawable scene
		/// </summary>
		public ChimpBase()
		{
			this.ID = "";
			this.Pos = Vector2.Zero;
			this.Scale = 1.0f;
			this.Rotation = 0.0f;
		}

		#endregion

		#region Public Fields

		/// <summary>
		///   Draw Position of the Object
		/// </summary>
		public Vector2 DrawPos = Vector2.Zero;

		/// <summary>
		///   Render Target gutter
		/// </summary>
		public int RTgutter;

		/// <summary>
		///   The Texture2D for a FX Scene
		/// </summary>
		public ChimpTexture2D RTtex;

		/// <summary>
		///   Nodes for compound objects
		/// </summary>
		public System.Collections.Generic.List<ChimpBase> Nodes = new System.Collections.Generic.List<ChimpBase>();

		/// <summary>
		///   Dictionary of Scene Levels (ID, Level)
		/// </summary>
		public System.Collections.Generic.Dictionary<string, float> Levels = new System.Collections.Generic.Dictionary<string, float>();

		/// <summary>
		///   Dictionary of Scene Ranges (ID, Range)
		/// </summary>
		public System.Collections.Generic.Dictionary<string, float> Ranges = new System.Collections.Generic.Dictionary<string, float>();
		/// <summary>
		///   Position of the Object
		/// </summary>
		public Vector2 Pos = Vector2.Zero;

		/// <summary>
		///   Scaling of the Object
		/// </summary>
		public float Scale = 1.0f;

		/// <summary>
		///   Rotation in Degrees
		/// </summary>
		public float Rotation;

		/// <summary>
		///   Parent of Compound Object
		/// </summary>
		public ChimpBase Parent;

		/// <summary>
		///   Render Target for this object
		/// </summary>
		public ChimpRenderTarget RT;

		/// <summary>
		///   Base FX for This Object
		/// </summary>
		public ChimpEffect BaseEffect;

		/// <summary>
		///   Drawable Scale of the Object
		/// </summary>
		public float DrawScale;

		/// <summary>
		///   Draw Rotation of the Object
		/// </summary>
		public float DrawRotation;

		/// <summary>
		///   Rendering Layer Id
		/// </summary>
		public int LayerID;

		#endregion

		#region ID
		/// <summary>
		///   Gets or sets ID
		/// </summary>
		public string ID { get; set; }
		/// <summary>
		///  Gets or sets Author
		/// </summary>
		public string Author { get; set; }
		/// <summary>
		///  Gets or sets Copyright
		/// </summary>
		public string Copyright { get; set; }
		#endregion

		#region Scene Access Varaible 
		/// <summary>
		///   Gets or sets Scene
		/// </summary>
		public ChimpScene Scene { get; set; }
		#endregion

		#region Size
		/// <summary>
		///   Gets or sets Size
		/// </summary>
		public Vector2 Size { get; set; }
		#endregion

		#region Levels
		
		/// <summary>Set Level of an ID</summary>
		/// <param name="id">The id.</param>
		/// <param name="f">The f.</param>
		/// <param name="r">The r.</param>
		/// <returns>The  <see cref="float"/>.</returns>
		public float SetLevel(string id, float f, float r)
		{
			// Level and range are always stored together, so an ID present in Levels is also
			// present in Ranges.
			if(this.Levels.ContainsKey(id)) {
				this.Levels[id] = f;		
				this.Ranges[id] = r;		
				return f;
			}
			else{
				this.Levels.Add(id, f);	
				this.Ranges.Add(id, r);	
				return f;
			}
		}
		
		/// <summary>Get Range of an ID</summary>
		/// <param name="id">The id.</param>
		/// <returns>The  <see cref="float"/>.</returns>
		public float GetRange(string id)
		{
			if(this.Ranges.ContainsKey(id)){
				return this.Ranges[id];
			}
			// Missing IDs give range 0, which makes GetLevelAt divide by zero.
			return 0.0f;
		}
		
		/// <summary>Gets Level(Intensity) of ID</summary>
		/// <param name="id">The id.</param>
		/// <returns>The  <see cref="float"/>.</returns>
		public float GetLevel(string id)
		{
			if(this.Levels.ContainsKey(id)){
				return this.Levels[id];
			}
			return 0.0f;
		}
		#endregion

		#region Common Scene Methods
		/// <summary>
		///  Set the Base Effect
		/// </summary>
		/// <param name="frag">Frag to load as base</param>
		public void SetBaseFX(string frag)
		{
			// An empty vertex path means only a fragment shader is compiled; ".glsl" is appended
			// to the given name.
			this.BaseEffect = new ChimpEffect(string.Empty, frag + ".glsl");
		}
		/// <summary>
		///  Set the Base Effect to the Bluring Shader
		/// </summary>
		public void SetBaseFX_Blur()
		{
			this.SetBaseFX("Res/Shader/BFX_Blur");
		}
		
		/// <summary>
		///  Sets variables on the framebuffer to blur the result
		/// </summary>
		/// <param name="blur">Amount of blur to set by</param>
		public void SetFX_Blur(float blur)
		{
			// SourceMap is set to texture unit 0; uniforms only apply while this program is in
			// use.
			this.BaseEffect.SetInt("SourceMap", 0);
			this.BaseEffect.SetFloat("BlurRadius", blur);
		}
		/// <summary>
		///  Bind RenderTarget to be Renderered to
		/// </summary>
		public void BindRT()
		{
			// The texture is attached both before and after binding the render target.
			this.RT.AttachTexture(this.RTtex);
			this.RT.Bind();
			this.RT.AttachTexture(this.RTtex);
		}
		/// <summary>
		///  Unbind RenderTarget
		/// </summary>
		public void UnbindRT()
		{
			this.RT.Unbind();
		}
		
		/// <summary>
		///  Set Position
		/// </summary>
		/// <param name="pos">New Position</param>
		public virtual void SetPos(Vector2 pos)
		{
			this.Pos = pos;
		}
		/// <summary>
		///  Rotate the Object
		/// </summary>
		/// <param name="degrees">Degrees to Rotate the object by</param>
		public void SetRot(float degrees)
		{
			this.Rotation = degrees;
		}
		
		/// <summary>
		///  Set the Scaling
		/// </summary>
		/// <param name="scale">Scale to Scale by</param>
		public void SetScale(float scale)
		{
			this.Scale = scale;
		}
		/// <summary>
		///  Update Object Data
		/// </summary>
		/// <param name="pos">Parent's Position</param>
		public void Update(Vector2 pos)
		{
			this.OnUpdate(pos);
		}

		/// <summary>
		///  Overide this when you want an object to update
		/// </summary>
		/// <param name="pos">Parent position</param>
		/// <returns>whether or not the object is ready to die</returns>
		public virtual bool OnUpdate(Vector2 pos)
		{
			return false;
		}
		
		/// <summary>
		///  Draw the Object
		/// </summary>
		/// <param name="pos">Parent's position</param>
		public void Draw(Vector2 pos)
		{
			// Objects with a render target draw their prerendered texture; others draw directly
			// along with their child nodes.
			if (this.RT != null)
			{
				ChimpDraw.BlendMode = ChimpBlend.Lighten;
				ChimpDraw.Image(
					new Vector4(
						this.DrawPos.X - this.Size.X / 2.0f, 
						this.DrawPos.Y - this.Size.Y / 2.0f, 
						this.Size.X, 
						this.Size.Y), 
					this.DrawRotation, 
					this.DrawScale, 
					new Vector4(1.0f, 1.0f, 1.0f, 1.0f), 
					this.RTtex,
					false);
			}
			else
			{
				this.OnDraw(pos);
				foreach (ChimpBase b in this.Nodes)
				{
					b.Draw(pos);
				}
			}
		}
		
		/// <summary>
		///  Render the Object to  shape buffer
		/// </summary>
		/// <param name="pos">Base Position of Object</param>
		public void Prerender(Vector2 pos)
		{
			// The draw transform is saved because prerendering into the target replaces it and it
			// must be restored for the screen pass.
			Vector2 l_dpos = this.DrawPos;
			float l_drot = this.DrawRotation;
			float l_dscale = this.DrawScale;

			if (this.RT != null)
			{
				this.BindRT();
				// Drawing uses the texture centre offset by one full height, e.g. a 64x64 target
				// gives position (32, 96).
				this.DrawPos = new Vector2(this.RTtex.Width / 2, this.RTtex.Height + this.RTtex.Height / 2);
				this.DrawRotation = 0.0f;
				this.DrawScale = 1.0f;
				this.OnDraw(pos);
				this.UnbindRT();
				this.DrawPos = l_dpos;
				this.DrawRotation = l_drot;
				this.DrawScale = l_dscale;
			}
		}
		
		/// <summary>
		///  Called when drawing the object happens
		/// </summary>
		/// <param name="pos">Position of the Object</param>
		public virtual void OnDraw(Vector2 pos)
		{
		}
		
		/// <summary>
		///  Called when drawing the object's shape
		/// </summary>
		/// <param name="pos">Position of the Object</param>
		public virtual void OnDrawShape(Vector2 pos)
		{
		}
	#endregion
	}
}

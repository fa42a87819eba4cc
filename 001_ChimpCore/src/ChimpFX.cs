/*
 * Writes a GLSL fragment shader from a graph of ChimpFXNode objects. ConvertGraphToShader opens
 * the output file, WriteShader fills the static PreCode and MainCode lists, and WriteFile emits
 * PreCode, MainCode and PostCode in that order. Node code comes from a depth-first walk in
 * WriteConnection, so each node's inputs are written before the node itself. All of this state is
 * static, so one conversion must finish before another starts. NodeTypes is a separate registry of
 * node prototypes looked up by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Chimp.Core {
    public class ChimpFX {

        public static List<ChimpFXNode> NodeTypes = new List<ChimpFXNode>();
        public static List<string> MainCode  = new List<string>();
        public static List<string> PreCode = new List<string>();
        public static List<string> PostCode = new List<string>();

        internal static FileStream _fs;
        internal static TextWriter _w;


        /// <summary>
        /// FileMode.Create overwrites an existing file. The writer is flushed before the stream so
        /// buffered text reaches the file before it closes.
        /// </summary>
        public static void ConvertGraphToShader(ChimpFXNode m, string path) {
            _fs = new FileStream(path, FileMode.Create, FileAccess.Write);
            _w = new StreamWriter(_fs);
            try {
                WriteShader(m);
                WriteFile();
                _w.Flush();
                _fs.Flush();
            }
            finally {
                _fs.Close();
                _w = null;
                _fs = null;
            }
        }

        internal static void WriteFile() {
            foreach (string s in PreCode) {
                _w.WriteLine(s);
            }
            foreach (string s in MainCode) {
                _w.WriteLine(s);
            }
            foreach (string s in PostCode) {
                _w.WriteLine(s);
            }
        }

        internal static void WriteShader(ChimpFXNode m) {
            // Cleared first so text from an earlier conversion does not carry over.
            MainCode.Clear();
            PreCode.Clear();
            PostCode.Clear();
            InitCode("\r\n\tuniform vec4 MaterialDiffuseColor;\r\n\tuniform vec4 MaterialSpecularColor;\r\n\tuniform float MaterialSpecularPower;\r\n\tuniform vec4 LightDiffuseColor;\r\n\tuniform vec4 LightAmbientColor;\r\n\tuniform vec3 LightPosition;\r\n\tuniform float LightRange;\r\n\t\r\n\tvarying vec3 normal,lightDir,halfVector;\r\n\tvarying vec3 position;\r\n\t\r\n\tuniform int DiffuseMapping;\r\n\tuniform int NormalMapping;\r\n\tuniform int MaterialLightType;\t\t\r\n\tuniform int MaterialLightingBit;\r\n\r\n\tvarying vec3 tangent,binormal;\t\r\n    \r\n\r\n            \r\n");
            WroteNodes.Clear();
            Func("main");
            Code("vec4 fDif;");
            ZeroVec4("fDif");
            // The graph root m must have its Diffuse input connected, since To is dereferenced
            // with no check.
            WriteConnection(m.GetIn("Diffuse").To);
            // Uses the same PropNodeName_ID variable name that node segments declare, as in
            // xConstantFloat's const float.
            Code("fDif = " + m.GetIn("Diffuse").To.Owner.PropNodeName + "_" + m.GetIn("Diffuse").To.ID + ";");
            Code("gl_FragColor = fDif;");
            // Output alpha is forced to 1 whatever the graph produced.
            Code("gl_FragColor.a =1.0;");
            Close();
        }
        internal static void ZeroVec4(string id) {
            Code(id + ".x=0.0;");
            Code(id + ".y=0.0;");
            Code(id + ".z=0.0;");
            Code(id + ".w=0.0;");
        }

        static readonly List<ChimpFXNode> WroteNodes = new List<ChimpFXNode>();

        /// <summary>
        /// Marking the node before recursing means a node reached twice, including through a cycle,
        /// is written only once, and a node's segment follows those of all its inputs. Example: a
        /// multiply fed twice by the same constant emits the constant once, then the multiply.
        /// </summary>
        internal static void WriteConnection(ChimpEffectPar to) {
            ChimpFXNode f = to.Owner;
            if (WroteNodes.Contains(f)) {
                return;
            }
            WroteNodes.Add(f);
            foreach (ChimpEffectPar p in f.In) {
                WriteConnection(p.To);
            }
            f.ProduceSegment(f.In);
        }


        internal static void Code(string code) {
            MainCode.Add(code);
        }
        public static void InitCode(string code) {
            PreCode.Add(code);
        }

        internal static void Func(string name) {
            Code("void " + name + "(){");
        }
        internal static void Close() {
            Code("}");
        }


        public static void RegisterNodeType(ChimpFXNode node) {
            NodeTypes.Add(node);
        }

        /// <summary>
        /// Linear search by ID; the first registered match wins, and null comes back when none
        /// matches.
        /// </summary>
        public static ChimpFXNode GetNodeType(string id) {
            foreach (ChimpFXNode node in NodeTypes) {
                if (node.ID == id) {
                    return node;
                }
            }
            return null;
        }

        public static void InitXenoFX() {
            RegisterNodeType(new xConstantFloat());
            RegisterNodeType(new xOperatorMultiply());
            RegisterNodeType(new xTexture2DNode());
            RegisterNodeType(new xReadTexture2DNode());
        }
    }


    public class xConstantFloat : ChimpFXNode {
        public xConstantFloat() : base("ConstantFloat", EffectNodeType.Constant) {
            PropFloatValue = 0;
            AddOut(EffectParameterType.Float, "ConstantValue", "Constant Float Value");
        }
        public float PropFloatValue { get; set; } 
        public override ChimpFXNode CreateNew() {
            return new xConstantFloat();
        }
        public override void ProduceSegment(List<ChimpEffectPar> pars) {
            // Invariant culture keeps a '.' decimal point, and the pattern keeps at least one
            // decimal: 2 becomes 2.0 and 0.25 stays 0.25.
            ChimpFX.Code("const float " + PropNodeName + "_" + Out[0].ID + " = " +PropFloatValue.ToString("0.0#########", System.Globalization.CultureInfo.InvariantCulture)+ ";");
        }
    }

   

}

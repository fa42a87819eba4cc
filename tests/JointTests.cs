using System.IO;
using Chimp.Core;
using Xunit;

namespace Chimp.Tests
{
    public class JointTests
    {
        /// <summary>
        /// Writes the script to a file and runs it the way the programs do: parse, Produce, Play.
        /// </summary>
        internal static JointApp Run(string name, string script)
        {
            File.WriteAllText(name + ".joint", script);
            JointApp app = new JointApp(name + ".joint");
            app.Produce();
            app.Play();
            return app;
        }

        [Fact]
        public void AutoStateCompilesAndGoesOnTopOfTheStack()
        {
            Run("AutoState", "State Hello Auto\nVar (Int Count)\nEvent OnStart\nCount = (41 + 1)\nEnd\nEnd\n");

            ChimpState top = ChimpApp.CurState;
            Assert.Equal("Hello.Hello", top.GetType().FullName);
            Assert.Equal(42, top.GetType().GetField("Count").GetValue(top));
        }
    }
}

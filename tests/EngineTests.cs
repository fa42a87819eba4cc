using System.Collections.Generic;
using Chimp.Core;
using OpenTK;
using Xunit;

namespace Chimp.Tests
{
    public class EngineTests
    {
        class Logged : ChimpState
        {
            public List<string> Log = new List<string>();
            public override void OnStart() { Log.Add("start"); }
            public override void OnStop() { Log.Add("stop"); }
            public override void OnPause() { base.OnPause(); Log.Add("pause"); }
            public override void OnResume() { base.OnResume(); Log.Add("resume"); }
        }

        [Fact]
        public void StateStackPushesNowOrOnTheNextTickPopsAndReplacesReRegisteredStates()
        {
            Logged a = new Logged(), b = new Logged(), a2 = new Logged();
            Game.Do(() =>
            {
                ChimpApp.RegState("StackA", a);
                ChimpApp.RegState(b, "StackB");
                ChimpApp.PushState("StackA");
                ChimpApp.PushStateDelayed("StackB");
                Assert.Same(a, ChimpApp.CurState);
            });
            Game.WaitFor(() => ChimpApp.CurState == b, "the delayed push");
            Assert.Equal(new[] { "start", "pause" }, a.Log);

            Game.Do(() => ChimpApp.PopState());
            Assert.Same(a, Game.Do(() => ChimpApp.CurState));
            Assert.Equal(new[] { "start", "stop" }, b.Log);
            Assert.Equal("resume", a.Log[2]);

            Game.Do(() => ChimpApp.RegState("StackA", a2));
            Assert.NotSame(a, Game.Do(() => ChimpApp.CurState));
            Assert.Equal("stop", a.Log[3]);
            Assert.Same(a2, ChimpApp.States["StackA"]);
        }

        [Fact]
        public void HeatAtAPointFallsOffWithDistanceAndEndsAtTheRange()
        {
            float heat = Game.Do(() =>
            {
                ChimpScene s = new ChimpScene(1);
                ChimpBase near = new ChimpBase { Pos = new Vector2(0, 0) };
                near.SetLevel("Heat", 2, 10);
                ChimpBase far = new ChimpBase { Pos = new Vector2(100, 0) };
                far.SetLevel("Heat", 5, 10);
                s.AddObj(near);
                s.AddObj(far);
                return s.GetLevelAt(new Vector2(4, 0), "Heat");
            });
            Assert.Equal(1.2f, heat, 4);
        }
    }
}

/*
 * A screen state with lifecycle hooks. OnPause saves the global ChimpUI.UIRoot and Handler into
 * the state and OnResume writes them back, so each state keeps its own UI tree across a pause; the
 * other hooks do nothing unless overridden.
 */
namespace Chimp.Core 
{
    public class ChimpState
    {
        public ChimpWidget UI;
        public ChimpEventHandler Handler;
        public void BeginTransient(ChimpTransient t) { 
            ChimpApp.BeginTransient(t);
        }

        public virtual void OnPause() {
            UI = ChimpUI.UIRoot;
            Handler = ChimpUI.Handler;
        }

        public virtual void OnResume() {
            ChimpUI.UIRoot = UI;
            ChimpUI.Handler = Handler;
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnDraw()
        {
        }

    }
}

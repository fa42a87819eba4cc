/*
 * Wraps an irrKlang sound source with a volume (default 1) and a pan (default 0), and stops
 * whichever ISound is assigned to Sound.
 */
using IrrKlang;

namespace Chimp.Core
{
    public class ChimpAudioSource
    {

        public ISoundSource Source;
        public ChimpAudioSource(ISoundSource src)
        {
            Source = src;
            Volume = 1.0f;
            Pan = 0.0f;
        }

        public float Volume { get; set; }

        public float Pan { get; set; }

        public ISound Sound { get; set; }

        ~ChimpAudioSource()
        {
            
        }

        public void Stop()
        {
            Sound.Stop();
        }

    }
}

// Stand-in for the irrKlang sound engine, which no registry here serves; it stands for a sound
// device and plays nothing. It keeps and prints what it is asked to load, play and stop, so a run
// shows the music the game asks for.
using System;
using System.Collections.Generic;

namespace IrrKlang
{
    public class ISoundEngine
    {
        readonly List<ISound> playing = new List<ISound>();

        public ISoundSource AddSoundSourceFromFile(string path)
        {
            Console.WriteLine("Sound: load " + path);
            return new ISoundSource(path);
        }

        public ISound Play2D(ISoundSource source, bool loop, bool paused, bool track)
        {
            Console.WriteLine("Sound: play " + source.Name + (loop ? " (looped)" : ""));
            ISound s = new ISound(source, playing);
            playing.Add(s);
            return s;
        }

        public void StopAllSounds()
        {
            foreach (ISound s in playing.ToArray())
            {
                s.Stop();
            }
        }
    }

    public class ISoundSource
    {
        public ISoundSource(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class ISound
    {
        readonly ISoundSource source;
        readonly List<ISound> playing;

        internal ISound(ISoundSource source, List<ISound> playing)
        {
            this.source = source;
            this.playing = playing;
        }

        public void Stop()
        {
            if (playing.Remove(this))
            {
                Console.WriteLine("Sound: stop " + source.Name);
            }
        }
    }
}

/*
 * Loads sound files into a shared irrKlang engine and plays them in 2D, wrapping each playback in
 * a ChimpAudioSource. InitAudio must run first, because the constructor, StopSounds and Play all
 * use the static Engine.
 */
using OpenTK;
using OpenTK.Audio;
using IrrKlang;

namespace Chimp.Core
{
	public class ChimpAudio
	{
		public static ISoundEngine Engine;
		public ISoundSource Base; 
		int Buffer;

		public ChimpAudio(string path)
		{
			Base = Engine.AddSoundSourceFromFile(path);
		}
		public static void InitAudio()
		{
			Engine = new ISoundEngine();
		}

		public static void StopSounds()
		{
			Engine.StopAllSounds();
		}

		public ChimpAudioSource Play(bool loop)
		{
			ChimpAudioSource src = new ChimpAudioSource(Base);
			src.Sound = Engine.Play2D(Base, loop, false, false);

			return src;
		}
	}

}

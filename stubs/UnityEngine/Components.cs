// Stand-in for Unity's AudioSource, ParticleSystem, TextMesh and SpriteRenderer: nothing is heard or drawn, they
// keep their state (playing, clip, volume, text, colour, sprite, enabled) so that a run can read it.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		bool _playing;

		public bool isPlaying { get { return _playing; } }

		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
		public void Pause() { _playing = false; }
	}

	public sealed class ParticleSystem : Component
	{
		internal bool _playing;
		internal float _simulated;      // seconds fast-forwarded by the last Simulate

		public void Play() { _playing = true; }
		// fast-forwards and pauses, as Unity does
		public void Simulate(float t) { _simulated = t; _playing = false; }
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public sealed class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
		public bool enabled = true;
	}
}

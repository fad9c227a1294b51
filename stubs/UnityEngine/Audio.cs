// Stand-in for Unity's audio: a source "plays" its clip for the clip's length in game time; nothing is heard.
namespace UnityEngine;

public class AudioClip : Object {
	public float length { get; }
	/// <summary>Host API: a blank placeholder clip of the given length in seconds.</summary>
	public AudioClip(string name, float length) { this.name = name; this.length = length; }
}

public class AudioSource : Behaviour {
	bool playing, paused;
	public AudioClip clip { get; set; }
	public float volume { get; set; } = 1f;
	public float pitch { get; set; } = 1f;
	public bool loop { get; set; }
	public int priority { get; set; } = 128;
	public float spread { get; set; }
	public float dopplerLevel { get; set; } = 1f;
	public float minDistance { get; set; } = 1f;
	public float maxDistance { get; set; } = 500f;
	public AudioRolloffMode rolloffMode { get; set; }
	public float time { get; set; }
	public bool isPlaying => playing && clip != null;

	public void Play() { if (!paused) time = 0; playing = true; paused = false; }
	public void Pause() { if (playing) { playing = false; paused = true; } }
	public void Stop() { playing = paused = false; time = 0; }

	protected internal override void EngineTick() {
		if (!isPlaying) return;
		time += Time.deltaTime * pitch;
		if (time < clip.length) return;
		if (loop && clip.length > 0) time %= clip.length;
		else Stop();
	}
}

/*
 * Plays named audio clips on numbered tracks, where each track is an AudioSource listed in the
 * inspector. Play looks up the track by trackIndex and the clip by name in soundList, and logs and
 * returns if either is missing. A BGM clip replaces the source's clip and plays, while an SE clip
 * is layered on with PlayOneShot. Stop fades the track's volume to zero in a coroutine and then
 * stops the source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ELMERIA.Sound
{
	public class SimpleSound : MonoBehaviour
	{
		[System.Serializable]
		public class SoundData
		{
			public enum Attribute
			{
				BGM,
				SE
			}

			public string name;
			public Attribute attribute;
			public AudioClip clip;

		}
		[System.Serializable]public class TrackData
		{
			public int trackIndex;
			public AudioSource source;
		}
		
		public List<TrackData> trackList = new List<TrackData>();
		public List<SoundData> soundList = new List<SoundData>();
		
		/// <summary>
		/// volume is a percentage, so the default 80 becomes 0.8 on the AudioSource. Find returns
		/// the first match, so a duplicate name or track index resolves to the earliest entry.
		/// </summary>
		public void Play(int track, string name, bool isLoop=false, int volume=80)
		{
			var trackData = trackList.Find(v=>v.trackIndex == track);
			if(trackData == null)
			{
				Debug.Log("none track");
				return;
			}
			
			var soundData = soundList.Find(v=>name == v.name);
			if(soundData == null)
			{
				Debug.Log("none sound");
				return;
			}
			
			if(soundData.attribute == SoundData.Attribute.BGM)
			{
				trackData.source.Stop();
				trackData.source.clip = soundData.clip;
				trackData.source.volume = (float)volume/100.0f;
				trackData.source.loop = isLoop;
				trackData.source.Play();
			}
			else
			{
				// The volume is set on the track's source itself, so a one-shot also changes the
				// level of anything that source is already playing.
				trackData.source.volume = (float)volume/100.0f;
				trackData.source.loop = isLoop;
				trackData.source.PlayOneShot(soundData.clip);
			}
		}

		public void Stop(int track, float fadeTime=0)
		{
			var trackData = trackList.Find(v=>v.trackIndex == track);
			if(trackData == null)
			{
				Debug.Log("none track");
				return;
			}

			StartCoroutine( FadeVolume(trackData, trackData.source.volume, 0, fadeTime, true));
		}
		
		IEnumerator FadeVolume(TrackData target, float startVolume, float endVolume, float fadeTime, bool isStop=false)
		{
			float time = 0;
			// A fadeTime of zero or less skips the loop, so the source is stopped at once and its
			// volume is left unchanged.
			fadeTime = Mathf.Max(0, fadeTime);
			while (time < fadeTime)
			{
				time = Mathf.Min(fadeTime, time + Time.deltaTime);
				// The fade is linear in elapsed time: fading 0.8 to 0 over 2 s gives 0.8 - 0.8 *
				// 0.25 = 0.6 after 0.5 s.
				target.source.volume = startVolume + (endVolume - startVolume) * (time / fadeTime);
				yield return null;
			}

			if(isStop)
			{
				target.source.Stop();	
			}
		}
		
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}

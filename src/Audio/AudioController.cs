/*
 * Declares the callback type that receives a SimpleAudioSource when its audio ends.
 */
using UnityEngine;

namespace Audio
{
	public delegate void AudioEndCallback(SimpleAudioSource playSource);
}

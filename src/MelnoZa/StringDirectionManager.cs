using System;
using System.Collections;
using UnityEngine;

namespace MelnoZa
{
    /// <summary>
    /// The battle's big on-screen words ("Fight", "Next wave", "Last wave", "Boss", "Win", the raid
    /// encounter and "Lose"). Play shows the object set for the word for playTime seconds, hides it
    /// and then calls onEnd (which may be null). A new Play ends the word on screen at once.
    /// </summary>
    public class StringDirectionManager : MonoBehaviour
    {
        public enum StringType
        {
            Fight,
            NextWave,
            LastWave,
            Boss,
            Win,
            RaidEncount,
            Lose,
        }

        /// <summary>One object per StringType, in the enum's order; a missing one shows nothing.</summary>
        public GameObject[] strings = new GameObject[0];

        public float playTime = 1.5f;

        private Coroutine playing;

        public void Play(StringType type, Action onEnd)
        {
            if (playing != null)
            {
                StopCoroutine(playing);
                playing = null;
            }
            HideAll();
            if (!gameObject.activeInHierarchy)
            {
                if (onEnd != null)
                {
                    onEnd();
                }
                return;
            }
            playing = StartCoroutine(PlayRoutine(type, onEnd));
        }

        private IEnumerator PlayRoutine(StringType type, Action onEnd)
        {
            int index = (int)type;
            if (strings != null && index < strings.Length && strings[index] != null)
            {
                strings[index].SetActive(true);
            }
            yield return new WaitForSeconds(playTime);
            HideAll();
            playing = null;
            if (onEnd != null)
            {
                onEnd();
            }
        }

        private void HideAll()
        {
            if (strings == null)
            {
                return;
            }
            foreach (GameObject obj in strings)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }
    }
}

/*
 * Picks one of two inspector clips for a BGM kind and passes it to SimpleAudioPlayer. It remembers
 * the kind last started, so asking for the same kind again does not restart the track. Instance is
 * set by the first component's Awake and is null before that.
 */
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// システムBGMを再生するハンドラ: the scene's BGM clips by kind, played through SimpleAudioPlayer.
    /// </summary>
    public class SystemBgmAudioHandler : MonoBehaviour
    {
        public enum Sfx
        {
            TITLE,      // タイトル
            MYPAGE,     // マイページ
        }

        [Header("タイトル")]
        public AudioClip title;

        [Header("マイページ")]
        public AudioClip myPage;

        private static SystemBgmAudioHandler instance = null;
        public static SystemBgmAudioHandler Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Null when nothing has been started here; only calls through this handler change it.
        /// </summary>
        private Sfx? playing;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>Plays the kind's BGM; asking again for the one already playing keeps it going.</summary>
        public void PlayBgm(Sfx sfx)
        {
            if (playing == sfx)
            {
                return;
            }
            playing = sfx;
            // Any kind other than TITLE plays myPage; a missing clip is passed on as it is.
            AudioClip clip = sfx == Sfx.TITLE ? title : myPage;
            Debug.Log(string.Format("Play bgm : type={0} : name={1}", sfx, clip != null ? clip.name : "null"));
            SimpleAudioPlayer.Instance.PlayBgm(clip);
        }

        public void StopBgm()
        {
            // Cleared so the next PlayBgm of the same kind starts the track again.
            playing = null;
            SimpleAudioPlayer.Instance.StopBgm();
        }
    }
}

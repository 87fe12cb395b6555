/*
 * Picks and plays a character's battle voice lines. Callers pass a CharSfx value to the public
 * PlayVoiceOneshot. Its switch picks the inspector-assigned clip list for that event, draws one
 * clip at random and hands it to the private overload, which logs it and plays it through the
 * shared Audio.SimpleAudioPlayer instance. The isMute flag, set by SetMute, gates both that path
 * and PlaySkillAudio. PlaySkillAudio plays the single specialAttack clip on a separate source,
 * kept in skillVoiceSource so StopSkillAudio can cut it off. Win lines are chosen by the remaining
 * HP of the BattleCharacter on the same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle.TBC
{
    public class AudioCharacterHandler : MonoBehaviour
    {
        // ボイス再生の種類
        public enum CharSfx
        {
            /// <summary>
            /// Each value maps to one inspector field in PlayVoiceOneshot. HIT_DAMAGE_NORMAL,
            /// HIT_DAMAGE_WEAK and HIT_DAMAGE_REGIST play damageMidium, damageBig and damageSmall
            /// respectively, and CONTINUE plays the avoid list.
            /// </summary>
            BATTLE_START,   // バトル開始時
            WIN,            // 勝利
            LOSE,           // 敗北
            ATTACK,         // 攻撃
            ARMOR,          // 強化外装発動
            HIT_DAMAGE_NORMAL,  // 被ダメージ（中）
            HIT_DAMAGE_WEAK,    // 被ダメージ（大）
            HIT_DAMAGE_REGIST,  // 被ダメージ（小）
            DESTROY,        //  敵を倒した
            NEXT_WAVE,
            CONTINUE,
            HIT_DEFENCE,
            SPECIAL_CUTIN,
            ABILITY,
            CONTINUE_ATTACK,
        }

        [Header("バトル開始時")]
        public List<AudioClip> battleStart;

        /// <summary>
        /// The three win lists split on the rounded HP percentage computed in the WIN case: 80 and
        /// above, 40 to 79, and below 40.
        /// </summary>
        [Header("勝利１　HP100~80%")]
        public List<AudioClip> win100;

        [Header("勝利２　HP79~40%")]
        public List<AudioClip> win79;

        [Header("勝利３　HP39~0%")]
        public List<AudioClip> win39;

        [Header("敗北")]
        public List<AudioClip> lose;

        [Header("攻撃")]
        public List<AudioClip> attack;

        [Header("強化外装発動")]
        public List<AudioClip> armor;

        [Header("被ダメージ（小）")]
        public List<AudioClip> damageSmall;

        [Header("被ダメージ（中）")]
        public List<AudioClip> damageMidium;

        [Header("被ダメージ（大）")]
        public List<AudioClip> damageBig;

        [Header("敵撃破")]
        public List<AudioClip> crushing;

        [Header("wave切り替え")]
        public List<AudioClip> newxtWave;

        [Header("コンティニュー")]
        public List<AudioClip> avoid;

        [Header("防御")]
        public List<AudioClip> defence;

        [Header("必殺技カットイン")]
        public List<AudioClip> skillCutin;

        /// <summary>
        /// Unlike the lists above, ability and continueAttack are single clips played with no null
        /// or count check in the switch, so an unassigned one reaches the private overload and is
        /// only logged as a warning.
        /// </summary>
        [Header("アビリティ発動")]
        public AudioClip ability;

        [Header("連続攻撃")]
        public AudioClip continueAttack;

        /// <summary>
        /// Played only by PlaySkillAudio, on its own tracked source rather than as a one-shot
        /// voice.
        /// </summary>
        [Header("スペシャルアタック")]
        public AudioClip specialAttack;

        /// <summary>
        /// Filled in OnEnable from the same GameObject; only the WIN case reads it, so a missing
        /// BattleCharacter matters only there.
        /// </summary>
        private BattleCharacter chara = null;
        private bool isMute = false;

        /// <summary>
        /// Source returned by the last PlaySkillAudio call. It is reset to null by the callback
        /// passed to PlaySe and overwritten by a later call, after which the earlier source can no
        /// longer be reached by StopSkillAudio.
        /// </summary>
        private Audio.SimpleAudioSource skillVoiceSource;

        private void OnEnable()
        {
            this.chara = GetComponent<BattleCharacter>();
        }

        /// <summary>
        /// ボイスをワンショット再生
        /// </summary>
        private void PlayVoiceOneshot(CharSfx sfx, AudioClip clip)
        {
            // A null clip is only reported; the player call below runs with it either way, so the
            // warning is the sole sign of an unassigned slot.
            if (clip == null)
            {
                Debug.LogWarning("voice cllip is null : type=" + sfx);
            }
            else
            {
                Debug.Log(string.Format("Play voice : type={0} : name={1}", sfx, clip.name));
            }

            // ボイスをOneShot再生
            Audio.SimpleAudioPlayer.instance.PlayVoiceOneShot(clip, 1);
        }

        /// <summary>
        /// 無音状態をセットする
        /// </summary>
        public void SetMute(bool trigger)
        {
            this.isMute = trigger;
            // Muting stops only the tracked skill source and blocks new voice and skill plays from
            // here on; this method does nothing to one-shot voices already started.
            if (this.isMute)
            {
                this.StopSkillAudio();
            }
        }
        /// <summary>
        /// スキル音声を再生する
        /// </summary>
        public void PlaySkillAudio()
        {
            if (this.isMute)
            {
                return;
            }
            // Each call replaces the stored reference; the callback given to PlaySe sets the field
            // back to null when the player calls it, so StopSkillAudio then has nothing to stop.
            this.skillVoiceSource = Audio.SimpleAudioPlayer.instance.PlaySe(this.specialAttack, (source) => { this.skillVoiceSource = null; }, 1f);
        }
        /// <summary>
        /// スキル音声を停止する
        /// </summary>
        public void StopSkillAudio()
        {
            if (this.skillVoiceSource != null)
            {
                // The field is not cleared here; that is left to the callback set up in
                // PlaySkillAudio.
                this.skillVoiceSource.Stop(true, true);
            }
        }

        /// <summary>
        /// ボイスを再生する
        /// </summary>
        public void PlayVoiceOneshot(CharSfx sfx)
        {
            if (this.isMute)
            {
                return;
            }

            // Every list case follows the same pattern: an empty list returns silently with no
            // log, otherwise UnityEngine.Random.Range(0, Count) picks an index with an exclusive
            // upper bound, so with 3 clips it yields 0, 1 or 2.
            switch (sfx)
            {
                case CharSfx.BATTLE_START:  // バトル開始
                    {
                        if (battleStart.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, battleStart.Count);
                        this.PlayVoiceOneshot(sfx, battleStart[rand]);
                    }
                    break;
                case CharSfx.WIN:   // 勝利
                    {
                        // HP is scaled to a percentage and rounded to the nearest integer before
                        // tiering: HP 395 of MaxHP 500 gives 79 and plays win79, while HP 398
                        // gives 79.6, rounds to 80 and plays win100.
                        int hpPer = (int)Mathf.Round(this.chara.HP * 100f / this.chara.MaxHP);

                        if (hpPer >= 80)
                        {
                            if (win100.Count <= 0)
                            {
                                return;
                            }
                            int rand = Random.Range(0, win100.Count);
                            this.PlayVoiceOneshot(sfx, win100[rand]);
                        }
                        else if (hpPer >= 40)
                        {
                            if (win79.Count <= 0)
                            {
                                return;
                            }
                            int rand = Random.Range(0, win79.Count);
                            this.PlayVoiceOneshot(sfx, win79[rand]);
                        }
                        else
                        {
                            // Anything below 40 lands here, so a character on 0 HP still draws
                            // from win39.
                            if (win39.Count <= 0)
                            {
                                return;
                            }
                            int rand = Random.Range(0, win39.Count);
                            this.PlayVoiceOneshot(sfx, win39[rand]);
                        }
                    }
                    break;
                case CharSfx.LOSE: // 敗北
                    {
                        if (lose.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, lose.Count);
                        this.PlayVoiceOneshot(sfx, lose[rand]);
                    }
                    break;
                case CharSfx.ATTACK:// 攻撃
                    {
                        if (attack.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, attack.Count);
                        this.PlayVoiceOneshot(sfx, attack[rand]);
                    }
                    break;
                case CharSfx.ARMOR: // 強化外装発動
                    {
                        if (armor.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, armor.Count);
                        this.PlayVoiceOneshot(sfx, armor[rand]);
                    }
                    break;
                case CharSfx.HIT_DAMAGE_NORMAL:// 被ダメージ（中）
                    {
                        if (damageMidium.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, damageMidium.Count);
                        this.PlayVoiceOneshot(sfx, damageMidium[rand]);
                    }
                    break;
                case CharSfx.HIT_DAMAGE_WEAK://被ダメージ（大）
                    {
                        if (damageBig.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, damageBig.Count);
                        this.PlayVoiceOneshot(sfx, damageBig[rand]);
                    }
                    break;
                case CharSfx.HIT_DAMAGE_REGIST://被ダメージ（小）
                    {
                        if (damageSmall.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, damageSmall.Count);
                        this.PlayVoiceOneshot(sfx, damageSmall[rand]);
                    }
                    break;
                case CharSfx.DESTROY: // 敵撃破
                    {
                        if (crushing.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, crushing.Count);
                        this.PlayVoiceOneshot(sfx, crushing[rand]);
                    }
                    break;
                case CharSfx.NEXT_WAVE:// wave切り替え
                    {
                        if (newxtWave.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, newxtWave.Count);
                        this.PlayVoiceOneshot(sfx, newxtWave[rand]);
                    }
                    break;
                case CharSfx.CONTINUE:// コンティニュー
                    {
                        if (avoid.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, avoid.Count);
                        this.PlayVoiceOneshot(sfx, avoid[rand]);
                    }
                    break;
                case CharSfx.HIT_DEFENCE:// 防御
                    {
                        if (defence.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, defence.Count);
                        this.PlayVoiceOneshot(sfx, defence[rand]);
                    }
                    break;
                case CharSfx.SPECIAL_CUTIN:// 必殺技カットイン
                    {
                        if (skillCutin.Count <= 0)
                        {
                            return;
                        }
                        int rand = Random.Range(0, skillCutin.Count);
                        this.PlayVoiceOneshot(sfx, skillCutin[rand]);
                    }
                    break;
                case CharSfx.ABILITY://アビリティ発動
                    {
                        this.PlayVoiceOneshot(sfx, ability);
                    }
                    break;
                case CharSfx.CONTINUE_ATTACK://連続攻撃
                    {
                        this.PlayVoiceOneshot(sfx, continueAttack);
                    }
                    break;
                // Reached only for a value outside the fifteen CharSfx members, such as an int
                // cast to the enum.
                default:
                    {
                        Debug.LogError("Play voice type is null : type=" + sfx);
                    }
                    break;
            }
        }
    }
}

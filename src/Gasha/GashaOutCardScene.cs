/*
 * Runs the reveal sequence for a queue of drawn cards, one card at a time. AddCard queues rarity
 * and sprite pairs and Play starts the first; EndCheck loads the next card into
 * GashaOutCardDirection with the icon and particle roots for its rarity, and StartDirection arms
 * the five DirectionData entries, which Update then ticks. Each entry waits timeStart, then calls
 * its play, update and end callbacks over timeRange, driving the card, text and audio. UsePush
 * either skips the current card to its final state or, once EndWait has started, moves to the next
 * card; IsEnd turns true when the queue runs out or AllSkip is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gasha
{
    public class GashaOutCardScene : MonoBehaviour
    {
        public EffectSource.CircleSpeedChanger circleDirection;
        public GashaOutCardDirection outCardDirection;
        /// <summary>
        /// Text shown for the current card's rarity; started by DrawString and fixed in place at
        /// the end.
        /// </summary>
        public GashaTextSprite textSprite;

        /// <summary>
        /// Particle roots per rarity, passed to the card as its openParticle, the burst on open,
        /// and openParticle2, kept after SetEnd.
        /// </summary>
        [Header("particle")]
        public Transform nParticle;
        public Transform rParticle;
        public Transform srParticle;
        public Transform ssrParticle;

        [Header("particle2")]
        public Transform nParticle2;
        public Transform rParticle2;
        public Transform srParticle2;
        public Transform ssrParticle2;

        /// <summary>
        /// Icons per rarity, chosen in EndCheck.
        /// </summary>
        [Header("sprite image")]
        public Sprite nIcon;
        public Sprite rIcon;
        public Sprite srIcon;
        public Sprite ssrIcon;

        /// <summary>
        /// Must hold one entry per DirectionObject value in enum order, since entries are looked up
        /// by casting the enum to an index; with fewer than five entries the lookups throw.
        /// </summary>
        [Header("Direction Time")]
        public List<DirectionData> directionData;

        private GashaInterface.AudioCallback audioCallback;

        /// <summary>
        /// Wait stops Update, Direction ticks the entries, EndCheck makes Update load the next
        /// card.
        /// </summary>
        private DirectionStatus status;
        private List<CardTexture> cardList = new List<CardTexture>();

        private Priratix.DeltaTimer statusTimer = new Priratix.DeltaTimer();
        /// <summary>
        /// Rarity of the card being shown; new Rarity() is TypeN, value 0.
        /// </summary>
        private Rarity currentPlayRarity = new Rarity();
        /// <summary>
        /// Index of the next card to load; EndCheck advances it after loading, so while a card
        /// shows it is one past that card.
        /// </summary>
        private int currentCardIndex = 0;

        /// <summary>
        /// True once the queue runs out or AllSkip is called; Play clears it.
        /// </summary>
        public bool IsEnd
        {
            private set;
            get;
        }

        /// <summary>
        /// Values 0 to 3; EndCheck maps TypeSSR and any other value to the SSR assets.
        /// </summary>
        public enum Rarity
        {
            TypeN = 0,
            TypeR,
            TypeSR,
            TypeSSR,
        }
        
        /// <summary>
        /// Each value is also the index of its entry in directionData.
        /// </summary>
        public enum DirectionObject
        {
            OpenTypeImage = 0,
            FlashIn,
            FlashOut,
            DrawString,
            EndWait,
        }

        private enum DirectionStatus
        {
            Wait,
            Direction,
            EndCheck,
            End,
        }

        /// <summary>
        /// Empties the queue so a re-enabled scene starts with no cards.
        /// </summary>
        void OnDisable()
        {
            this.End();
        }

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Shares the callback with the card direction, which also plays sounds through it.
        /// </summary>
        public void SetAudioCallback(GashaInterface.AudioCallback audioCallback)
        {
            this.audioCallback = audioCallback;
            outCardDirection.SetAudioCallback(audioCallback);
        }

        /// <summary>
        /// One timed step of a card reveal, with its start delay and duration set in the inspector
        /// and its callbacks supplied by Play.
        /// </summary>
        [Serializable]
        public class DirectionData
        {
            public DirectionObject directionObject;
            public float timeStart;
            public float timeRange;

            public bool IsEnd
            {
                get;
                private set;
            }
            public bool IsStart
            {
                get;
                private set;
            }

            [HideInInspector]
            private FuncPlayDirection PlayDirection;
            [HideInInspector]
            private FuncUpdateDirection UpdateDirection;
            [HideInInspector]
            private FuncPlayDirection EndDirection;

            [HideInInspector]
            public Priratix.DeltaTimer startWait = new Priratix.DeltaTimer();
            [HideInInspector]
            public Priratix.DeltaTimer playTimer = new Priratix.DeltaTimer();

            /// <summary>
            /// Arms the entry for a new card: stores the callbacks, clears both flags and restarts
            /// startWait for timeStart; playTimer is set for timeRange but only started when the
            /// wait ends or PlayStart runs.
            /// </summary>
            public void Play(FuncPlayDirection playFunc, FuncUpdateDirection updateFunc, FuncPlayDirection endFunc)
            {
                this.PlayDirection = playFunc;
                this.UpdateDirection = updateFunc;
                this.EndDirection = endFunc;

                this.IsStart = false;
                this.IsEnd = false;

                this.startWait.Set(0, 100, timeStart, true);
                this.playTimer.Set(0, 100, this.timeRange, false);
            }

            // 時間経過を入力する
            public void Update(float deltaTime)
            {
                // Ended entries do nothing, which is how SetEnd silences a skipped step.
                if (IsEnd)
                {
                    return;
                }

                // While running, the update callback gets the playTimer ratio every frame; the end
                // callback fires once the timer ends, and with no end callback the entry never
                // marks itself ended and keeps updating.
                if (IsStart)
                {
                    playTimer.Update(deltaTime);

                    if (this.UpdateDirection != null)
                    {
                        this.UpdateDirection(this, playTimer.GetCurrentTimeRatio());
                    }

                    if (playTimer.IsEnd() && this.EndDirection != null)
                    {
                        this.EndDirection(this);
                        IsEnd = true;
                    }
                }
                else
                {
                    // Wait time before this frame, used to find how far the frame overshoots the
                    // start.
                    float beforWaitTime = startWait.GetCurrentTime();

                    this.startWait.Update(deltaTime);

                    // 前のオブジェクトが終了したあとに処理を開始するため待機時間をすっ飛ばした時間を更新に入力する
                    if (startWait.IsEnd())
                    {
                        // 開始時間が過ぎた時間
                        float overTime = Mathf.Max(0, beforWaitTime + deltaTime - startWait.GetEndTime());

                        // The overshoot is fed to playTimer so no time is lost: with an end time
                        // of 1.0, 0.95 already waited and a delta of 0.1, overTime is 0.05 and the
                        // step begins 0.05 seconds in.
                        this.playTimer.StartOnce();
                        this.playTimer.Update(overTime);

                        // Play runs before the first update, so a step's setup precedes its first
                        // ratio; the end check waits until the next frame even for a zero
                        // timeRange.
                        if (this.PlayDirection != null)
                        {
                            this.PlayDirection(this);
                        }

                        if (this.UpdateDirection != null)
                        {
                            this.UpdateDirection(this, playTimer.GetCurrentTimeRatio());
                        }

                        IsStart = true;
                    }
                }
            }

            /// <summary>
            /// Marks the step both started and ended so Update skips it and none of its callbacks
            /// run.
            /// </summary>
            public void SetEnd()
            {
                this.IsStart = true;
                this.IsEnd = true;
            }

            /// <summary>
            /// Starts the step at once, skipping its wait; calls only the play callback here and
            /// leaves IsEnd false so later Update calls tick and end it as usual.
            /// </summary>
            public void PlayStart()
            {
                IsStart = true;
                this.playTimer.StartOnce();
                this.startWait.SetEnd();

                if (this.PlayDirection != null)
                {
                    this.PlayDirection(this);
                }
            }
        }

        /// <summary>
        /// Play and end callbacks take the entry; the update callback also takes playTimer's
        /// elapsed ratio.
        /// </summary>
        public delegate void FuncPlayDirection(DirectionData directionData);
        public delegate void FuncUpdateDirection(DirectionData directionData, float ratio);


        /// <summary>
        /// A queued card: its rarity and sprite.
        /// </summary>
        public class CardTexture
        {
            public Rarity rarity;
            public Sprite texture;

            public CardTexture()
            {

            }

            public CardTexture(Rarity rarity, Sprite texture)
            {
                this.rarity = rarity;
                this.texture = texture;
            }
        }

        /// <summary>
        /// Resets IsEnd and loads the first queued card, or ends at once if the queue is empty.
        /// </summary>
        public void Play()
        {
            IsEnd = false;
            this.SetNext();
        }

        /// <summary>
        /// Empties the queue and rewinds the index; does not change status or IsEnd.
        /// </summary>
        public void End()
        {
            cardList.Clear();
            currentCardIndex = 0;
        }

        /// <summary>
        /// Drops references to every queued sprite and starts a new empty list.
        /// </summary>
        public void Remove()
        {
            for (int i = 0; i < cardList.Count; i++)
            {
                cardList[i].texture = null;
            }

            cardList = new List<CardTexture>();
        }

        public void AddCard(Rarity rarity, Sprite texture)
        {
            cardList.Add(new CardTexture(rarity, texture));
        }

        // Update is called once per frame
        void Update()
        {
            // In EndCheck the next card is loaded first, so when SetNext sets Direction,
            // UpdateParam gives the new entries their first tick on the same frame.
            if (status == DirectionStatus.Wait)
            {
                return;
            }

            if(status == DirectionStatus.EndCheck)
            {
                SetNext();
            }

            UpdateParam();
        }

        private void UpdateParam()
        {
            float deltaTime = Time.deltaTime;

            // Every entry gets the same delta, so all their timeStart values are measured from
            // StartDirection and steps can overlap.
            if (status == DirectionStatus.Direction)
            {
                foreach (var data in directionData)
                {
                    data.Update(deltaTime);
                }
            }
        }

        /// <summary>
        /// Either ends the sequence or, after EndCheck has loaded the next card, arms its steps;
        /// status is Wait after the end path and Direction otherwise.
        /// </summary>
        public void SetNext()
        {
            if (EndCheck())
            {
                EndDirection();
                IsEnd = true;
            }
            else
            {
                status = DirectionStatus.Direction;
                StartDirection();
            }
        }
        

        /// <summary>
        /// Ends at once without touching the queue; the current card goes to its final state.
        /// </summary>
        public void AllSkip()
        {
            EndDirection();
            IsEnd = true;
        }

        /// <summary>
        /// Player input. Once EndWait has started, fixes the text and moves to the next card.
        /// Before that it skips the current card: the first four steps are marked ended without
        /// their end callbacks, the text is started and jumped to its end, the card jumps to its
        /// final state, and EndWait starts at once, which plays the voice.
        /// </summary>
        public void UsePush()
        {
            if(directionData[(int)DirectionObject.EndWait].IsStart)
            {
                textSprite.PlayEndFixed();
                SetNext(); 
            }
            else
            {
                directionData[(int)DirectionObject.OpenTypeImage].SetEnd();
                directionData[(int)DirectionObject.FlashIn].SetEnd();
                directionData[(int)DirectionObject.FlashOut].SetEnd();
                directionData[(int)DirectionObject.DrawString].SetEnd();
                textSprite.Play(currentPlayRarity);
                textSprite.SetAnimEnd();
                outCardDirection.SetEnd();
                directionData[(int)DirectionObject.EndWait].PlayStart();
            }

        }

        /// <summary>
        /// Wires each step's play, update and end callbacks; EndWait gets no end callback, so it
        /// stays running until UsePush or AllSkip moves on.
        /// </summary>
        private void StartDirection()
        {
            directionData[(int)DirectionObject.OpenTypeImage].Play(OpenTypeImagePlay, OpenTypeImageUpdate, OpenTypeImageEnd);
            directionData[(int)DirectionObject.FlashIn].Play(FlashInPlay, FlashInUpdate, FlashInEnd);
            directionData[(int)DirectionObject.FlashOut].Play(FlashOutPlay, FlashOutUpdate, FlashOutEnd);
            directionData[(int)DirectionObject.DrawString].Play(DrawStringPlay, DrawStringUpdate, DrawStringEnd);
            directionData[(int)DirectionObject.EndWait].Play(EndWaitPlay, EndWaitUpdate, null);
        }

        /// <summary>
        /// Leaves the card and text in their final state and sets Wait so Update stops ticking.
        /// </summary>
        private void EndDirection()
        {
            outCardDirection.SetEnd();
            textSprite.PlayEndFixed();
            status = DirectionStatus.Wait;
        }


        /// <summary>
        /// Returns true when no card is left; otherwise loads the next card as a side effect and
        /// returns false. The previous card's lingering particles are stopped first in both cases.
        /// </summary>
        private bool EndCheck()
        {
            if(currentCardIndex >= cardList.Count)
            {
                outCardDirection.CurrentParticleEnd();
                return true;
            }

            Sprite icon = null;
            Transform particle = null;
            Transform particle2 = null;

            // SSR and any value outside the first three fall to the default.
            switch(cardList[currentCardIndex].rarity)
            {
                case Rarity.TypeN:
                    icon = nIcon;
                    particle = nParticle;
                    particle2 = nParticle2;
                    break;

                case Rarity.TypeR:
                    icon = rIcon;
                    particle = rParticle;
                    particle2 = rParticle2;
                    break;

                case Rarity.TypeSR:
                    icon = srIcon;
                    particle = srParticle;
                    particle2 = srParticle2;
                    break;

                default:
                    icon = ssrIcon;
                    particle = ssrParticle;
                    particle2 = ssrParticle2;
                    break;
            }

            outCardDirection.CurrentParticleEnd();

            outCardDirection.SetCard(cardList[currentCardIndex].texture, cardList[currentCardIndex].rarity, icon, particle, particle2);

            currentPlayRarity = cardList[currentCardIndex].rarity;
            currentCardIndex++;

            return false;
        }


        /// <summary>
        /// Step callbacks: OpenTypeImage spins the icon, FlashIn opens the card with its rarity
        /// sound, DrawString shows the rarity text and EndWait plays the voice; FlashOut and the
        /// update callbacks only log or do nothing.
        /// </summary>
        private void OpenTypeImagePlay(DirectionData directionData)
        {
            outCardDirection.PlayIconRotation(directionData.timeRange);
            Debug.Log("Play OpenTypeImage");
        }

        private void OpenTypeImageUpdate(DirectionData directionData, float raito)
        {

        }

        private void OpenTypeImageEnd(DirectionData directionData)
        {
            Debug.Log("End OpenTypeImage");
        }

        private void FlashInPlay(DirectionData directionData)
        {
            outCardDirection.PlayOpenCard(directionData.timeRange, currentPlayRarity);
            Debug.Log("Play FlashIn");
        }

        private void FlashInUpdate(DirectionData directionData, float raito)
        {

        }

        private void FlashInEnd(DirectionData directionData)
        {
            Debug.Log("End FlashIn");
        }

        private void FlashOutPlay(DirectionData directionData)
        {
            Debug.Log("Play FlashOut");
        }

        private void FlashOutUpdate(DirectionData directionData, float raito)
        {

        }

        private void FlashOutEnd(DirectionData directionData)
        {
            Debug.Log("End FlashOut");
        }

        private void DrawStringPlay(DirectionData directionData)
        {
            textSprite.Play(currentPlayRarity);
            Debug.Log("Play DrawString");
        }

        private void DrawStringUpdate(DirectionData directionData, float raito)
        {

        }

        private void DrawStringEnd(DirectionData directionData)
        {
            Debug.Log("End DrawString");
        }

        private void EndWaitPlay(DirectionData directionData)
        {
            // currentCardIndex has already been advanced by EndCheck, so it is the 1-based
            // position of the shown card; for the first card it is 1.
            audioCallback(GashaInterface.AudioParam.VOICE, GashaInterface.PlayParam.PlayOnce, currentCardIndex);
            Debug.Log("Play EndWait");
        }

        private void EndWaitUpdate(DirectionData directionData, float raito)
        {

        }

        /// <summary>
        /// Fixes the text and sets EndCheck so Update loads the next card.
        /// </summary>
        private void EndWaitEnd(DirectionData directionData)
        {
            textSprite.PlayEndFixed();
            status = DirectionStatus.EndCheck;
            Debug.Log("End EndWait");
        }
    }
}

/*
 * Checks the engine loop the game runs on, with frames and time driven by hand through EngineLoop:
 * a LoopTimer advanced by RunFor, and a Recorder component whose log captures the order of Start,
 * Update, OnDisable and OnDestroy and when a coroutine's wait ends. CoreRules chains its steps on
 * one object, so each assertion on the log's count or index depends on the entries the earlier
 * steps added.
 */
using System.Collections;
using System.Collections.Generic;
using ELMERIA.Util;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class EngineCoreTests
    {
        /// <summary>
        /// The child and partner fields let the Instantiate step tell a reference inside the cloned
        /// tree from one outside it; notCopied, neither public nor serialized, shows what a clone
        /// does not carry over.
        /// </summary>
        class Recorder : MonoBehaviour
        {
            public List<string> log = new List<string>();
            public GameObject child;
            [SerializeField] Recorder partner;
            List<string> notCopied = new List<string> { "own" };

            public Recorder Partner { get { return partner; } set { partner = value; } }
            public List<string> NotCopied { get { return notCopied; } }

            /// <summary>
            /// Tagging with the frame count shows Start ran on the first frame after Reset, giving
            /// "Start@1".
            /// </summary>
            void Start() { log.Add("Start@" + Time.frameCount); }
            /// <summary>
            /// Logged only once, so the log keeps a fixed length however many frames RunFor runs.
            /// </summary>
            void Update() { if (!log.Contains("Update")) { log.Add("Update"); } }
            void OnDisable() { log.Add("OnDisable"); }
            void OnDestroy() { log.Add("OnDestroy"); }

            public IEnumerator Waits()
            {
                yield return new WaitForSeconds(1f);
                log.Add("waited@" + Time.time.ToString("0.00"));
            }
        }

        [Fact]
        public void LoopTimerIsStartedByTheStartMessageAndRunsOnFrameTime()
        {
            EngineLoop.Reset();
            LoopTimer timer = new GameObject("shake").AddComponent<LoopTimer>();
            // Nothing starts the timer after Set; the Start message does. After 0.5 s of frame
            // time it has not ended, and after 1.1 s in all it has.
            timer.Set(1f, 1f, 1, Bezier.Linear, false);

            EngineLoop.RunFor(0.5f);
            Assert.False(timer.IsEnd());
            EngineLoop.RunFor(0.6f);
            Assert.True(timer.IsEnd());
        }

        [Fact]
        public void CoreRules()
        {
            EngineLoop.Reset();
            GameObject root = new GameObject("root");
            Recorder rec = root.AddComponent<Recorder>();
            rec.child = new GameObject("child");
            rec.child.transform.SetParent(root.transform);
            GameObject outside = new GameObject("outside");
            rec.Partner = outside.AddComponent<Recorder>();
            rec.NotCopied.Add("changed");

            // Start runs before the first Update; WaitForSeconds follows scaled frame time.
            rec.StartCoroutine(rec.Waits());
            EngineLoop.Frame();
            Assert.Equal(new[] { "Start@1", "Update" }, rec.log);
            EngineLoop.RunFor(1f);
            Assert.Equal("waited@1.00", rec.log[2]);

            // Switching the GameObject off runs OnDisable and stops its coroutines.
            rec.StartCoroutine(rec.Waits());
            // OnDisable is logged at once. The second Waits coroutine is stopped by the
            // deactivation, so even after 1.1 s it adds no entry and the log stays at four.
            root.SetActive(false);
            Assert.Equal("OnDisable", rec.log[3]);
            root.SetActive(true);
            EngineLoop.RunFor(1.1f);
            Assert.Equal(4, rec.log.Count);

            // Instantiate clones the tree and points inner references at the copies.
            Recorder copy = Object.Instantiate(rec);
            Assert.Equal("root(Clone)", copy.name);
            Assert.Same(copy.transform.Find("child").gameObject, copy.child);
            // Partner points outside the cloned tree, so the copy keeps the same object; child
            // lies inside it, so the copy's child is its own.
            Assert.Same(rec.Partner, copy.Partner);
            Assert.Equal(new[] { "own" }, copy.NotCopied);

            // A destroyed object equals null and is false, from the end of the frame.
            Object.Destroy(root);
            // Destroy is deferred: the object still compares non-null until the frame ends.
            Assert.True(root != null);
            EngineLoop.Frame();
            Assert.True(root == null);
            // The child, destroyed along with its parent, converts to false.
            Assert.False(rec.child);
            Assert.Contains("OnDestroy", rec.log);
            Assert.Null(GameObject.Find("root/child"));
            Assert.NotNull(GameObject.Find("root(Clone)/child"));

            // Player prefs are kept on disk and read back after a restart.
            PlayerPrefs.SetInt("engine-core-test", 7);
            // Reset acts as a restart. The value survives because prefs are kept on disk, and the
            // key is deleted so later runs start clean.
            EngineLoop.Reset();
            Assert.Equal(7, PlayerPrefs.GetInt("engine-core-test"));
            PlayerPrefs.DeleteKey("engine-core-test");
        }
    }
}

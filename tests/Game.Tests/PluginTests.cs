using System.Collections.Generic;
using DG.Tweening;
using FullSerializer;
using SG.Util;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class PluginTests
    {
        [Fact]
        public void TweenMovesOverFramesAndCompletes()
        {
            EngineLoop.Reset();
            var go = new GameObject("mover");
            bool completed = false;
            var steps = new List<string>();
            // A linear one-second move to x = 10 should be near 5 after half a second, so the
            // check allows 4 to 6 for frame steps.
            go.transform.DOMoveX(10f, 1f).SetEase(Ease.Linear).OnComplete(() => completed = true);
            DOTween.Sequence()
                .AppendCallback(() => steps.Add("start"))
                .AppendInterval(0.5f)
                .AppendCallback(() => steps.Add("half"))
                .OnComplete(() => steps.Add("done"));

            // Only the tween is checked at 0.5 s, because the sequence's "half" callback sits
            // right on that boundary.
            EngineLoop.RunFor(0.5f);
            Assert.InRange(go.transform.position.x, 4f, 6f);
            Assert.False(completed);

            // Another 0.6 s gives 1.1 s in all, past both the one-second tween and the 0.5 s
            // sequence.
            EngineLoop.RunFor(0.6f);
            Assert.Equal(10f, go.transform.position.x, 3);
            Assert.True(completed);
            Assert.Equal(new[] { "start", "half", "done" }, steps);
        }

        [Fact]
        public void MiniJsonGivesPlainTypes()
        {
            // Integers come back as long and decimals as double, so the assertions use 3L and 1.5.
            var data = (Dictionary<string, object>)MiniJSON.Deserialize("{\"n\":3,\"f\":1.5,\"s\":\"a\",\"b\":true,\"z\":null,\"l\":[1,{\"k\":2}]}");
            Assert.Equal(3L, data["n"]);
            Assert.Equal(1.5, data["f"]);
            Assert.Equal("a", data["s"]);
            Assert.Equal(true, data["b"]);
            Assert.Null(data["z"]);
            var list = (List<object>)data["l"];
            Assert.Equal(1L, list[0]);
            Assert.Equal(2L, ((Dictionary<string, object>)list[1])["k"]);
            // Malformed JSON yields null rather than an exception.
            Assert.Null(MiniJSON.Deserialize("{broken"));
        }

        public class Sample
        {
            public int id;
            public double rate;
            public Dictionary<string, string> names;
            public List<long> counts;
        }

        [Fact]
        public void FullSerializerRoundTrips()
        {
            // The escaped quote must survive both parsing and the compressed print for the round
            // trip to match.
            const string json = "{\"a\":1,\"b\":2.5,\"c\":\"x\\\"y\",\"d\":[true,null,{\"e\":-3}]}";
            fsData data = fsJsonParser.Parse(json);
            Assert.Equal(fsDataType.Int64, data.AsDictionary["a"].Type);
            Assert.Equal(2.5, data.AsDictionary["b"].AsDouble);
            Assert.Equal(json, fsJsonPrinter.CompressedJson(data));

            var sample = new Sample { id = 7, rate = 1.0, names = new Dictionary<string, string> { { "k", "v" } }, counts = new List<long> { 4, 5 } };
            string text = StringSerializationAPI.Serialize(typeof(Sample), sample);
            // Fields print in declaration order, and the double 1.0 keeps its ".0".
            Assert.Equal("{\"id\":7,\"rate\":1.0,\"names\":{\"k\":\"v\"},\"counts\":[4,5]}", text);
            var back = (Sample)StringSerializationAPI.Deserialize(typeof(Sample), text);
            Assert.Equal("v", back.names["k"]);
            Assert.Equal(new List<long> { 4, 5 }, back.counts);
        }
    }
}

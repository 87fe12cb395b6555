/*
 * Reads and writes an AnimationCurve as three named members: its key array and its pre- and
 * post-wrap modes. Each member's result is added to a running fsResult, so one failing member does
 * not stop the others.
 */
namespace FullSerializer.Internal.DirectConverters {
    public class AnimationCurve_DirectConverter : fsDirectConverter<UnityEngine.AnimationCurve> {
        protected override fsResult DoSerialize(UnityEngine.AnimationCurve model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, null, "keys", model.keys);

            result += SerializeMember(serialized, null, "preWrapMode", model.preWrapMode);
            result += SerializeMember(serialized, null, "postWrapMode", model.postWrapMode);

            return result;
        }


        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref UnityEngine.AnimationCurve model) {
            var result = fsResult.Success;

            // The getter's value only fixes the local's type, since the out call overwrites it;
            // the array is then assigned back because keys returns a copy.
            var keys = model.keys;
            result += DeserializeMember(data, null, "keys", out keys);
            model.keys = keys;

            var preWrapMode = model.preWrapMode;
            result += DeserializeMember(data, null, "preWrapMode", out preWrapMode);
            model.preWrapMode = preWrapMode;

            var postWrapMode = model.postWrapMode;
            result += DeserializeMember(data, null, "postWrapMode", out postWrapMode);
            model.postWrapMode = postWrapMode;

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            // An empty curve is created here and then filled by DoDeserialize through its ref
            // model.
            return new UnityEngine.AnimationCurve();
        }
    }
}

/*
 * Stores a LayerMask as its single integer bit mask, one bit per layer, and writes it back into
 * the mask passed by ref.
 */
namespace FullSerializer.Internal.DirectConverters {
    public class LayerMask_DirectConverter : fsDirectConverter<UnityEngine.LayerMask> {
        protected override fsResult DoSerialize(UnityEngine.LayerMask model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, null, "value", model.value);

            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref UnityEngine.LayerMask model) {
            var result = fsResult.Success;

            var value = model.value;
            result += DeserializeMember(data, null, "value", out value);
            // Example: a stored value of 5 has bits 0 and 2 set, so the restored mask covers
            // layers 0 and 2.
            model.value = value;

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new UnityEngine.LayerMask();
        }
    }
}

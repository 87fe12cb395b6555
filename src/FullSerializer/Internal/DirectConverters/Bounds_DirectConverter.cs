/*
 * Stores a Bounds as its center and size vectors and restores them into the struct passed by ref,
 * summing each member's result.
 */
namespace FullSerializer.Internal.DirectConverters {
    public class Bounds_DirectConverter : fsDirectConverter<UnityEngine.Bounds> {
        protected override fsResult DoSerialize(UnityEngine.Bounds model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, null, "center", model.center);
            result += SerializeMember(serialized, null, "size", model.size);

            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref UnityEngine.Bounds model) {
            var result = fsResult.Success;

            // Center is set before size, and Bounds keeps extents as half the size. Example: size
            // (4,2,2) around center (1,0,0) gives min (-1,-1,-1) and max (3,1,1).
            var center = model.center;
            result += DeserializeMember(data, null, "center", out center);
            model.center = center;

            var size = model.size;
            result += DeserializeMember(data, null, "size", out size);
            model.size = size;

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new UnityEngine.Bounds();
        }
    }
}

/*
 * Stores a Gradient as its alpha key array and colour key array, and on load assigns each array
 * back to the gradient, summing each member's fsResult.
 */
namespace FullSerializer.Internal.DirectConverters {
    public class Gradient_DirectConverter : fsDirectConverter<UnityEngine.Gradient> {
        protected override fsResult DoSerialize(UnityEngine.Gradient model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, null, "alphaKeys", model.alphaKeys);
            result += SerializeMember(serialized, null, "colorKeys", model.colorKeys);

            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref UnityEngine.Gradient model) {
            var result = fsResult.Success;

            var alphaKeys = model.alphaKeys;
            result += DeserializeMember(data, null, "alphaKeys", out alphaKeys);
            // Assigning the whole array is how the gradient takes its keys; changing elements of
            // an array got from the getter would not update it.
            model.alphaKeys = alphaKeys;

            var colorKeys = model.colorKeys;
            result += DeserializeMember(data, null, "colorKeys", out colorKeys);
            model.colorKeys = colorKeys;

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new UnityEngine.Gradient();
        }
    }
}

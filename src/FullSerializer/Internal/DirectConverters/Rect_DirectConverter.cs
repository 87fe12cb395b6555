/*
 * Stores a Rect by its edges, xMin, yMin, xMax and yMax, rather than by position and size. It
 * restores each edge into the Rect passed by ref and sums the member results.
 */
namespace FullSerializer.Internal.DirectConverters {
    public class Rect_DirectConverter : fsDirectConverter<UnityEngine.Rect> {
        protected override fsResult DoSerialize(UnityEngine.Rect model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, null, "xMin", model.xMin);
            result += SerializeMember(serialized, null, "yMin", model.yMin);
            result += SerializeMember(serialized, null, "xMax", model.xMax);
            result += SerializeMember(serialized, null, "yMax", model.yMax);

            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref UnityEngine.Rect model) {
            var result = fsResult.Success;

            // Each min setter keeps the opposite edge fixed and each max setter keeps the min
            // fixed, so setting all four edges gives the right rect. Example: from a zero Rect,
            // xMin 10 then xMax 50 gives x 10 and width 40.
            var xMin = model.xMin;
            result += DeserializeMember(data, null, "xMin", out xMin);
            model.xMin = xMin;

            var yMin = model.yMin;
            result += DeserializeMember(data, null, "yMin", out yMin);
            model.yMin = yMin;

            var xMax = model.xMax;
            result += DeserializeMember(data, null, "xMax", out xMax);
            model.xMax = xMax;

            var yMax = model.yMax;
            result += DeserializeMember(data, null, "yMax", out yMax);
            model.yMax = yMax;

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new UnityEngine.Rect();
        }
    }
}

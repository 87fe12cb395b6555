/*
 * Lists the kinds of value an fsData node can hold, null included.
 */
namespace FullSerializer {
    public enum fsDataType {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }
}

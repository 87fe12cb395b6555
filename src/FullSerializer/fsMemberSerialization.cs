/*
 * Lists the modes for choosing which members are serialized: opt-in, opt-out or default.
 */
namespace FullSerializer {
    public enum fsMemberSerialization {
        OptIn,
        OptOut,
        Default
    }
}

/*
 * Declares hooks that a type implements to run code before and after it is serialized or
 * deserialized.
 */
using System;

namespace FullSerializer {
    /// <summary>
    /// If a type implements ISerializationCallbacks, then the Before/After callbacks will
    /// be invoked during the relevant serialization methods.
    /// </summary>
    public interface fsISerializationCallbacks {
        void OnBeforeSerialize(Type storageType);
        /// <summary>
        /// The ref parameter lets the hook change or replace the data that was produced.
        /// </summary>
        void OnAfterSerialize(Type storageType, ref fsData data);

        void OnBeforeDeserialize(Type storageType, ref fsData data);
        void OnAfterDeserialize(Type storageType);
    }
}

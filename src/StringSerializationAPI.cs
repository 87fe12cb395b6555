/*
 * Wraps one shared FullSerializer instance to turn objects into compact JSON and back. Each call
 * throws through AssertSuccessWithoutWarnings if the operation fails or reports a warning.
 */
using UnityEngine;
using FullSerializer;
using System;

public static class StringSerializationAPI {
	private static readonly fsSerializer _serializer = new fsSerializer();

	public static string Serialize(Type t, object value) {
		// serialize the data
		fsData data;
		_serializer.TrySerialize(t, value, out data).AssertSuccessWithoutWarnings();

		return fsJsonPrinter.CompressedJson(data);

	}

	public static object Deserialize(Type t, string serialized) {
	    // step 1: parse the JSON data
		fsData data = fsJsonParser.Parse(serialized);

		// step 2: deserialize the data
		object deserializedPerson = null;
		_serializer.TryDeserialize(data, t, ref deserializedPerson).AssertSuccessWithoutWarnings();

		return deserializedPerson;
	}
	
	/// <summary>
	/// Fills the given target object from the JSON instead of creating a new one.
	/// </summary>
	public static void Deserialize(Type t, string serialized, object target) {
        // step 1: parse the JSON data
		fsData data = fsJsonParser.Parse(serialized);

		// step 2: deserialize the data
		_serializer.TryDeserialize(data, t, ref target).AssertSuccessWithoutWarnings();
	}
}

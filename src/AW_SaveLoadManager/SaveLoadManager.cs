/*
 * Caches server dictionaries on the device with BinaryFormatter, one file per saveList member,
 * named by its numeric value plus .dat under Application.temporaryCachePath. Save overwrites the
 * file. Load reads it back through CacheBinder, which refuses serialized types outside a fixed set
 * of mscorlib types and generic collections. Delete and DeleteAll remove the files. Load returns
 * null when the file is absent or cannot be read or deserialized, so callers must cope with a
 * missing cache.
 */
using UnityEngine;
using System.Collections.Generic;
using QuavoVio;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

namespace AW_SaveLoadManager{
	public static class SaveLoadManager {
		/// <summary>
		/// Only the numeric value names each file, so reordering or inserting members changes which
		/// file each target maps to.
		/// </summary>
		public enum saveList
		{
			MST_DBVERSION,
			MST_ITEM,
			MST_EXPERIENCE,	
			MST_CONSTANT,
			MST_STAGE,
			MST_CARD,
		    MST_ASSETVERSION,
		}

		const string EXTENSION = ".dat";

		/// <summary>
		/// データ保存
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="target">Target.</param>
		public static void Save( Dictionary<string, object> data, saveList target ) {
			BinaryFormatter formatter = new BinaryFormatter();
			string SaveTarget = ((int)target).ToString();
			// File.Create truncates any existing cache for this target before writing.
			FileStream file = File.Create(Application.temporaryCachePath + "/" + SaveTarget + EXTENSION);
			formatter.Serialize(file, data);
			file.Close();
		}
		
		/// <summary>
		/// データ読込
		/// </summary>
		/// <param name="target">Target.</param>
		public static Dictionary<string, object> Load( saveList target ) {
			Dictionary<string, object> data = null;
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new CacheBinder();
			FileStream file = null;
			
			string SaveTarget = ((int)target).ToString();
			string filepath = Application.temporaryCachePath + "/" + SaveTarget + EXTENSION;
			
			// A missing file is logged and null is returned rather than an exception being thrown.
			if (File.Exists(filepath))
			{
				try {
                    file = File.Open (filepath, FileMode.Open);
					data = (Dictionary<string, object>)formatter.Deserialize(file);
					file.Close();
				} catch ( IOException e) {
					Debug.Log( "FileOpen Err:" + e.Message );
				} catch( System.Runtime.Serialization.SerializationException e ) {
					Debug.Log( "Deserialize Err:" + e.Message );
				} finally {
					if (file != null) file.Close();
				}
			}
			else
			{
				Debug.Log( "Load File Not Found:"+filepath );
			}
			
			return data;
		}
	
		/// <summary>
		/// 指定のキャッシュの削除
		/// </summary>
		/// <param name="target">Target.</param>
		public static void Delete( saveList target )
		{
			string fileName = ((int)target).ToString();
            string filepath = Application.temporaryCachePath + "/" + fileName + EXTENSION;
			if(File.Exists(filepath)) {					
				try {
					File.Delete(filepath);
        		} catch ( IOException e ) {
					Debug.Log( "FileDelete Err:" + e.Message );
        		}
			}
		}
		/// <summary>
		/// キャッシュの全削除
		/// </summary>
		public static void DeleteAll()
		{
			// The enum values are taken as ints here to rebuild the same numeric file names that
			// Save and Load use.
			foreach (int lst in System.Enum.GetValues(typeof(saveList))){
                string filepath = Application.temporaryCachePath + "/" + lst.ToString() + EXTENSION;
				if(File.Exists(filepath)) {					
					try {
						File.Delete(filepath);
        			} catch ( IOException e ) {
						Debug.Log( "FileDelete Err:" + e.Message );
        			}
				}				
			}
		}

		/// <summary>
		/// キャッシュ読込で許可する型の制限
		/// </summary>
		private sealed class CacheBinder : SerializationBinder {
			/// <summary>
			/// These full type names are compared exactly against the serialized name after one
			/// trailing array bracket pair is stripped.
			/// </summary>
			private static readonly string[] ALLOWED_TYPES = {
				"System.Object", "System.String", "System.Boolean", "System.Byte", "System.SByte", "System.Char",
				"System.Int16", "System.UInt16", "System.Int32", "System.UInt32", "System.Int64", "System.UInt64",
				"System.Single", "System.Double", "System.Decimal", "System.DateTime",
			};

			public override Type BindToType(string assemblyName, string typeName) {
				// Types from any assembly other than mscorlib are refused, which makes Deserialize
				// fail with a SerializationException that Load catches and logs.
				if (assemblyName == null || typeName == null || !assemblyName.StartsWith("mscorlib")) {
					throw new SerializationException("Type not allowed:" + typeName);
				}
				// Example: System.Int32[] is checked as System.Int32. A name beginning with
				// System.Collections.Generic. passes only when all its type arguments are allowed too.
				string name = typeName.EndsWith("[]") ? typeName.Substring(0, typeName.Length - 2) : typeName;
				if ((name.StartsWith("System.Collections.Generic.") && IsAllowedGeneric(typeName, assemblyName)) || Array.IndexOf(ALLOWED_TYPES, name) >= 0) {
					// Returning null lets the formatter resolve an accepted type through its own
					// default lookup.
					return null;
				}
				throw new SerializationException("Type not allowed:" + typeName);
			}

			private static bool IsAllowedGeneric(string typeName, string assemblyName) {
				try {
					Type type = Type.GetType(typeName + ", " + assemblyName, false);
					return type != null && IsAllowedType(type);
				} catch (Exception) {
					return false;
				}
			}

			private static bool IsAllowedType(Type type) {
				if (type.IsArray) return IsAllowedType(type.GetElementType());
				if (type.Assembly != typeof(object).Assembly) return false;
				if (Array.IndexOf(ALLOWED_TYPES, type.FullName) >= 0) return true;
				if (type.Namespace != "System.Collections.Generic") return false;
				foreach (Type arg in type.GetGenericArguments()) {
					if (!IsAllowedType(arg)) return false;
				}
				return true;
			}
		}
    }
}

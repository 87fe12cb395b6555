/*
 * Wraps a single value in a serializable class so it can be shared and changed by reference.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ELMERIA.Util
{
	[Serializable]
	public class Reference<T>
	{
		public T value;
		public Reference ()
		{
		}

		public Reference (T v)
		{
			this.value = v;
		}

	}
}

/*
 * Applies StyleData at Start, in edit mode as well, and logs any exception as a warning.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class UIStyleApplyer<StyleDataType> : MonoBehaviour 
{
	public StyleDataType StyleData;

	void Start()
	{
		try {
			Apply(StyleData);
		} catch(System.Exception e) {
			Debug.LogWarning(e);
		}
	}

	public abstract void Apply(StyleDataType style);
}

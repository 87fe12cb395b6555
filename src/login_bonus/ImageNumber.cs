/*
 * Holds a serialized list of sprites, returned by index through GetNumber.
 */
namespace login_bonus {
using UnityEngine;
using System.Collections.Generic;

public class ImageNumber : MonoBehaviour
{
	[SerializeField]
	private List<Sprite> number_list;

	public Sprite GetNumber(int index){
		return number_list [index];
	}
}
}

/*
 * Fills the dropdown with one option per integer from min to max inclusive, then selects the
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropdownModifyOptions : MonoBehaviour
{

	public Dropdown drop;
	public int min;
	public int max;

	private void Start () {
		drop.options.Clear();
		for (int i = min; i <= max; ++i)
		{
			drop.options.Add (new Dropdown.OptionData {
				text = i.ToString(),
			});
		}
		drop.value = 1;
		drop.value = 0;
	}

}

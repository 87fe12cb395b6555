/*
 * Swaps the sprite pairs of the main icon and one of two sub icons, unless either is mid-fade.
 */
using UnityEngine;

public class PartySwitcher : MonoBehaviour {

    public PartyIcon MainCharacter;
    public PartyIcon SubCharacter1;
    public PartyIcon SubCharacter2;

    public float SwitchDuration;

    public void Switch(int i)
    {
        PartyIcon subCharacter = null;

        switch(i)
        {
            case 1: subCharacter = SubCharacter1; break;
            case 2: subCharacter = SubCharacter2; break;
            default:
                Debug.LogError("Switching character index is not valid");
                return;
        }

        if (subCharacter.busy || MainCharacter.busy)
            return;
        subCharacter.switchDuration = SwitchDuration;
        MainCharacter.switchDuration = SwitchDuration;
        // The inner call empties the sub icon and returns its pair without animating. The middle
        // call animates the main icon to that pair and returns the main's old pair. The outer call
        // animates the sub icon to the main's old pair.
        subCharacter.Switch(MainCharacter.Switch(subCharacter.Switch(null)));
    }
}

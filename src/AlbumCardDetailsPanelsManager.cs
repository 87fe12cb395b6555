/*
 * Shows one of three panels at a time and rotates which one is active, putting the other two
 * positions' images on the two buttons.
 */
using UnityEngine;

public class AlbumCardDetailsPanelsManager : MonoBehaviour {
	//0が真ん中,1が右,2が左を表す,例panels[0]は真ん中のパネル
	public GameObject[] panels;
	public Sprite[] images;
	public UnityEngine.UI.Image[] buttons;
	int hilited = 0;
	public void SwitchCenter()
	{
		panels[hilited].SetActive(false);
		hilited = getIndex (hilited + 1);
		panels[hilited].SetActive (true);
		ChangeButtons ();
	}
	public void SwichRight()
	{
		panels[hilited].SetActive(false);
		// Adding 2 modulo 3 steps back by one, e.g. 0 becomes 2.
		hilited = getIndex (hilited + 2);
		panels[hilited].SetActive (true);
		ChangeButtons ();
	}
    private void ChangeButtons()
	{
		// With hilited 1, button 0 gets image 2 and button 1 gets image 0.
		buttons [0].sprite = images [getIndex (hilited+ 1)];
		buttons [1].sprite = images [getIndex (hilited+ 2)];
	}
	private int getIndex(int x)
	{
		return x %3;
	}
   
}

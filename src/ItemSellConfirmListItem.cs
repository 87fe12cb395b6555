/*
 * Shows one confirm-list row: the name, then the count written as FRONT_TEXT, the number
 * right-aligned to DIGIT characters, and BACK_TEXT.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSellConfirmListItem : MonoBehaviour
{
    public Text name_;
    public Text value_;

    [SerializeField]
    private string FRONT_TEXT = "x";

    [SerializeField]
    private string BACK_TEXT = "";

    [SerializeField]
    private int DIGIT = 5;

    public void Display(string name, int num)
    {
        name_.text = name;
        string num_text = FRONT_TEXT;

        // With DIGIT 5 and num 12, this adds three spaces followed by 12.
        num_text += string.Format("{0," + DIGIT.ToString() + "}", num);
        num_text += BACK_TEXT;

        value_.text = num_text;
    }

    public int GetDigit(int num)
    {
        return num == 0 ? 1 : (int)Mathf.Log10((float)num) + 1;
    }
}

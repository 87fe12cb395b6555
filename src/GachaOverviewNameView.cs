/*
 * Shows one line of the overview list, either as a single text or as a name and rate pair; each
 * Display overload blanks the texts the other one uses, so a reused row never shows both.
 */
using UnityEngine;
using UnityEngine.UI;

// ガシャ排出一覧の1行分の表示
public class GachaOverviewNameView : MonoBehaviour
{
    public Text text;
    public Text nameText;
    public Text probText;

    // 見出しなど、1つのテキストのみを表示
    public void Display(string data, int font_size = 28)
    {
        text.text = data;
        text.fontSize = font_size;
        nameText.text = string.Empty;
        probText.text = string.Empty;
    }

    // カード名と排出率を表示
    public void Display(string card_name, string gacha_prob, int font_size = 28)
    {
        nameText.text = card_name;
        probText.text = gacha_prob;
        nameText.fontSize = probText.fontSize = font_size;
        text.text = string.Empty;
    }
}

/*
 * Button style data: sprite and tint, animator controller, and label font, style and color.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleButton : UIStyle
{
    public Sprite Image;
    public Color ImageColor;
    public RuntimeAnimatorController AnimController;
    public Font font;
    public FontStyle fontStyle;
    public Color fontColor;
}

/*
 * Shows a floating damage number built from per-digit quads. SetNumber picks textures from one of
 * three colour sets and lays the digits out right to left. Update raises the container along
 * yOffsetCurve and fades the shown digits along alphaCurve, both driven by seconds since spawn.
 * The object is destroyed once maxDuration passes. A debugValue other than -1 shows a fixed blue
 * number, disables the child Billboard and freezes the animation.
 */
using UnityEngine;
using Battle;

namespace Battle { 
public class HitNumber : MonoBehaviour
{
    public int debugValue = -1;
    public float scaleFactor = 0.004f;

    public float elapsed = 0;
    public float maxDuration = 5f;
    public Texture[] whiteDigits, blueDigits, redDigits;
    public MeshRenderer[] digits;
    public AnimationCurve yOffsetCurve, alphaCurve;
    public Transform digitsContainer;
    private float digitsContainerOrigY;
    public DigitColor color = DigitColor.WHITE;

    public DigitInfo[] DigitInfoList;
    [System.Serializable]
    public class DigitInfo
    {
        public float xStart, width;
    }
    public enum DigitColor { WHITE = 0, BLUE = 1, RED = 2 };

    void OnEnable()
    {
        // The original height is stored so curve offsets are added to the authored position each
        // frame instead of piling up.
        digitsContainerOrigY = digitsContainer.localPosition.y;
        if (debugValue != -1)
        {
            GetComponentInChildren<Billboard>().enabled = false;
            SetNumber(debugValue, DigitColor.BLUE);
        }
    }

    public void SetNumber(int num, DigitColor color)
    {
        this.color = color;

        // The cap keeps the number to at most four digits, so digits needs at least four
        // renderers.
        if (num > 9999) num = 9999;

        // Hiding every digit first means a shorter number shown after a longer one leaves no stale
        // digits.
        for (int i = 0; i < digits.Length; i++)
            digits[i].enabled = false;

        string number = num.ToString();
        int len = number.Length;

        float offset = 0;
        for (int i = 0; i < len; i++)
        {
            // Reading from the end puts the ones digit in digits[0]: for 305, i=0 is 5, i=1 is 0
            // and i=2 is 3.
            int value = int.Parse (number[len - i - 1].ToString());

            Texture tex = null;
            if (color == DigitColor.WHITE)
            {
                tex = whiteDigits[value];
            }
            else if (color == DigitColor.RED)
            {
                tex = redDigits[value];
            }
            else
            {
                tex = blueDigits[value];
            }
            digits[i].material.mainTexture = tex;
            digits[i].enabled = true;

            // The ones digit stays at x 0 and each higher digit goes one step further left: with
            // scaleFactor 0.004, 305 places 0 at -0.004 and 3 at -0.008.
            if (i != 0)
                offset -= 1f * scaleFactor;

            var tempPos = digits[i].transform.localPosition;
            tempPos.x = offset;
            digits[i].transform.localPosition = tempPos;
        }
    }

    void UpdateAlpha()
    {
        float alpha = alphaCurve.Evaluate(elapsed);
        for (int i = 0; i < digits.Length; i++)
        {
            if (!digits[i].enabled) continue;
            Color tempColor = digits[i].material.color;
            tempColor.a = alpha;
            digits[i].material.color = tempColor;
        }
    }

    void Update()
    {
        // In debug mode, elapsed never advances, so the number neither moves, fades nor gets
        // destroyed.
        if (debugValue != -1) return;

        elapsed += Time.deltaTime;

        var tempPos = digitsContainer.localPosition;
        tempPos.y = digitsContainerOrigY + yOffsetCurve.Evaluate(elapsed);
        digitsContainer.localPosition = tempPos;

        UpdateAlpha();

        if (elapsed >= maxDuration)
        {
            Destroy(gameObject);
        }
    }
}

}

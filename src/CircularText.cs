/*
 * Scrolls a ticker Text through a list of news strings. Each item slides in from the parent's
 * right edge to anchored x 0, pauses, then slides out to the left, and the looping DOTween
 * sequence swaps in the next string after each pass. Init starts the coroutine that builds the
 * sequence once, and later calls replace the list and restart it. OnDisable kills the sequence and
 * clears IsStart, so the next Init rebuilds it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using ELMERIA.Util;

public class CircularText : MonoBehaviour
{
    bool bsy = false;
    string[] news;
    int index;
    public float speed = 100;
    public float pauseDuration = 2;
    bool IsStart = false;
    DG.Tweening.Sequence sequence;
    void OnEnable()
    {
        GetComponent<Text>().text = "";
        RectTransform prt = transform.parent.gameObject.GetComponent<RectTransform>();
        RectTransform rt = GetComponent<RectTransform>();
        // Blanks the text and parks it past the parent's right edge immediately, with a duration
        // of 0.
        rt.DOAnchorPosX(prt.rect.width, 0);
    }
    void OnDisable()
    {
        sequence.Kill();
        IsStart = false;
    }
    public void Init(string[] news)
    {
        // When the ticker is already running, a non-empty list replaces the current one starting
        // from item 0; an empty list keeps the old items. The sequence restarts in both cases.
        if (IsStart) {
            if (news.Length > 0)
            {
                this.news = news;
                this.index = 0;
                GetComponent<Text>().text = news[index];
            }
            sequence.Restart();
        }
        if (this.isActiveAndEnabled && !IsStart)
        {
            StartCoroutine(_init(news));
            IsStart = true;
        }
    }
    IEnumerator _init(string[] news)
    {
        if (news.Length == 0) yield break;
        this.news = news;
        Text text = GetComponent<Text>();
        RectTransform prt = transform.parent.gameObject.GetComponent<RectTransform>();
        RectTransform rt = GetComponent<RectTransform>();
        sequence = DOTween.Sequence();
        // Scrolling in takes parent width / speed, e.g. 800 / 100 = 8, followed by pauseDuration
        // and a 0.5 exit. With SetLoops(-1), OnStepComplete fires after each loop and advances
        // index modulo the list length, so three items cycle 0, 1, 2, 0.
        sequence
            .Append(rt.DOAnchorPosX(prt.rect.width, 0))
            .AppendInterval(0.1f)
            .Append(rt.DOAnchorPosX(0, prt.rect.width / speed))
            .AppendInterval(pauseDuration)
            .Append(rt.DOAnchorPosX(-prt.rect.width, 0.5f).SetEase(Ease.Linear))
            .OnStepComplete(() =>
            {
                this.index = ++this.index % this.news.Length;
                text.text = this.news[index];
            })
            .SetLoops(-1);
        rt.DOAnchorPosX(prt.rect.width, 0);
        text.text = news[index];

        // Play is delayed by one frame after the sequence is set up.
        yield return null;

        sequence.Play();
    }
}

/*
 * Shows one strip image per attribute for the current chain count, sliding the new image in from x
 * -1000 while the previous one slides back there. play holds the image on show and back holds the
 * one leaving. A null play sprite marks that nothing is shown, and Open and Close use this to
 * decide whether back is visible. SpecialMoveOn and SpecialMoveOff raise and lower the shown
 * image.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

namespace MelnoZa {
  /// <summary>
  /// 連携中にさらに連携されたときの部分表示
  /// </summary>
  public class ChainImage : MonoBehaviour {
    /// <summary>
    /// スライド先の座標
    /// </summary>
    const float defaultX = -1000f;
    /// <summary>
    /// playX is the resting x of the shown image; defaultX is where images wait and where they exit
    /// to.
    /// </summary>
    const float playX = -160f;

    /// <summary>
    /// These y values are used only by SpecialMoveOn and SpecialMoveOff, which move play alone.
    /// </summary>
    const float defaultY = 190f;
    const float upY = 380f;

    public Image back; //移動する前のイメージ
    public Image play; //移動する後のイメージ

    /// <summary>
    /// スライドにかかる時間
    /// </summary>
    public float moveTime = 0.5f;

    /// <summary>
    /// 画像リスト
    /// </summary>
    public List<ChainImageData> chainDataList = new List<ChainImageData>();

    /// <summary>
    /// Chain Animation
    /// </summary>
    /// <param name="attribute"></param>
    /// <param name="chainCount"></param>
    public void Open(ContiguousManager.Attribute attribute, int chainCount) {
      // chainDataList needs an entry for the attribute with at least one sprite. chainCount picks
      // the sprite, clamped to the last one. Example: chainCount 5 with three sprites gives idx 2,
      // and chainCount 1 gives idx 0.
      ChainImageData data = chainDataList.Find((_data) => _data.attribute == attribute);
      int idx = Mathf.Min(chainCount - 1, data.spritList.Count - 1);

      // 最初だったら見えなくしておく
      if (play.sprite == null) {
        Color backColor = back.color;
        backColor.a = 0;
        back.color = backColor;
      } else { //それ以降だったら見えるようにしておく
        Color backColor = back.color;
        backColor.a = 1f;
        back.color = backColor;
      }
      Color playColor = play.color;
      playColor.a = 1f;
      play.color = playColor;

      // 移動させる画像に前回表示していた画像をいれる
      back.sprite = play.sprite;
      play.sprite = data.spritList[idx];

      // 座標初期化
      back.rectTransform.anchoredPosition = new Vector2(playX, back.rectTransform.anchoredPosition.y);
      play.rectTransform.anchoredPosition = new Vector2(defaultX, play.rectTransform.anchoredPosition.y);

      // タイマーでスライド
      back.rectTransform.DOAnchorPosX(defaultX, moveTime);
      play.rectTransform.DOAnchorPosX(playX, moveTime);
    }

    /// <summary>
    /// Chain画像を消す
    /// </summary>
    public void Close() {
      back.sprite = play.sprite;

      // 一つしか連携していないときは滑らせない
      if (play.sprite != null) {
        Color backColor = back.color;
        backColor.a = 1f;
        back.color = backColor;
        back.rectTransform.anchoredPosition = new Vector2(playX, back.rectTransform.anchoredPosition.y);
        back.rectTransform.DOAnchorPosX(defaultX, moveTime);
        play.rectTransform.anchoredPosition = new Vector2(defaultX, play.rectTransform.anchoredPosition.y);
      } else {
        back.rectTransform.anchoredPosition = new Vector2(defaultX, back.rectTransform.anchoredPosition.y);
        play.rectTransform.anchoredPosition = new Vector2(defaultX, play.rectTransform.anchoredPosition.y);
      }

      // Clearing play makes the next Open treat itself as the first.
      play.sprite = null;
    }

    /// <summary>
    /// 必殺技コンボ時に少し移動させる
    /// </summary>
    public void SpecialMoveOn() {
      play.rectTransform.DOAnchorPosY(upY, moveTime);
    }

    /// <summary>
    /// 必殺技コンボが終了したら座標もとに戻す
    /// </summary>
    public void SpecialMoveOff() {
      play.rectTransform.DOAnchorPosY(defaultY, moveTime);
    }

    // Use this for initialization
    void Awake() {
      back.rectTransform.anchoredPosition = new Vector2(defaultX, back.rectTransform.anchoredPosition.y);
      play.rectTransform.anchoredPosition = new Vector2(defaultX, play.rectTransform.anchoredPosition.y);

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// 連携画像を登録しておくクラス
    /// </summary>
    [Serializable]
    public class ChainImageData {
      public ContiguousManager.Attribute attribute;
      public List<Sprite> spritList = new List<Sprite>();
    }
  }
}

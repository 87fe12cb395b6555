/*
 * Shows the chain cut-in with the given character and background sprites. It starts hidden from
 * Awake and is hidden again by OnEnd, which ChainAnimationSync calls when the animator state
 * exits.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelnoZa {
  public class ChainAnimation : MonoBehaviour {
    public Transform chainAnimation;
    public Image charaImage;
    public Image bgImage;

    public void Play(Sprite chara, Sprite bg) {
      chainAnimation.gameObject.SetActive(true);
      charaImage.sprite = chara;
      bgImage.sprite = bg;
    }

    void Awake() {
      chainAnimation.gameObject.SetActive(false);
    }

    public void OnEnd() {
      chainAnimation.gameObject.SetActive(false);
    }
  }
}

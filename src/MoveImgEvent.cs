/*
 * Moves an image to a position given relative to its parent's size. CreateTween builds a DOTween
 * local move on the first update, and Complete finishes it instantly.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MoveImgEvent : Event {
	public NovelImage targetImage;
	private int spriteID;
	private Vector3 targetPos;
	private Tweener moveImg;

	public MoveImgEvent(int spr, NovelImage img, Vector2 pos, float dur) : base() {
		spriteID = spr;
		targetPos = pos;
		duration = dur;
		targetImage = img;
	}

	public override void Update(float deltaTime) {
		if (currentTime == 0) {
			CreateTween ();
		}
		base.Update (deltaTime);
	}

	public override void Complete() {
		// Builds the tween if Complete comes before any Update, so the image still ends at its
		// target.
		if (moveImg == null) {
			CreateTween ();
		}
		moveImg.Complete ();
		base.Complete ();
	}

	void CreateTween() {
		RectTransform rect = targetImage.GetComponent<RectTransform> ();
		RectTransform parent = (RectTransform)targetImage.transform.parent;
		float w = parent.rect.width;
		float h = parent.rect.height;

		float targetIWidth = rect.rect.width;
		float targetIHeight = rect.rect.height;


		// An x of 0.5 in an 800-wide parent becomes local x 400.
		Vector3 realTarget = new Vector3 (targetPos.x * w, targetPos.y * h, 0);

		// Each tween step resets local z to 0.
		moveImg = rect.DOLocalMove (realTarget,duration).OnUpdate (delegate() {
			Vector3 tPos = targetImage.transform.localPosition;
			tPos.z = 0;
			targetImage.transform.localPosition = tPos;
		});
	}
}

/*
 * Scales the background sprite evenly by the larger of its width and height ratios to the main
 * camera's view, so the sprite covers the screen; SgFocus reruns Adjust while zooming.
 */
using UnityEngine;

public class SgBackgroundAdapter : MonoBehaviour {

	void Start () {
		enabled = false;
		Adjust();
	}

	public void Adjust() {
		SpriteRenderer bgSprite = GetComponent<SpriteRenderer>();
		Vector2 extSize = bgSprite.sprite.rect.size
				/ bgSprite.sprite.pixelsPerUnit / 2f;
		float hSize = Camera.main.orthographicSize;
		float wSize = hSize * Camera.main.aspect;
		float sx = wSize / extSize.x, sy = hSize / extSize.y;

		bgSprite.transform.localScale = new Vector2(
				Mathf.Max(sx, sy), Mathf.Max(sx, sy));
	}
}

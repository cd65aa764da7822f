/*
 * Keeps the camera centred on a target and zooms out in steps as the share of owned board tiles
 * grows. WetherFocusInOut picks a zoom level from that share. When the level changes,
 * ViewSizeTweenTo starts a tween of the orthographic size that Update runs, resizing the
 * background each frame.
 */
using UnityEngine;

public class SgFocus : MonoBehaviour {

	Camera camera_;
	SgBackgroundAdapter bgAdapter_;
	static SgFocus inst_;

	public Transform focusTarget;

	// Focus
	float[] focusSizes = new float[]{
		13.5f / 4.6875f,
		30f / 9.375f,
		13.5f / 3.75f,
		4.114286f,
	};

	float[] focusThreasholds = new float[]{
		0f,
		0.015f,
		0.03f,
		0.05f
	};

	int focusIndex_ = 0;

	// Tween
	float size1_, size2_;

	float duration_ = 0.4f;
	float elased_;
	bool tweening_;


	void Start () {
		inst_ = this;
		camera_ = GetComponent<Camera>();
		bgAdapter_ = GetComponentInChildren<SgBackgroundAdapter>();
	}

	void OnDestroy() {
		inst_ = null;
	}

	public static SgFocus Inst() {
		return inst_;
	}

	void LateUpdate () {
		if (focusTarget) {
			Vector3 tran = transform.localPosition;
			tran.x = focusTarget.localPosition.x;
			tran.y = focusTarget.localPosition.y;
			transform.localPosition = tran;
		}
	}

	/// <summary>
	/// Moves only in the direction of the change. For example, at level 0 with a share of 0.02
	/// after a gain, 0.015 is passed but 0.03 is not, so the level stops at 1. After a loss, the
	/// level drops while the share is below the current level's threshold.
	/// </summary>
	public void WetherFocusInOut(int tiles, int change) {
		float share = tiles * 1f / Stage.Inst.TileArea;
		bool zoom = false;
		if (change > 0) {
			while (focusIndex_ < focusSizes.Length - 1) {
				float thrd = focusThreasholds[focusIndex_ + 1];
				if (share >= thrd) {
					focusIndex_++;
					zoom = true;
				} else {
					break;
				}
			}
		} else {
			while (focusIndex_ > 0) {
				float thrd = focusThreasholds[focusIndex_];
				if (share < thrd) {
					focusIndex_--;
					zoom = true;
				} else {
					break;
				}
			}
		}

		if (zoom) {
			ViewSizeTweenTo(focusSizes[focusIndex_]);
		}
	}

	public void ViewSizeTweenTo(float v) {
		if (v == size2_)
			return;

		tweening_ = true;
		elased_ = 0;
		size1_ = camera_.orthographicSize;
		size2_ = v;
		enabled = true;
	}

	void Update () {
		if (tweening_) {
			elased_ += Time.deltaTime;
			if (elased_ >= duration_) {
				elased_ = duration_;
				tweening_ = false;
			}
			// The square root makes the zoom fast at first and slow near the end; elased_ is
			// clamped, so the last frame lands exactly on the target size.
			camera_.orthographicSize = Mathf.LerpUnclamped(size1_, size2_,
					Mathf.Sqrt(elased_ / duration_));
			bgAdapter_.Adjust();
		}
	}

}

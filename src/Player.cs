/*
 * Turns drags into turns for this object's Actor. A press outside the UI sets an anchor point.
 * While the button is held, a drag across the current heading longer than TouchThreshold pixels
 * requests a perpendicular turn and moves the anchor, so one long drag can make several turns.
 * While the guide runs, GuideController decides whether each turn is allowed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Player : MonoBehaviour {

	Vector2? mousePos0_;
	float TouchThreshold = 20f;

	void Start() {
		SgFocus.Inst().focusTarget = transform;
	}

	void Update() {
		if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject()) {
			mousePos0_ = Input.mousePosition;
		} else if (Input.GetMouseButtonUp(0)) {
			mousePos0_ = null;
		} else if (Input.GetMouseButton(0)) {
			if (mousePos0_ != null) {
				Actor actor = GetComponent<Actor>();
				int dir = actor.GetDir();
				Vector2 deltaPos = (Vector2)Input.mousePosition - mousePos0_.Value;
				int wantedDir = -1;

				if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y)) {
					if (dir == 0 || dir == 2) {
						if (Mathf.Abs(deltaPos.x) > TouchThreshold) {
							mousePos0_ = Input.mousePosition;
							wantedDir = deltaPos.x > 0 ? 1 : 3;
						}
					}
				} else if (Mathf.Abs(deltaPos.x) < Mathf.Abs(deltaPos.y)) {
					if (dir == 1 || dir == 3) {
						if (Mathf.Abs(deltaPos.y) > TouchThreshold) {
							mousePos0_ = Input.mousePosition;
							wantedDir = deltaPos.y > 0 ? 0 : 2;
						}
					}
				}

				if (wantedDir != -1 && (!GuideController.Inst.Running
					|| GuideController.Inst.IsPlayerInputValid(wantedDir))) {
					actor.SetNextDir(wantedDir);
				}
			}
		}
	}
}

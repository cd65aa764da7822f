/*
 * Holds inspector-assigned sprites; Start disables the component's per-frame updates.
 */
using UnityEngine;

public class AvatarList : MonoBehaviour {
	public Sprite[] Sprites;
	
	void Start () {
        this.enabled = false;
	}
}

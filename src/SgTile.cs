using System.Collections;
using UnityEngine;

/// <summary>
/// One ground or trail tile of the stage, drawn by the SpriteRenderer beside it.
/// </summary>
public class SgTile : MonoBehaviour
{
    const float BurnTime = 0.3f;
    const float FadeOutTime = 0.5f;

    SpriteRenderer renderer_;

    void Awake()
    {
        renderer_ = GetComponent<SpriteRenderer>();
        renderer_.enabled = false;
    }

    public void SetGround(Sprite sprite, Color color)
    {
        Show(sprite, color, 0);
    }

    /// <summary>
    /// A straight trail along dir, or the corner of a turn from dir to dirNext. Sprite sets of one
    /// piece are rotated; larger sets hold a piece per direction or corner.
    /// </summary>
    public void SetAsPathFor(ActorAvatar avatar, int dir, int dirNext)
    {
        if (dirNext == -1 || dirNext == dir)
        {
            Sprite[] sps = avatar.SpPaths;
            Show(sps[dir % sps.Length], avatar.ColorGround, sps.Length == 1 ? -90 * dir : 0);
        }
        else
        {
            // Corner k joins sides k+1 and k+2 (0 is +y, turning clockwise): a right turn from
            // dir is corner dir, a left turn corner dir+1.
            int corner = dirNext == (dir + 1) % 4 ? dir : (dir + 1) % 4;
            Sprite[] sps = avatar.SpTurns;
            Show(sps[corner % sps.Length], avatar.ColorGround, sps.Length == 1 ? -90 * corner : 0);
        }
    }

    public void Hide()
    {
        StopAllCoroutines();
        renderer_.enabled = false;
    }

    public void FxBurn()
    {
        StartCoroutine(Fade(BurnTime));
    }

    public void FxFadeOut()
    {
        StartCoroutine(Fade(FadeOutTime));
    }

    void Show(Sprite sprite, Color color, float angle)
    {
        StopAllCoroutines();
        renderer_.sprite = sprite;
        renderer_.color = color;
        renderer_.enabled = true;
        transform.localEulerAngles = new Vector3(0, 0, angle);
    }

    IEnumerator Fade(float duration)
    {
        Color c = renderer_.color;
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            renderer_.color = new Color(c.r, c.g, c.b, c.a * (1 - t / duration));
            yield return null;
        }
        renderer_.enabled = false;
    }
}

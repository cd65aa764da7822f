using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the number of frames counted in each window just over one second.
/// </summary>
public class UIFPS : MonoBehaviour
{
    private float sum = 0;
    private int frames = 0;
    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
        sum += Time.deltaTime;
        frames++;
        if(sum > 1)
        {
            transform.GetComponent<Text>().text = string.Format("FPS:{0:G}", frames);
            frames = 0;
            // Resetting to zero rather than subtracting drops the overshoot, so each window is
            // slightly longer than a second.
            sum = 0;
        }
	}
}

/*
 * Counts down from 300 seconds, showing minutes and zero-padded seconds and redrawing only when
 * the whole-second value changes. At zero it stops and calls OnTimeUp once. In DeadMath mode the
 * object is deactivated in Awake.
 */
using UnityEngine;
using LitJson;

public class UITimer : MonoBehaviour
{
    public UISpriteText spriteMinutes_;

    public UISpriteText spriteSeconds_;

    float time_ = 300;

    void Awake()
    {
        if (PlayerManager.Inst.CurrentGameMode == GameMode.DeadMath)
        {
            gameObject.SetActive(false);
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        // Truncation example: going from 299.98 to 299.95 keeps 299, so nothing redraws.
        int lastTimeS = (int)time_;

        time_ -= Time.deltaTime;

        int currTimeS = (int)time_;

        if (currTimeS != lastTimeS)
        {
            if (currTimeS <= 0)
            {
                currTimeS = 0;
                enabled = false;
                ActorController.Inst().OnTimeUp();
            }

            spriteMinutes_.SetText(currTimeS / 60);
            // 65 seconds shows 1 and "05".
            spriteSeconds_.SetText(string.Format("{0:00}", currTimeS % 60));
        }
    }
}

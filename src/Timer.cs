/*
 * Counts down once a second on a UI text and then runs a callback. TimeGo stores the time and
 * callback and starts TimeIE. Starting it again before the first finishes overwrites the shared
 * fields that both coroutines read.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public static Timer timer;
    Text text;
    Action action;
    float time;

    public void TimeGo(float time, Action action)
    {
        this.action = action;
        this.time = time;
        StartCoroutine(TimeIE());
    }

    IEnumerator TimeIE()
    {
        // Waits one frame before showing the first number.
        yield return 0;
        // 显示一开始的数字
        SetNumber(time);
        while (time > 0)
        {
            // 播放一次音效 
            AudioController.audioController.PlayAudio(EffectClip.button);
            yield return new WaitForSeconds(1);
            // Starting at 3, it shows 3, 2, 1 and 0, playing the sound before each of the three
            // waits. It then clears the text and calls the action.
            time--;
            SetNumber(time);
        }

        text.text = null;
        action();
    }

    private void SetNumber(float fl)
    {
        text.text = fl.ToString();
    }

    private void Start()
    {
        timer = this;
        text = GetComponentInChildren<Text>();
    }
}

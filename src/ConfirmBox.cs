/*
 * Shows a modal prompt that pauses the game until the player answers it. ConfirmAction sets the
 * text, stores the callback, shows the panel and sets timeScale to 0. Confirm runs the stored
 * callback before hiding the panel and restoring timeScale to 1, while Cancel drops the callback.
 * Start must have found the panel and text before ConfirmAction is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 确认框.
/// </summary>
public class ConfirmBox : MonoBehaviour
{
    public static ConfirmBox confirmBox;
    private GameObject panel;
    private Action action;
    private Text text;

    /// <summary>
    /// 退出确认.
    /// </summary>
    public void ConfirmAction(string str, Action action)
    {
        text.text = str;
        this.action = action;
        panel.SetActive(true);
        Time.timeScale = 0;

    }

    /// <summary>
    /// 确认
    /// </summary>
    public void Confirm()
    {
        action();
        panel.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// 取消
    /// </summary>
    public void Cancel()
    {
        action = null;
        panel.SetActive(false);
        Time.timeScale = 1;
    }

    private void Start()
    {
        confirmBox = this;

        panel = transform.Find("ConfirmBox").gameObject;
        text = panel.transform.Find("Text").GetComponent<Text>();
    }
}

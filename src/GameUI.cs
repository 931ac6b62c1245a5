/*
 * Drives the HUD, the main menu and the death panel, and resets the run. StartGame and Restart
 * start a three-second Timer countdown whose callback, PlayerStart, enables the player and
 * switches to the gaming music. Restart and ReturnMainMenu reset the player, hide every active
 * road tile, respawn the start tile, zero the score and reset the speed. UpDateCore adds to the
 * score and raises the speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    public static GameUI gameUI;

    private Text coreText;
    private GameObject diePanel, mainMenu;
    private Text diePanelText;
    public PlayerController playerController;
    public Slider volumeSlider;


    /// <summary>
    /// 玩家死亡时被调用
    /// </summary>
    public void Die()
    {
        // Invoke looks the method up by name, so renaming DiePanelSetTrue breaks the delayed call.
        // The panel appears two seconds after death.
        Invoke("DiePanelSetTrue", 2);
    }

    /// <summary>
    /// 死亡UI
    /// </summary>
    private void DiePanelSetTrue()
    {
        diePanel.SetActive(true);
        // 保存数据
        if (GameData.UpLoadCore())
        {
            // UpLoadCore has already stored the new record, so BestCore equals the current score
            // here.
            diePanelText.text = "最高分：" + GameData.BestCore;
        }
        else
        {
            diePanelText.text = "分数：" + GameData.core;
        }
    }

    /// <summary>
    ///  声音UI
    /// </summary>
    public void SetVolume()
    {
        float value = volumeSlider.value;
        // 直接存储UI会显示不完整
        AudioListener.volume = value;
        // Stores one less than the slider value, so a missing key, which GetFloat reads as 0,
        // gives the default volume of 1 in OnEnable.
        PlayerPrefs.SetFloat("slimVolume", value - 1);
    }

    /// <summary>
    /// 重新开始游戏
    /// </summary>
    public void Restart()
    {
        diePanel.SetActive(false);
        Timer.timer.TimeGo(3, PlayerStart);
        playerController.ReStart();

        // The tiles are deactivated directly rather than through HiddenTile, so they are not added
        // back to the reuse lists. FindObjectsOfType only returns active objects.
        RoadTile[] tiles = FindObjectsOfType<RoadTile>();
        foreach (var item in tiles)
        {
            item.gameObject.SetActive(false);
        }

        // Clears the column list, so no stale pivot remains for the next run.
        RoadTileStart.ResetTile();

        // 重新设置速度
        GameData.core = 0;
        GameData.SpeedReset();

        UpDateCore(0);
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame()
    {
        mainMenu.SetActive(false);
        Timer.timer.TimeGo(3, PlayerStart);
        AudioController.audioController.Stop();
    }

    /// <summary>
    /// 回到主菜单
    /// </summary>
    public void ReturnMainMenu()
    {
        diePanel.SetActive(false);
        mainMenu.SetActive(true);
        AudioController.audioController.Stop();
        AudioController.audioController.PlayAudio(BgmClip.menu);
        playerController.ReStart();

        RoadTile[] tiles = FindObjectsOfType<RoadTile>();
        foreach (var item in tiles)
        {
            item.gameObject.SetActive(false);
        }
        RoadTileStart.ResetTile();
        // 复原速度
        GameData.core = 0;
        GameData.SpeedReset();

        UpDateCore(0);
    }

    private void PlayerStart()
    {
        playerController.enabled = true;
        AudioController.audioController.PlayAudio(BgmClip.gaming);
    }

    public void AppExit()
    {
        Application.Quit();
    }

    /// <summary>
    /// 分数变化调用
    /// </summary>
    /// <param name="coreAdd"></param>
    public void UpDateCore(int coreAdd)
    {
        GameData.core += coreAdd;
        // Under 30 points the speed keeps its reset value of 0.02. At 30 points it becomes 0.02 +
        // 0.01*30/30 = 0.03, and at 45 points it becomes 0.035.
        if (GameData.core >= 30)
        {
            GameData.speed = 2 * 0.01f + 0.01f * GameData.core / 30;
        }

        coreText.text = string.Format("分数:{0}", GameData.core);
    }

    private void OnEnable()
    {
        // 1是默认值
        float value = PlayerPrefs.GetFloat("slimVolume") + 1;
        // Applies the saved volume and moves the slider to match.
        AudioListener.volume = value;
        volumeSlider.value = value;
    }

    private void Awake()
    {
        gameUI = this;

        coreText = transform.Find("Core").GetComponentInChildren<Text>();
        diePanel = transform.Find("DiePanel").gameObject;
        mainMenu = transform.Find("MainMenu").gameObject;
        diePanelText = transform.Find("DiePanel/Core").GetComponentInChildren<Text>();
    }

    private void Update()
    {
        // The Cancel button opens the confirm box with AppExit as its callback.
        if (Input.GetButtonDown("Cancel"))
        {
            ConfirmBox.confirmBox.ConfirmAction("要结束游戏吗？", AppExit);
        }
    }
}

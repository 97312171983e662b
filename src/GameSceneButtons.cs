/*
 * Handles the in-game HUD buttons for speed, pause, the drop-down menu, restart, main menu and
 * early next wave, and the wave counter label. Time changes are sent as time_scale_update
 * broadcasts rather than set here. A level_complite event fills the end-game panel and opens it
 * with time stopped.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSceneButtons : MonoBehaviour
{
    [SerializeField]
    private UISprite speedButtonSprite;
    private bool isSpeedUp;

    [SerializeField]
    private UISprite pauseButtonSprite;
    private bool isPause;

    [SerializeField]
    private UISprite showMenuSprite;
    [SerializeField]
    private UIWidget menuWidget;
    private bool isMenuShown;

    [SerializeField]
    private UISprite restartButtonSprite;

    [SerializeField]
    private UISprite mainMenuButtonSprite;

    [SerializeField]
    private GameObject forceButton;

    [SerializeField]
    private UILabel waveLevelLabel;

    [SerializeField]
    private UILabel nextWaveLabel;

    private int wavesCount;
    [SerializeField]
    private EndGamePresenter EndGameView;

    float timeToAnimate = 0.3f;

    /// <summary>
    /// Sends the inspector values, so by default it reports MaxSoul 10 and 10 souls left.
    /// </summary>
    public void WinAction()
    {
        Messenger<int, int>.Broadcast("end_game_event", MaxSoul,Soul);
    }

    private void Awake()
    {
        Messenger<bool, int>.AddListener("force_avaleble_change", ForceAvalebleStateChange);
        Messenger<bool, int, int>.AddListener("force_avaleble_change_r", ForceAvalebleStateChangeR);
        Messenger<int, int, int>.AddListener("level_complite", ShowEndGameWindow);
        Messenger<int>.AddListener("number_of_waves", SetNumbersOfWave);
        // Builds the next-wave caption as two upper-case localized words on separate lines.
        nextWaveLabel.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_next").ToUpper() + "\n" + I2.Loc.ScriptLocalization.Get("GameScene/gs_wave").ToUpper() ;
    }

    private void OnDestroy()
    {
        Messenger<bool, int>.RemoveListener("force_avaleble_change", ForceAvalebleStateChange);
        Messenger<int, int, int>.RemoveListener("level_complite", ShowEndGameWindow);
        Messenger<bool, int, int>.RemoveListener("force_avaleble_change_r", ForceAvalebleStateChangeR);
        Messenger<int>.RemoveListener("number_of_waves", SetNumbersOfWave);
    }

    private void SetNumbersOfWave(int count)
    {
        wavesCount = count;
    }

    [SerializeField]
    private int MaxSoul = 10;
    [SerializeField]
    private int Soul = 10;

    private void ShowEndGameWindow(int stars, int gold, int crystal)
    {
        EndGameView.Init(stars, gold, crystal);
        ShowEndGame();
    }

    public void ShowEndGame()
    {
        // Time is stopped before the panel appears.
        Messenger<float>.Broadcast("time_scale_update", 0f);
        EndGameView.Show();
    }

    /// <summary>
    /// Uses dopLevels as the displayed level and drops the level argument.
    /// </summary>
    private void ForceAvalebleStateChangeR(bool state, int level, int dopLevels)
    {
        ForceAvalebleStateChange(state, dopLevels);
    }

    /// <summary>
    /// level is zero-based and is shown capped at wavesCount. Example: with 5 waves, level 3 shows
    /// "4/5", and level 7 shows "5/5". Until number_of_waves arrives, wavesCount is 0 and only the
    /// number is shown. While state is true, the force button replaces the label.
    /// </summary>
    private void ForceAvalebleStateChange(bool state, int level)
    {
        if (wavesCount <= 0)
        {
            waveLevelLabel.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_wave").ToUpper() + "\n" + (level + 1);
        }
        else
        {
            waveLevelLabel.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_wave").ToUpper() + "\n" + (level + 1 > wavesCount ? wavesCount : level + 1) + "/" + wavesCount;
        }
        waveLevelLabel.gameObject.SetActive(!state);
        forceButton.SetActive(state);
    }

    public void ForceButtonClick()
    {
        Messenger.Broadcast("next_wave_send_by_user");
    }

    /// <summary>
    /// Toggles the menu first; this closes it when the button is pressed from the open menu.
    /// </summary>
    public void MainMenuButtonClick()
    {
        Messenger.Broadcast("show_loading_view");
        ShowMenuButtonClick();
        SceneManager.LoadSceneAsync(0);
    }

    public void RestartButtonClick()
    {
        Messenger.Broadcast("show_loading_view");
        ShowMenuButtonClick();
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Tweens use SetUpdate(true), so they run on unscaled time and still animate while paused.
    /// isMenuShown flips at once, not when the fade ends. On closing, the widget is deactivated
    /// only after the fade completes.
    /// </summary>
    public void ShowMenuButtonClick()
    {
        if (isMenuShown)
        {
            showMenuSprite.color = Color.white;
            showMenuSprite.spriteName = "gs_down_button";
            menuWidget.alpha = 1.0f;
            DOTween.To(() => menuWidget.alpha, x => menuWidget.alpha = x, 0f, timeToAnimate).SetUpdate(true).OnComplete(() =>
            {
                menuWidget.gameObject.SetActive(false);
            });
        }
        else
        {
            menuWidget.alpha = 0f;
            menuWidget.gameObject.SetActive(true);
            DOTween.To(() => menuWidget.alpha, x => menuWidget.alpha = x, 1f, timeToAnimate).SetUpdate(true);
            showMenuSprite.color = new Color(0.2f, 1.0f, 0.718f, 1f);
            showMenuSprite.spriteName = "gs_up_button";
        }
        isMenuShown = !isMenuShown;
    }

    /// <summary>
    /// Pausing sends 0 and, 0.1 seconds later, reloadMovement; resuming sends
    /// float.NegativeInfinity rather than a specific speed.
    /// </summary>
    public void PauseButtonClick()
    {
        if (isPause)
        {
            Messenger<float>.Broadcast("time_scale_update", float.NegativeInfinity);
            pauseButtonSprite.color = Color.white;
        }
        else
        {
            Messenger<float>.Broadcast("time_scale_update", 0);
            pauseButtonSprite.color = new Color(0.2f, 1.0f, 0.718f, 1f);
            StartCoroutine(this.Movement());
        }

        isPause = !isPause;
    }
    private IEnumerator Movement()
    {
        yield return new WaitForSeconds(0.1f);
        Messenger.Broadcast("reloadMovement");
    }

    /// <summary>
    /// Ignored while paused. It toggles between 1 and 2, and pausing does not reset isSpeedUp.
    /// </summary>
    public void FastButtonClick()
    {
        if (isPause)
        {
            return;
        }
        if (isSpeedUp)
        {
            speedButtonSprite.color = Color.white;
            Messenger<float>.Broadcast("time_scale_update", 1);
        }
        else
        {
            speedButtonSprite.color = new Color(0.2f, 1.0f, 0.718f, 1f);
            Messenger<float>.Broadcast("time_scale_update", 2);
        }

        isSpeedUp = !isSpeedUp;
    }
}

/*
 * Fills the end-of-level screen with win or loss effects, a localized title, and the gold and
 * crystal amounts.
 */
using UnityEngine;

public class EndGameView : MonoBehaviour
{
    [SerializeField]
    private UILabel goldLabel;
    [SerializeField]
    private UILabel crystalLabel;
    [SerializeField]
    private starFxController starController;
    [SerializeField]
    private UILabel endGameCondition;
    [SerializeField]
    private GameObject WinEffect;
    [SerializeField]
    private GameObject LoseEffect;
    [SerializeField]
    private UILabel resultLabel;

    public void Show(int stars, bool isWin, int gold, int crystal)
    {
        WinEffect.SetActive(isWin);
        LoseEffect.SetActive(!isWin);
        resultLabel.text = isWin? I2.Loc.ScriptLocalization.Get("GameScene/gs_victory") : I2.Loc.ScriptLocalization.Get("GameScene/gs_defeat") ;
        goldLabel.text = gold + string.Empty;
        crystalLabel.text = crystal + string.Empty;
        // The star effect is reset before its new count is set, then raised in NGUI draw order so
        // it shows above the panel.
        starController.Reset();
        starController.ea = stars;
        NGUITools.BringForward(starController.gameObject);
        endGameCondition.gameObject.SetActive(false);
        // Switches to a music track chosen by the outcome.
        Messenger<string, bool, float>.Broadcast("Play_music", isWin? "ph2-USSR": "ph1_energy1", true, 0.1f);
    }
}

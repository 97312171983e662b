/*
 * Hides the end-game panel on Awake. Init fills the view and treats any nonzero star count as a
 * win, and Show reactivates the panel.
 */
using UnityEngine;

public class EndGamePresenter : MonoBehaviour
{      
    [SerializeField]
    private EndGameView view;   

    void Awake()
    {
        Hide();
    }

    public void OnDestroy()
    {
    }

    public void Init(int stars, int gold, int crystal)
    {
        view.Show(stars, stars != 0, gold, crystal);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}

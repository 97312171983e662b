/*
 * Shows an hp counter that starts at countmaxHp and drops by one on every watcher UnitsUpdated
 * event; Restart reloads the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TDTestPresenter : MonoBehaviour
{
	[SerializeField] private UILabel labelHp;
	private int hp;
    [SerializeField]
    private Watcher watcher;
    [SerializeField]
    private int countmaxHp = 10;

    private void SetHp()
    {
        if (labelHp != null)
        {
            labelHp.text = string.Empty + hp;
        }
    }

    private void Awake()
    {
        watcher.UnitsUpdated += UnitsUpdated;
        hp = countmaxHp;
        SetHp();
    }

    public void OnDestroy()
    {
        watcher.UnitsUpdated -= UnitsUpdated;                	
    }

    private void UnitsUpdated(Watcher watcher)
    {
        // hp has no lower bound and keeps counting below zero.
        hp -= 1;
        SetHp();
    }

    public void Restart()
    {
        StopAllCoroutines();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }
}

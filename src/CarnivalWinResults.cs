using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Singleton popup showing how many tickets were won.
/// </summary>
public class CarnivalWinResults : MonoBehaviour
{
    public GameObject container;
    /// <summary>
    /// the UI that will popup and show the amount of tickets won for the Carnival Games
    /// </summary>

    private static CarnivalWinResults instance;
    public static CarnivalWinResults Instance
    {
        get
        {
            if (instance == null) //if no instance, find one
            {
                instance = FindObjectOfType(typeof(CarnivalWinResults)) as CarnivalWinResults;
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    [SerializeField] public TextMeshProUGUI ticketWonAmount;
    [SerializeField] private AudioClip WinSuccessSFX;
    private Coroutine autoHideRoutine;

    // Start is called before the first frame update
    public void Start()
    {
        container.SetActive(false);
    }

    public void ShowHide(bool isEnable)
    {
        // The container is activated in both branches so the hide tween can run; it is deactivated
        // only when that tween completes. A pending tween is killed first, so a show cancels a
        // hide that has not finished.
        container.transform.DOKill();
        container.SetActive(true);
        if (isEnable)
        {
            container.transform.localScale = new Vector3(0, 0, 0);
            container.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack);
            return;
        }

        // Hiding shrinks over 0.5s before deactivating.
        container.transform.DOScale(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBack).OnComplete(() => { container.SetActive(false); });
    }

    public void ShowTicketWon(ObscuredInt in_num, float autoHideTime = 3f)
    {
        ShowHide(true);
        // For example, 5 shows as "5x".
        ticketWonAmount.SetText(in_num.ToString() + "x");

        // The win sound plays only for a positive amount; zero still shows the popup silently.
        if (in_num > 0)
        {
            SceneScript.Instance.SFX.clip = WinSuccessSFX;
            SceneScript.Instance.SFX.Play();
        }

        // Each call replaces the previous hide timer, so a later popup stays its full time.
        if (autoHideRoutine != null) StopCoroutine(autoHideRoutine);
        autoHideRoutine = StartCoroutine(AutoHide(autoHideTime));
    }

    private IEnumerator AutoHide(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        ShowHide(false);
    }

}

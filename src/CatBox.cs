using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One box in Tap-a-Cat; animation events drive when a tap counts as a hit and when an untapped
/// close costs a heart.
/// </summary>
public class CatBox : MonoBehaviour
{
    private static TapACat instance;
    public static TapACat Instance
    {
        get
        {
            if (instance == null) //if no instance, find one
            {
                instance = FindObjectOfType(typeof(TapACat)) as TapACat;
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    public bool isWinTap { get; set; }
    private Animator anim { get; set; }
    private bool isGameStarted { get; set; }
    private bool enableWinTap { get; set; }
    private bool isTappedBeforeClose { get; set; }

    private Coroutine idleRoutine;
    private Coroutine openCloseRoutine;

    [Space(10)]
    [SerializeField] private GameObject hitVFX;

    // Start is called before the first frame update
    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
        idleRoutine = StartCoroutine(RandomIdle());
        hitVFX.SetActive(false);
    }

    /// <summary>
    /// A tap while taps are disabled, whether the box is shut or between animations, costs a heart
    /// and returns false.
    /// </summary>
    public bool CatTapped()
    {
        if (enableWinTap)
        {
            if (isWinTap)
            {
                hitVFX.SetActive(false);
                hitVFX.SetActive(true);
            }
            HitClose();
            return isWinTap;
        }

        // Goes through the TapACat singleton, not this class's own Instance property.
        TapACat.Instance.DeductHeart();
        return false;
    }

    public void StartTapACatGame()
    {
        isWinTap = false;
        isGameStarted = true;
        // Both routines are stopped before restarting, so calling this twice never leaves two
        // open/close loops running.
        if (idleRoutine != null) StopCoroutine(idleRoutine);
        if (openCloseRoutine != null) StopCoroutine(openCloseRoutine);
        openCloseRoutine = StartCoroutine(RandomOpenClose());
    }

    public void EndTapACatGame()
    {
        isGameStarted = false;
        if (openCloseRoutine != null) StopCoroutine(openCloseRoutine);
        // idleRoutine is overwritten without being stopped, so a pending idle routine keeps
        // running.
        idleRoutine = StartCoroutine(RandomIdle());
    }

    private void CloseBox()
    {
        //play close animation
        anim.speed = 1;
        anim.Play("close");
        enableWinTap = false;
    }

    /// <summary>
    /// close animation faster when tapped before closing
    /// </summary>
    private void HitClose()
    {
        isTappedBeforeClose = true;
        anim.Play("close");
        // Speed is set after Play, and the faster close still fires AnimEventClosed, where
        // isTappedBeforeClose stops the heart loss.
        anim.speed = 2;
        enableWinTap = false;
    }

    private void OpenBox()
    {
        //play open animation
        anim.speed = 1;
        anim.Play("open");
        // Taps stay disabled until the open animation's AnimEventOpened event fires.
        enableWinTap = false;
    }

    /// <summary>
    /// Called by the close animation's event; a box that closes without being tapped costs a heart.
    /// </summary>
    public void AnimEventClosed()
    {
        if(!isTappedBeforeClose)
        {
            TapACat.Instance.DeductHeart();
        }
        isTappedBeforeClose = false;
        isWinTap = false;
        enableWinTap = false;
    }

    public void AnimEventOpened()
    {
        isWinTap = true;
        enableWinTap = true;
    }

    public IEnumerator RandomIdle()
    {
        yield return new WaitForSeconds(Random.Range(0, 2f));
        anim.Play("idle");
    }

    /// <summary>
    /// Each pass closes a box that is open and untapped, or stops it otherwise, waits 1 to 5
    /// seconds, then opens it again and leaves it open 1 to 5 seconds; the loop checks
    /// isGameStarted only at the start of a pass.
    /// </summary>
    public IEnumerator RandomOpenClose()
    {
        while(isGameStarted)
        {
            //play random open close animation
            if (isWinTap)
            {
                CloseBox();
            }
            else
            {
                anim.speed = 1;
                anim.Play("stop");
            }
            yield return new WaitForSeconds(Random.Range(1, 5f));

            // Cleared before opening so a tap from the previous round cannot excuse the next
            // close.
            isTappedBeforeClose = false;
            OpenBox();
            yield return new WaitForSeconds(Random.Range(1, 5f));
        }
    }

}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Game where the player taps a button to stop a rising indicator; the indicator's height when the
/// hammer animation ends decides win or lose and how high the bell flies.
/// </summary>
public class CarnivalJailer : CarnivalGame
{
    /*
    * CARNIVAL GAME #2B - CARNIVAL GAME JAILER
    * 
    * workflow:
    * 1) player walks into trigger area, enable player discourse trigger, text bubble appears above player, then game host shows his lines
    *   - Come and test your might at High Strike!
    *   - Try it out, it only costs 5 tickets
    * 2) hide this lines, enable instruction container
    *   - INSTRUCTIONS:
    *       TAP the button when the indicator is at the highest!
    * 3) if player decides to play and taps on Play, deduct tickets and hide instructions, then show game container, enable button and indicator moving up and down, player has to tap the button
    * 4) if indicator goes to top, bell goes up and show Win message and 
    * 5) if indicator goes down, bell wont go all the way up, show Lose message
    * 6) if win, give player 5 Blue Tickets and ticket UI
    * 
    * 
    */

    private static CarnivalJailer instance;
    public static CarnivalJailer Instance
    {
        get
        {
            // Lazily found on first access and cached; returns null if no CarnivalJailer is in the
            // scene.
            if (instance == null) //if no instance, find one
            {
                instance = FindObjectOfType(typeof(CarnivalJailer)) as CarnivalJailer;
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }
    [Space(10)]
    [SerializeField] private HighStrikeHammer highStrikeHammer; //to set it active when the game starts
    [SerializeField] private GameObject strengthIndicator;
    [SerializeField] private TextMeshPro winLoseText;
    [SerializeField] private Button hitBtn;
    [SerializeField] public GameObject winVFX;

    [Space(10)]
    [SerializeField] private Transform upperLimitY; //top of the ring
    [SerializeField] private Transform lowerLimitY; //bottom of the ring
    [SerializeField] private Transform minWinLimitY; //bottom of the y axis to ring the bell, if lower, will not ring
    [SerializeField] private Transform halfwayPoint; //the middle point of the striker, the bell goes to a random point between the middle point and original hanging spot point

    [Space(10)]
    [SerializeField] private GameObject movingBell;
    [SerializeField] private Transform bellTopWinLocation; //the top spot of the striker that the bell will hit
    [SerializeField] private Transform bellBottomStartLocation; //original hanging spot of the bell
    [SerializeField] private Transform bellHalfwayLocation; //the middle point of the striker, the bell goes to a random point between the middle point and original hanging spot point


    public override void Start()
    {
        base.Start();
        // Set after base.Start so this value replaces whatever the base class assigned.
        winTicketAmount = 5;
        GameName = "CarnivalGameCarnivalJailer";
        // The interaction action key is the same string as GameName.
        interactionEnabledAction = GameName;

        chatBubble.SetSpeakerName("High Strike Host");
        instructionsContainerUI.SetActive(true);
        gameContainerUI.SetActive(false);
        winLoseText.SetText("");
    }

    public override void InitGame()
    {
        base.InitGame();
        SceneScript.Instance.setDOF(1.5f, false);
    }

    public override void HandleCarnivalTriggerEnter(string param)
    {
        // The passed param is ignored; the base always receives an empty string.
        base.HandleCarnivalTriggerEnter("");
        hostAnim.Play("Idle02");
        chatBubble.Text.SetText("Come and test your might at High Strike!");
        chatBubble.ShowHide(true);
    }

    public override void CancelBtnPressed()
    {
        base.CancelBtnPressed();
        Carnival.Instance.isCurrentlyInGame = false;
        highStrikeHammer.gameObject.SetActive(false);
        StopIndicator();
        ControlsController.Instance.EnableDisableAllPlayerMovementInput(true);
    }

    public override void PlayBtnPressed()
    {
        Debug.Log("play button pressed");
        // Movement is locked before the ticket check, so if DeductTicketCost fails, movement stays
        // locked until CancelBtnPressed re-enables it.
        ControlsController.Instance.EnableDisableAllPlayerMovementInput(false);
        base.PlayBtnPressed();

        //deduct the cost to play
        if (DeductTicketCost(costToPlay, GameName))
        {
            instructionsContainerUI.transform.DOScale(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBack);

            gameContainerUI.SetActive(true);
            // Scale is zeroed first so the pop-in tween always starts from nothing, even if the
            // container was left mid-tween.
            gameContainerUI.transform.localScale = new Vector3(0, 0, 0);
            // GameStart runs only after the 0.5s pop-in completes, so the indicator and hit button
            // are not live while the container is still scaling.
            gameContainerUI.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack).OnComplete(GameStart);
        }
    }

    public void GameStart()
    {
        gameStarted = true;
        Carnival.Instance.isCurrentlyInGame = true;
        highStrikeHammer.resetHammer();
        winLoseText.SetText("");
        ResetAndLoopIndicator();
        // Re-enables the button that HitPressed disabled in the previous round.
        hitBtn.enabled = true;
    }

    private void MoveIndicator()
    {
        // Each climb takes a random 1 to 3 seconds with an InQuad ease, so the indicator speeds up
        // near the top; on reaching the top it snaps back down and loops forever until
        // StopIndicator kills it.
        strengthIndicator.transform.DOMoveY(upperLimitY.position.y, Random.Range(1f, 3f), false).SetEase(Ease.InQuad).OnComplete(ResetAndLoopIndicator);
    }

    private void ResetAndLoopIndicator()
    {
        // Snaps back to the bottom with no tween, so every climb starts from lowerLimitY.
        strengthIndicator.transform.position = lowerLimitY.position;
        MoveIndicator();
    }

    private void StopIndicator()
    {
        // Kills every tween on the indicator's transform, freezing it where it is; its current
        // height is then read as the hit strength.
        strengthIndicator.transform.DOKill();
    }

    public void HitPressed()
    {
        //play the hammer hit animation
        highStrikeHammer.hammerAnim.Play("highStrikeHammer");
        // Disabling the Button component blocks further taps until GameStart enables it again.
        hitBtn.enabled = false; //prevent player from spamming the hit button which will result in weird behaviour
    }

    public override void HammerHitEnd()
    {
        // Stopped first so the height read below is the one at the moment the hammer animation
        // ends, not when the button was tapped.
        StopIndicator();

        //if indicator is below the min threshold y axis, bell doesnt ring
        if (strengthIndicator.transform.position.y >= minWinLimitY.position.y)
        {
            // The bell rises for 0.5s, then falls back over 2s; the fall is chained in OnComplete
            // so it never starts before the rise finishes.
            movingBell.transform.DOMoveY(bellTopWinLocation.position.y, 0.5f, false).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                movingBell.transform.DOMoveY(bellBottomStartLocation.position.y, 2f, false).SetEase(Ease.InQuad);
            });
            winLoseText.SetText("Win");

            // Toggled off then on so the effect restarts even if it is still active from an
            // earlier win.
            winVFX.SetActive(false);
            winVFX.SetActive(true);

            StartCoroutine(EndGame(true));
        }
        else
        {
            //bell will hit a random point between the original hanging point and the top of the striker
            if (strengthIndicator.transform.position.y >= halfwayPoint.position.y)
            {
                // Subtracting 0.25 keeps a losing bell at least 0.25 units below the top, so a
                // loss can never look like the bell rang.
                movingBell.transform.DOMoveY(Random.Range(bellHalfwayLocation.position.y, (bellTopWinLocation.position.y - 0.25f)), 0.5f, false).SetEase(Ease.OutQuad).OnComplete(() => {
                    movingBell.transform.DOMoveY(bellBottomStartLocation.position.y, 2f, false).SetEase(Ease.InQuad);
                });
            }
            else
            {
                // A weak hit sends the bell only somewhere between its hanging spot and the
                // halfway mark.
                movingBell.transform.DOMoveY(Random.Range(bellBottomStartLocation.position.y, bellHalfwayLocation.position.y), 0.5f, false).SetEase(Ease.OutQuad).OnComplete(() => {
                    movingBell.transform.DOMoveY(bellBottomStartLocation.position.y, 2f, false).SetEase(Ease.InQuad);
                });
            }
            winLoseText.SetText("Lose");
            StartCoroutine(EndGame(false));

        }  
    }

    /// <summary>
    /// Waits 2s so the bell animation plays before results; a win adds 3s more while the ticket
    /// popup shows, then the instructions return.
    /// </summary>
    public IEnumerator EndGame(bool isWin)
    {
        yield return new WaitForSeconds(2f);
        if (isWin)
        {
            // Tickets are awarded only after the 2s delay, so stopping this coroutine early skips
            // the award.
            AwardBlueTickets(winTicketAmount);
            CarnivalWinResults.Instance.ShowTicketWon(winTicketAmount, 3f);
            yield return new WaitForSeconds(3f);
        }
        instructionsContainerUI.SetActive(true);
        // A zero-duration tween snaps the instructions back to full size after PlayBtnPressed
        // shrank them to zero.
        instructionsContainerUI.transform.DOScale(new Vector3(1, 1, 1), 0);
        gameContainerUI.transform.DOScale(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InQuad);
        winVFX.SetActive(false);
    }
}

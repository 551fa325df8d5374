using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// High striker game: the indicator's height when the hammer lands decides a win, a partial bell
/// rise or a low one.
/// </summary>
public class HighStriker : CarnivalGame
{
    /*
    * CARNIVAL GAME #2A - CARNIVAL GAME HIGH STRIKER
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

    private static HighStriker instance;
    public static HighStriker Instance
    {
        get
        {
            // Lazily found on first access and cached.
            if (instance == null) //if no instance, find one
            {
                instance = FindObjectOfType(typeof(HighStriker)) as HighStriker;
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
        GameName = "CarnivalGameHighStriker";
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
        // Movement is locked before the ticket check; if DeductTicketCost fails, only
        // CancelBtnPressed unlocks it.
        ControlsController.Instance.EnableDisableAllPlayerMovementInput(false);
        base.PlayBtnPressed();
        
        //deduct the cost to play
        if (DeductTicketCost(costToPlay, GameName))
        {
            instructionsContainerUI.transform.DOScale(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBack);

            gameContainerUI.SetActive(true);
            // Zeroed first so the pop-in always starts from nothing.
            gameContainerUI.transform.localScale = new Vector3(0, 0, 0);
            // The indicator and hit button start only after the 0.5s pop-in finishes.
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
        hitBtn.enabled = true;
    }

    private void MoveIndicator()
    {
        // Random 1 to 3s climb with InQuad ease; OnComplete snaps back and loops until
        // StopIndicator.
        strengthIndicator.transform.DOMoveY(upperLimitY.position.y, Random.Range(1f, 3f), false).SetEase(Ease.InQuad).OnComplete(ResetAndLoopIndicator);
    }

    private void ResetAndLoopIndicator()
    {
        strengthIndicator.transform.position = lowerLimitY.position;
        MoveIndicator();
    }

    private void StopIndicator()
    {
        // Kills all tweens on the indicator, freezing its height for HammerHitEnd to read.
        strengthIndicator.transform.DOKill();
    }

    public void HitPressed()
    {
        //play the hammer hit animation
        highStrikeHammer.hammerAnim.Play("highStrikeHammer");
        // Re-enabled only in GameStart, so one hit per round.
        hitBtn.enabled = false; //prevent player from spamming the hit button which will result in weird behaviour
    }

    public override void HammerHitEnd()
    {
        // Freezes the indicator first so the hit is judged at the height where the animation
        // ended.
        StopIndicator();

        //if indicator is below the min threshold y axis, bell doesnt ring
        if (strengthIndicator.transform.position.y >= minWinLimitY.position.y)
        {
            movingBell.transform.DOMoveY(bellTopWinLocation.position.y, 0.5f, false).SetEase(Ease.OutQuad).OnComplete(() => {
                movingBell.transform.DOMoveY(bellBottomStartLocation.position.y, 2f, false).SetEase(Ease.InQuad);
            });
            winLoseText.SetText("Win");

            // Off then on restarts the effect even if it is still active.
            winVFX.SetActive(false);
            winVFX.SetActive(true);

            StartCoroutine(EndGame(true));
        }
        else
        {
            //bell will hit a random point between the original hanging point and the top of the striker
            if(strengthIndicator.transform.position.y >= halfwayPoint.position.y)
            {
                // The 0.25 margin keeps a losing bell visibly short of the top.
                movingBell.transform.DOMoveY(Random.Range(bellHalfwayLocation.position.y, (bellTopWinLocation.position.y - 0.25f)), 0.5f, false).SetEase(Ease.OutQuad).OnComplete(() => {
                    movingBell.transform.DOMoveY(bellBottomStartLocation.position.y, 2f, false).SetEase(Ease.InQuad);

                });
            }
            else
            {
                movingBell.transform.DOMoveY(Random.Range(bellBottomStartLocation.position.y, bellHalfwayLocation.position.y), 0.5f, false).SetEase(Ease.OutQuad).OnComplete(() => {
                    movingBell.transform.DOMoveY(bellBottomStartLocation.position.y, 2f, false).SetEase(Ease.InQuad);

                });
            }
            winLoseText.SetText("Lose");
            StartCoroutine(EndGame(false));

        }

        
    }

    /// <summary>
    /// 2s for the bell animation, plus 3s for the ticket popup on a win, before the instructions
    /// return.
    /// </summary>
    public IEnumerator EndGame(bool isWin)
    {
        yield return new WaitForSeconds(2f);
        if(isWin)
        {
            AwardBlueTickets(winTicketAmount);
            CarnivalWinResults.Instance.ShowTicketWon(winTicketAmount, 3f);
            yield return new WaitForSeconds(3f);
        }
        instructionsContainerUI.SetActive(true);
        // A zero-duration tween snaps the instructions back to full size.
        instructionsContainerUI.transform.DOScale(new Vector3(1, 1, 1), 0);
        gameContainerUI.transform.DOScale(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InQuad);
        winVFX.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// Hammer visual of a high striker booth; its animation event ends the hit.
/// </summary>
public class HighStrikeHammer : MonoBehaviour
{
    [SerializeField] public Animator hammerAnim;
    [SerializeField] public GameObject hitVFX;
    [SerializeField] public CarnivalGame carnivalGame; // the booth this hammer belongs to

    // Start is called before the first frame update
    void Start()
    {
        // Hidden at start; resetHammer shows it again when a round begins.
        gameObject.SetActive(false);
    }

    public void resetHammer()
    {
        gameObject.SetActive(true);
        hammerAnim.Play("hammerStart");
    }

    /// <summary>
    /// Called from the hammer animation's event; it reports to the booth the hammer belongs to.
    /// </summary>
    public void HammerAnimationEnd()
    {
        carnivalGame.HammerHitEnd();
        hitVFX.SetActive(false);
        // Toggled off then on so the hit effect replays on every strike.
        hitVFX.SetActive(true);
    }
}

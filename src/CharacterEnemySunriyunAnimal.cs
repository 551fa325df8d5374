using System.Collections;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Animal driven by an AIPath toward its target. Its subclasses take the weapon hits and wander;
/// it holds the damage locks, and on death lies down and drops its meat.
/// The animator's int "animation" is 0 idle, 1 walk, 2 run, 4 second idle, 8 death.
/// </summary>
[RequireComponent(typeof(AIPath), typeof(AIDestinationSetter))]
public class CharacterEnemySunriyunAnimal : MonoBehaviour
{
    public float size = 1f;
    [SerializeField] protected int HP = 3;
    [SerializeField] protected float yResetLocation = -10f;
    [SerializeField] protected GameObject hitVFX;
    [SerializeField] protected MeatHunterItemCollectable meatPrefab;
    [SerializeField] protected int meatDropCount = 1;
    [SerializeField] protected float damageLockTime = 0.5f;
    [SerializeField] protected float damageAnimationTime = 0.5f;

    protected AIPath aiChar;
    protected AIDestinationSetter destinationSetter;
    protected Animator animator;
    protected Transform currentTarget;

    public bool isDead { get; protected set; }
    protected bool isDamageLocked;
    protected bool isLockDamageAnimation;
    protected bool runningAway;

    private void Awake()
    {
        aiChar = GetComponent<AIPath>();
        destinationSetter = GetComponent<AIDestinationSetter>();
        animator = GetComponentInChildren<Animator>();
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
    }

    public void Wander(float delay)
    {
        StartCoroutine(RandomMovements(delay));
    }

    protected virtual IEnumerator RandomMovements(float delay)
    {
        yield break;
    }

    public void SetTarget(Transform target)
    {
        currentTarget = target;
        destinationSetter.target = target;
    }

    protected IEnumerator EndDamageAnimation()
    {
        yield return new WaitForSeconds(damageAnimationTime);
        isLockDamageAnimation = false;
    }

    protected IEnumerator DamageLockDelay()
    {
        isDamageLocked = true;
        yield return new WaitForSeconds(damageLockTime);
        isDamageLocked = false;
    }

    protected void ShowHitVFX()
    {
        hitVFX.SetActive(false);
        hitVFX.SetActive(true);
    }

    /// <summary>
    /// The meat lands beside the body, under the same parent, so it goes when the animals' container does.
    /// </summary>
    protected virtual void Death()
    {
        isDead = true;
        aiChar.canMove = false;
        animator.SetInteger("animation", 8);
        for (int i = 0; i < meatDropCount; i++)
        {
            Instantiate(meatPrefab, transform.position + Vector3.up, Quaternion.identity, transform.parent);
        }
    }
}

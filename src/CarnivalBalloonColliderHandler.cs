using Opsive.Shared.Events;
using UnityEngine;

/// <summary>
/// Balloon target: the first reported impact pops it and notifies the owning game once until Init.
/// </summary>
public class CarnivalBalloonColliderHandler : ColliderHandler
{
    [SerializeField] CarnivalGame carnivalGame;
    [SerializeField] GameObject popVFX;
    [SerializeField] MeshRenderer balloonMat;
    [SerializeField] RotateItem rotationItem;
    [SerializeField] BoxCollider boxCollider;

    public void Awake()
    {
        EventHandler.RegisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnImpact);
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnImpact);
    }

    private void OnImpact(float amount, Vector3 position, Vector3 forceDirection, GameObject attacker, object attackerObject, Collider hitCollider)
    {
        // Becoming a trigger lets arrows pass through the popped balloon; it also marks it popped,
        // so further impacts report no more pops.
        if (boxCollider.isTrigger) return;
        boxCollider.isTrigger = true;
        balloonMat.enabled = false;
        popVFX.SetActive(false);
        popVFX.SetActive(true);

        if (carnivalGame)
        {
            carnivalGame.HandleCarnivalTriggerEnter(param: "balloonPopped");
        }
    }

    /// <summary>
    /// Restores a popped balloon to a solid, visible state with a fresh random spin and bounce.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(true);
        balloonMat.enabled = true;
        boxCollider.isTrigger = false;
        popVFX.SetActive(false);
        rotationItem._rotateSpeedY = Random.Range(10, 50);
        rotationItem._bounceSpeed = Random.Range(.5f, 2f);
        rotationItem._bounceLimit = Random.Range(-1f, 1f);
    }
}

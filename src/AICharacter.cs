using Animancer;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Character that walks to its destination setter's target and plays its clips through Animancer.
/// OnTargetReached runs once per arrival.
/// </summary>
[RequireComponent(typeof(AIDestinationSetter))]
public class AICharacter : AIPath
{
    public AIDestinationSetter _DestinationSetter { get; set; }
    protected AnimancerComponent _Animancer { get; set; }

    private void Awake()
    {
        _DestinationSetter = GetComponent<AIDestinationSetter>();
        _Animancer = GetComponent<AnimancerComponent>();
    }

    protected virtual void Start()
    {
    }

    public override void OnTargetReached()
    {
        EventHandler("PatrolStopAtEndComplete");
    }

    protected virtual void EventHandler(string eventName)
    {
    }

    public void Play(ClipTransition clip)
    {
        _Animancer.Play(clip);
    }
}

// Stand-in for UnityEngine.AI.NavMeshAgent: holds its settings (src/ only sets speed). Not the vendor's code.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [field: SerializeField] public float speed { get; set; } = 3.5f;
    }
}

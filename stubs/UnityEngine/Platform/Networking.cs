// Stand-in for UnityEngine.Networking: src/ only imports the namespace; this one type keeps it present. Not the vendor's code.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}

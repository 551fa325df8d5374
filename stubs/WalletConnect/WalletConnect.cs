// Stand-in for WalletConnectSharp (Unity component and core models): no wallet protocol; the wallet sign-in itself is
// done by the AuthenticationKit stand-in. Not the vendor's code.
using UnityEngine;

namespace WalletConnectSharp.Unity
{
    public class WalletConnect : MonoBehaviour
    {
    }
}

namespace WalletConnectSharp.Core.Models
{
    public class ClientMeta
    {
    }
}

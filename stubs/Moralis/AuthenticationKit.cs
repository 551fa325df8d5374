// Stand-in for Moralis' AuthenticationKit (wallet sign-in over WalletConnect): Connect signs in the wallet address
// the host sets (AuthenticationKit.WalletAddress) against the Moralis store and raises OnConnected. Not the vendor's code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MoralisUnity.Kits.AuthenticationKit
{
    public enum AuthenticationKitState
    {
        PreInitialized = 1, Initializing = 2, Initialized = 3, WalletConnecting = 4, WalletConnected = 5,
        WalletSigning = 6, WalletSigned = 7, Disconnecting = 8
    }

    public class AuthenticationKit : MonoBehaviour
    {
        static string walletAddress;
        static readonly List<AuthenticationKit> waiting = new List<AuthenticationKit>();

        static AuthenticationKit() { EngineHost.Resetting += () => { walletAddress = null; waiting.Clear(); }; }

        // The address the (simulated) wallet app approves. Setting it completes a Connect that is waiting for a wallet.
        public static string WalletAddress
        {
            get => walletAddress;
            set
            {
                walletAddress = value;
                if (string.IsNullOrEmpty(value)) return;
                foreach (var kit in waiting.ToArray())
                {
                    waiting.Remove(kit);
                    if (kit != null && kit.State == AuthenticationKitState.WalletConnecting) kit.SignIn();
                }
            }
        }

        public AuthenticationKitState State { get; set; } = AuthenticationKitState.Initialized;
        public UnityEvent OnConnected = new UnityEvent();

        // WalletConnecting until a wallet address is set, then WalletConnected, WalletSigning and WalletSigned with the
        // Moralis user of that address signed in (created when new), then OnConnected.
        public void Connect()
        {
            State = AuthenticationKitState.WalletConnecting;
            if (string.IsNullOrEmpty(walletAddress))
            {
                if (!waiting.Contains(this)) waiting.Add(this);
                Debug.Log("AuthenticationKit: waiting for a wallet to connect");
                return;
            }
            SignIn();
        }

        void SignIn()
        {
            State = AuthenticationKitState.WalletConnected;
            State = AuthenticationKitState.WalletSigning;
            MoralisStore.WalletSignIn(walletAddress);
            State = AuthenticationKitState.WalletSigned;
            OnConnected.Invoke();
        }

        // Drops the wallet session and signs the Moralis user out; the kit is ready to Connect again.
        public void Disconnect()
        {
            waiting.Remove(this);
            State = AuthenticationKitState.Disconnecting;
            Moralis.LogOutAsync();
            State = AuthenticationKitState.Initialized;
        }
    }
}

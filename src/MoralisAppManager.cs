using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MoralisUnity;
using MoralisUnity.Kits.AuthenticationKit;
using MoralisUnity.Platform.Objects;
using UnityEngine;
using WalletConnectSharp.Core.Models;
using WalletConnectSharp.Unity;


/// <summary>
/// Singleton over the authentication kit that holds the signed-in user, the guest flag and the
/// account waiting to be linked to a wallet.
/// </summary>
public class MoralisAppManager : AuthenticationKit
{
    private static MoralisAppManager instance;

    MoralisUser user;

    public bool IsGuest;

    public MoralisUser linkingUser;

    // Set while the create page waits for the wallet; the create page then launches the game.
    public bool creatingAccount;

    /// <summary>
    /// Uses the component already in the scene, or creates a new GameObject carrying one, so
    /// callers never get null.
    /// </summary>
    public static MoralisAppManager Instance {
        // If the instance is null try to find the instance in the scene. else create it
        get{
            if(instance == null)
            {
                instance = FindObjectOfType(typeof(MoralisAppManager)) as MoralisAppManager;

                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    instance = obj.AddComponent<MoralisAppManager>();
                }
            }
            return instance;
        } set => instance = value;}

    protected void Awake()
    {
        // Refreshes the stored user and, unless a link is refused or the create page launches it,
        // launches the game each time a wallet connection completes.
        OnConnected.AddListener(HandleOnConnected);
    }

    /// <summary>
    /// Async void, so callers cannot await it and the user may still be null right after the event
    /// fires.
    /// </summary>
    async void HandleOnConnected()
    {
        user = await Moralis.GetUserAsync();
        IsGuest = false;
        Debug.Log("MoralisAppManager: Connected as " + user.username);
        if (linkingUser != null)
        {
            var results = await FinishLinkingToWallet(user);
            linkingUser = null;
            if (!results.success)
            {
                LoginUI.Instance.ShowLoginWithPasswordPage();
                LoginUI.Instance.SetFeedbackMsg(results.message);
                return;
            }
            user = await Moralis.GetUserAsync();
        }
        if (creatingAccount)
            creatingAccount = false;
        else
            LaunchGame();
    }

    public void SetUser(MoralisUser connectedUser)
    {
        Debug.Log("MoralisAppManager: Connected as " + connectedUser.username);
        user = connectedUser;
    }

    // Returns the user name if loggedin else "Guest" with a random number
    public string GetPlayerDisplayName()
    {
        if (IsLoggedIn())
        {
            return user.username;
        }
        // A new number from 1 to 99999 on every call, so two calls for one guest can differ.
        return "Guest "+UnityEngine.Random.Range(1,100000);
    }
    // Returns the user id if loggedin else "guest"
    public string GetUserId()
    {
        if (IsLoggedIn())
        {
            return user.objectId;
        }
        // Every guest shares this same id.
        return "guest";
    }

    public bool IsValidAccount()
    {
        if (user == null)
            return false;
        Debug.Log("Moralis: " + user.username +", "+user.email);
        // An account without an email counts as invalid even when signed in.
        return (user != null && user.username!=null && user.email != null);
    }

    public async Task<bool> IsSessionValid()
    {
        // No server call is made without a user.
        if (user == null)
            return false;
        return await Moralis.GetClient().Cloud.RunAsync<bool>(
            "User_IsSessionValid",
            new Dictionary<string, object> {
                        { "session", user.sessionToken }
            }
        );
    }

    public bool IsLoggedIn()
    {
        // Only checks that a user is held locally, not that the session is still valid on the
        // server.
        return user != null;

    }

    public async Task LoginAsGuest()
    {
        // Drops any current user first so guest play starts without one.
        if(IsLoggedIn())
        {
            await Logout(false);
        }
        Debug.Log("Wallet: Logging into Game! Please Wait!");
        IsGuest = true;
        LaunchGame();
        Debug.Log("LoginAsGuest");

    }



    public void LoginWithEmail(string username, string password)
    {
        Debug.Log("LoginWithEmail");
    }
    public async Task<bool> LoginWithUsernamePassword(string username, string password)
    {
        Debug.Log("LoginWithUsernamePassword");
        user = await Moralis.LogInAsync(username, password);
        // Replaces the login result with the user the SDK now reports; the state change makes
        // IsConnected true.
        user = await Moralis.GetUserAsync();
        if (user != null)
        {
            State = AuthenticationKitState.WalletSigned;
            IsGuest = false;
            return true;
        }
        return false;
    }

    public async Task Logout(bool quit = false)
    {
        Debug.Log("Logout");
        // Only a signed wallet state is disconnected; the user is cleared either way.
        if (IsConnected())
        {
            Disconnect();
            // hack to wait for the disconnect to come back.
            while (await Moralis.GetUserAsync() != null)
            {
                Debug.Log("Waiting for logout from Moralis");
                await Task.Delay(200);
            }
        }
        user = null;
        if(quit)
            Application.Quit();
    }

    public async Task LinkAccountToWallet(string username, string password)
    {

        Debug.Log("LinkAccountToWallet, " + State.ToString());
        // Kept so FinishLinkingToWallet can link it after the wallet login replaces the current
        // user.
        linkingUser = user;
        if (MoralisAppManager.Instance.IsConnected())
        {
            MoralisAppManager.Instance.Disconnect();
        }

        //For some reason after logging out the walletconnect script needs some time otherwise
        //Future DappChain will throw exception when Login With Wallet is initiated.
        if (State != AuthenticationKitState.Initialized)
        {
            Debug.Log("LinkAccountToWallet, waiting for initialization");
            await Task.Delay(500);
        }
        await MoralisAppManager.Instance.LoginWithWallet();
    }

    public async Task<User_CreateAccountResults> FinishLinkingToWallet(MoralisUser walletUser)
    {

        // Struct fields must be set before the struct can be returned.
        User_CreateAccountResults results;
        results.success = false;
        if (linkingUser != null)
        {
            results = await Moralis.GetClient().Cloud.RunAsync<User_CreateAccountResults>(
                "User_Link",
                new Dictionary<string, object> {
                        { "sourceSession", walletUser.sessionToken },
                        { "targetSession", linkingUser.sessionToken }
                }
            );
        }
        else
        {
            results.success = false;
            // Happens when LinkAccountToWallet was not run first.
            results.message = "No Linking User";
        }
        return results;
    }

    public MoralisUser GetUser()
    {
        return user;
    }

    public bool IsWalletLinked()
    {
        return user != null && !string.IsNullOrEmpty(user.ethAddress);
    }


    public bool IsConnected()
    {
        // Username/password login also sets this state.
        return State == AuthenticationKitState.WalletSigned;
    }

    public WalletConnect GetWalletConnect()
    {
        // Returns null when neither this object nor its children has one.
        return GetComponentInChildren<WalletConnect>(); 
    }


    // Creates or Merges a User account. If wallet is connected then account will be merged with a wallet account
    public async Task<User_CreateAccountResults> CreateNewAccount(string email, string password, string username)
    {
        try
        {
            User_CreateAccountResults results = new User_CreateAccountResults(){success = false, message="not initialized"};
            // With a session the server receives the current user, so the new account is tied to
            // it.
            if (IsLoggedIn())
            {
                results = await Moralis.GetClient().Cloud.RunAsync<User_CreateAccountResults>(
                    "User_CreateNewAccountWithWallet",
                    new Dictionary<string, object> {
                        { "session", user.sessionToken },
                        { "username", username },
                        { "password", password },
                        { "email", email }
                    }
                );
            }
            else
            {
                results = await Moralis.GetClient().Cloud.RunAsync<User_CreateAccountResults>(
                    "User_CreateNewAccount",
                    new Dictionary<string, object> {
                        { "username", username },
                        { "password", password },
                        { "email", email }
                    }
                );
            }
            if (results.success)
            {
                // Only a successful creation replaces the current user.
                user = await Moralis.LogInAsync(username, password);        // login with new account returns a logged in user account. (which on the iOS doesn't have the secondary wallet attached. need Moralis.GetUser
                Debug.Log("Create New Account, logged in as " + user.username);
            }
            return results;
        }
        catch(Exception e)
        {
            Debug.Log("Moralis: Create Account Failed: " + e.Message);
            return new User_CreateAccountResults(){success = false, message=e.Message};
        }
    }
    public async Task LoginWithWallet()
    {
        Debug.Log("LoginWithWallet");
        // Skips Connect when already signed or still initializing.
        if (State != AuthenticationKitState.WalletSigned && State != AuthenticationKitState.PreInitialized && State != AuthenticationKitState.Initializing)
        {
            Debug.Log("LoginWithWallet, initiating connection");
            if (Application.platform == RuntimePlatform.Android)
                LoginUI.Instance.ShowWeb3Android();
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                LoginUI.Instance.ShowWeb3Ios();
            else
                LoginUI.Instance.ShowWeb3QRMenu();
            Connect();
        }
    }


    // This needs to be called once at beginning of game. It needs to be called before instance of something.
    public static async Task InitializeMoralisOnServer()
    {
        string appId = CommandLineOptions.instance().moralis_game_server_appid;
        string serverUrl = "https://game-server.example:2053/server";
        
        Moralis.Start(serverUrl, appId, CommandLineOptions.instance().moralis_game_server_key);
    }

    public void LaunchGame()
    {
        // Loads the lobby through GameModel.
        GameModel.Instance.LoadScene("Lobby");
    }

}

/// <summary>
/// What the account cloud functions answer.
/// </summary>
public struct User_CreateAccountResults
{
    public bool success;
    public string message;
}

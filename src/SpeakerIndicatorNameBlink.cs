using System.Collections;
using Dissonance;
using UnityEngine;
using TMPro;

/// <summary>
/// Enlarges a remote player's name tag while they talk, checking every half second.
/// </summary>
public class SpeakerIndicatorNameBlink : MonoBehaviour
{
    public TextMeshProUGUI playerNameTag { get; set; }
    VoicePlayerState _state;
    IDissonancePlayer _player;

    bool IsSpeaking
    {
        get
        {
            // The local player is never enlarged; a null state counts as silent until
            // FindPlayerState resolves it.
            return _player.Type == NetworkPlayerType.Remote && _state != null && _state.IsSpeaking;
        }
    }

    // All classes that derive from MonoBehaviour can implement an OnEnable method.
    // The OnEnable method will be called whenever an object's Enabled property is changed to True.
    void OnEnable()
    {
        //Find the player and record it in a private variable.  This method is called when
        //your player is instantiated so the player will have been created already.
        _player = GetComponent<IDissonancePlayer>();
        // Coroutines stop in OnDisable, so re-enabling restarts the state search and the speaking
        // poll.
        StartCoroutine(FindPlayerState());
        StartCoroutine(DetectSpeaking());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator FindPlayerState()
    {
        //Wait for the player to become tracked.
        while (!_player.IsTracking)
        {
            yield return null;
        }

        // Polls every frame until the player has joined the voice session and FindPlayer returns a
        // state.
        while (_state == null)
        {
            //Find the player state in the current session using the player name. This will
            //fail if the player has not yet joined the voice session. In that case we'll loop
            //and try again on the next frame
            _state = FindObjectOfType<DissonanceComms>().FindPlayer(_player.PlayerId);
            yield return null;
        }
    }

    private IEnumerator DetectSpeaking()
    {
        // playerNameTag must be assigned before the first tick after 0.5 seconds or the scale
        // change throws.
        while (_player != null)
        {
            // Call every 0.5 seconds
            yield return new WaitForSeconds(0.5f);
            if (IsSpeaking)
            {
                // Increase scale of text
                playerNameTag.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            }
            else
            {
                // Standard scale of text
                playerNameTag.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }
}

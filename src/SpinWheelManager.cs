using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily bonus wheel on the client: spins to the item the server picked and can show the win
/// once it stops.
/// </summary>
public class SpinWheelManager : MonoBehaviour
{
    private static SpinWheelManager instance;
    public static SpinWheelManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SpinWheelManager)) as SpinWheelManager;
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    [SerializeField] private Transform wheel;
    // Tickets won on each item, in the order the items sit around the wheel.
    [SerializeField] private List<uint> itemRewards = new List<uint>() { 5, 10, 25, 50, 100, 250, 15, 20 };
    [SerializeField] private float spinDuration = 5f;
    [SerializeField] private int fullTurns = 5;

    public bool ShowWinAfterDoneSpin { get; set; }
    private bool isSpinning;

    public int ItemCount => itemRewards.Count;

    public bool IsWheelSpinning()
    {
        return isSpinning;
    }

    public uint GetItemRewards(int item)
    {
        return itemRewards[item];
    }

    public void ClientSpin(int item)
    {
        StartCoroutine(Spin(item));
    }

    IEnumerator Spin(int item)
    {
        isSpinning = true;
        float itemAngle = item * 360f / itemRewards.Count;
        float startAngle = wheel.localEulerAngles.z;
        float endAngle = fullTurns * 360f + itemAngle;
        float elapsed = 0f;
        while (elapsed < spinDuration)
        {
            elapsed += Time.deltaTime;
            // Eases out so the wheel slows down onto the item.
            float t = 1f - Mathf.Pow(1f - Mathf.Clamp01(elapsed / spinDuration), 3f);
            wheel.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(startAngle, endAngle, t));
            yield return null;
        }
        wheel.localEulerAngles = new Vector3(0, 0, itemAngle);
        isSpinning = false;

        if (ShowWinAfterDoneSpin)
        {
            ShowWinAfterDoneSpin = false;
            GameMessageUI.Instance.SetText("You won " + GetItemRewards(item) + " tickets!", 5f);
        }
    }
}

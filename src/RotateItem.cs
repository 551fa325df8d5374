using UnityEngine;

/// <summary>
/// Spins its object about Y and bobs it up and down around where it started.
/// </summary>
public class RotateItem : MonoBehaviour
{
    public float _rotateSpeedY = 30f;
    public float _bounceSpeed = 1f;
    public float _bounceLimit = 0.5f;

    private Vector3 startPosition;

    void Start()
    {
        startPosition = transform.localPosition;
    }

    void Update()
    {
        transform.Rotate(0, _rotateSpeedY * Time.deltaTime, 0);
        transform.localPosition = startPosition + Vector3.up * Mathf.Sin(Time.time * _bounceSpeed) * _bounceLimit;
    }
}

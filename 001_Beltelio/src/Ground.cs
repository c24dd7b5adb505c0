/*
 * A component holding only serialized inspector values: the hitSeName string and the seVolumeBase,
 * seVolumeFactor and sePitchFactor floats.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    [SerializeField]
    private string hitSeName;
    [SerializeField]
    private float seVolumeBase;
    [SerializeField]
    private float seVolumeFactor;
    [SerializeField]
    private float sePitchFactor;
}

/*
 * Sets a camera's background color from serialized values, only when the flag is on.
 */
using UnityEngine;

public class EnvScene : MonoBehaviour
{
    [SerializeField]
    private bool useBackgroundColor;
    [SerializeField]
    private Color backgroundColor;

    public void Apply(Camera camera)
    {
        if (useBackgroundColor)
        {
            camera.backgroundColor = backgroundColor;
        }
    }
}

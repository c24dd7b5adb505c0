using UnityEngine;

public class EnvScene : MonoBehaviour
{
    [SerializeField]
    private bool useBackgroundColor;
    [SerializeField]
    private Color backgroundColor;
}

using UnityEngine;

public class ScreenRotationToggle : MonoBehaviour
{
}

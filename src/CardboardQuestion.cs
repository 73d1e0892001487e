using UnityEngine;

public class CardboardQuestion : MonoBehaviour
{
}

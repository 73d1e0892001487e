using UnityEngine;

public class LanguageSelector : MonoBehaviour
{
}

using UnityEngine;

public class lanroLia_VideoObjectClick : MonoBehaviour
{
}

using UnityEngine;

public class lanroLia_VideoControllManager : MonoBehaviour
{
}

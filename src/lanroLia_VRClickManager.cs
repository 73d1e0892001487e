using UnityEngine;

public class lanroLia_VRClickManager : MonoBehaviour
{
}

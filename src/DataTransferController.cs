using UnityEngine;

public class DataTransferController : MonoBehaviour
{
}

using UnityEngine;

namespace Evtelio.QRCode
{
    public class QRCodeController : MonoBehaviour
    {
    }
}

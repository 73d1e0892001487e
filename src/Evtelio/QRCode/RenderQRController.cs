using UnityEngine;

namespace Evtelio.QRCode
{
    public class RenderQRController : MonoBehaviour
    {
    }
}

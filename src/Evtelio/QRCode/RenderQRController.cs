using System;
using Services.VO;
using UnityEngine;

namespace Evtelio.QRCode
{
    /// <summary>
    /// Renders a voucher's ticket with its QR code into renderTexture and raises renderReady when
    /// the texture is done. There is no renderer here: the texture holds the QR code's pixels.
    /// </summary>
    public class RenderQRController : MonoBehaviour
    {
        public event EventHandler renderReady;

        public RenderTexture renderTexture { get; private set; }

        public void renderVoucher(VoucherVO voucher, Texture2D qrCode)
        {
            renderTexture = new RenderTexture(qrCode.width, qrCode.height, 24);
            Graphics.Blit(qrCode, renderTexture);
            if (renderReady != null)
            {
                renderReady(this, EventArgs.Empty);
            }
        }
    }
}

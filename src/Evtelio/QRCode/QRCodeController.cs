using UnityEngine;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace Evtelio.QRCode
{
    /// <summary>
    /// Encodes a text into a square QR code texture through ZXing.
    /// </summary>
    public class QRCodeController : MonoBehaviour
    {
        /// <summary>
        /// The part of the code's width that a logo in its middle may cover; a code with a logo
        /// ratio above 0 is encoded with the highest error correction so it stays readable.
        /// </summary>
        public float e_EmbedLogoRatio = 0.2f;

        public Texture2D Encode(string content, int size, int margin = 0, float logoRatio = 0f, Color? background = null, Color? foreground = null)
        {
            var options = new QrCodeEncodingOptions { Width = size, Height = size, Margin = margin, ErrorCorrection = logoRatio > 0f ? ErrorCorrectionLevel.H : ErrorCorrectionLevel.M };
            var matrix = new QRCodeWriter().encode(content, BarcodeFormat.QR_CODE, size, size, options.Hints);

            var texture = new Texture2D(matrix.Width, matrix.Height);
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    // Texture rows count from the bottom, the matrix rows from the top.
                    texture.SetPixel(x, matrix.Height - 1 - y, matrix[x, y] ? foreground ?? Color.black : background ?? Color.white);
                }
            }
            texture.Apply();
            return texture;
        }
    }
}

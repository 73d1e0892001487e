using System;
using System.Text;

namespace Services.Utils.JWT
{
    /// <summary>
    /// The JSON web token the requests send as apikey: the app's name and the time it was issued,
    /// unsigned.
    /// </summary>
    public class JsonTokenProvider
    {
        public string Token
        {
            get
            {
                string header = Encode("{\"alg\":\"none\",\"typ\":\"JWT\"}");
                string payload = Encode("{\"iss\":\"" + UnityEngine.Application.productName + "\",\"iat\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}");
                return header + "." + payload + ".";
            }
        }

        private static string Encode(string json)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}

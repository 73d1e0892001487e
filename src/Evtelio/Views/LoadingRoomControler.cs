/*
 * Start deactivates and destroys the loading room right away. When the fade path runs, it lowers
 * the sphere material's alpha and the canvas group's alpha together over fadeOutTime seconds. It
 * then removes the object and starts the intro.
 */
using UnityEngine;
using Evtelio.Utils;
using UnityEngine.UI;
using System.Collections;
using System.Net.NetworkInformation;
using Evtelio;
using Evtelio.UI;
using UnityEngine.SceneManagement;

namespace Evtelio.Views
{
    public class LoadingRoomControler : MonoBehaviour
    {
        [SerializeField]
        private IntroController intro;

        [SerializeField]
        private CanvasGroup canvas;

        [SerializeField]
        private MeshRenderer sphereRender;

        private Material sphereMat;

        private const float fadeOutTime = 3f;

        // Use this for initialization
        void Start()
        {
            // LoadingRoom will only be activated once when app is been started. Destroy the LoadingRoom and deactivate it after the first load...:
            this.gameObject.SetActive(false);
            Destroy(this.gameObject);
        }

        private void fadeOut()
        {
            StartCoroutine(Fade(fadeOutTime));
        }

        private IEnumerator Fade(float aTime)
        {
            // t grows by deltaTime / 3 each frame, so it reaches 1 after about three seconds; at t
            // = 0.5 both alphas are 0.5.
            for (float t = 0f; t < 1.0f; t += Time.deltaTime / aTime)
            {
                Color newColor = sphereMat.color;
                var val = Mathf.Lerp(1.0f, 0.0f, t);
                newColor.a = val;
                sphereMat.color = newColor;
                this.canvas.alpha = val;

                yield return null;
            }
            gameObject.SetActive(false);
            Destroy(this.gameObject);
            // Unity destroys the object only at the end of the frame, so this call still runs.
            this.intro.StartIntro();
        }
    }
}

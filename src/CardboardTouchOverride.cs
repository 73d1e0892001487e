/*
 * Turns a mono camera with the device gyroscope and lets a touch drag take over panning.
 * StartOverrride stops gyro steering and records the pointer and camera angles, after which each
 * Overriding call sets the camera from the drag distance. ActivateGyro hands control back to the
 * gyroscope, and BackToHeadtracking eases the pitch to level over one second.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Calladex;

/// <summary>
/// Cardboard behaviour to provide touch panning.
/// </summary>
public class CardboardTouchOverride : MonoBehaviour {

    Vector3 mouseStartPoint;
    public GameObject ActivateGyroUi;
	Vector3 startRotation;
	public lanroLia_UITimeSlider timeSlider2D;

	[SerializeField] Camera MonoCamera;

    bool useGyro;


    public CardboardTouchOverride () {
    }

    void OnDisable () {
        Input.gyro.enabled = false;
        RemoteLog.Log ("Information", "Deactivate manual gyro haendling");
    }

	void Update () {   

        // Each frame applies the gyroscope's unbiased rotation rate, with x and y negated, as an
        // incremental rotation.
        if (useGyro) {
			MonoCamera.transform.Rotate (-Input.gyro.rotationRateUnbiased.x,-Input.gyro.rotationRateUnbiased.y,Input.gyro.rotationRateUnbiased.z);
        }

	}    	

    void OnEnable () {
        Input.gyro.enabled = true;
        mouseStartPoint = Vector3.zero;
        startRotation = Vector3.zero;
        MonoCamera.transform.rotation = Quaternion.identity;
        RemoteLog.Log ("Information", "Activate manual gyro haendling");
        ActivateGyro ();
    }

    public void Overriding () {
        Vector2 pos = Vector2.zero;
        pos.x = (Input.mousePosition.x - mouseStartPoint.x) / Screen.width;
        pos.y = (Input.mousePosition.y - mouseStartPoint.y) / Screen.height;

        // Drag distance is a fraction of the screen, so a full screen width or height turns the
        // camera by 100 degrees.
        float xRotate = pos.y * -100f % 360;
        float yRotate = pos.x * -100f % 360;

        // dline is the pitch this drag would produce, and the branches hold it to plus or minus
        // 80, with 180 to 280 treated as the wrapped negative side. Example: start pitch 0 and a
        // drag up one full height give xRotate -100 and dline 100, so xRotate becomes -80 and the
        // pitch 80.
        float dline = (startRotation.x - xRotate) % 360;

        if (dline > 80f && dline < 180f) {
            xRotate = (startRotation.x - 80f) % 360;
        } else if (dline < -80f) {
            xRotate = (startRotation.x + 80f) % 360;
        } else if(dline >= 180f && dline < 280f) {
			xRotate = (startRotation.x - 280f) % 360;
		}

		MonoCamera.transform.localRotation = Quaternion.Euler ((startRotation.x - xRotate) % 360,(startRotation.y + yRotate) % 360,0);
    }

    public void StartOverrride () {
        StopCoroutine ("BackToHeadtracking");
        mouseStartPoint = Input.mousePosition;
        useGyro = false;
		startRotation = MonoCamera.transform.localRotation.eulerAngles;

		// Mapping x into -180..180 and clamping it to 80 either way puts the start pitch inside
		// the range Overriding enforces.
		if (startRotation.x > 180)
			startRotation.x -= 360;

        if (startRotation.x > 80f) {
            startRotation.x = 80f;
        } else if (startRotation.x < -80f) {
            startRotation.x = -80f;
        }

		MonoCamera.transform.localRotation = Quaternion.Euler ( startRotation.x, startRotation.y, 0f);

        if(SystemInfo.supportsGyroscope) {
            ActivateGyroUi.SetActive (true);
        }
    }

    public void ActivateGyro () {
        if (SystemInfo.supportsGyroscope) {
            useGyro = true;
            ActivateGyroUi.SetActive (false);
        } else {
            useGyro = false;
            ActivateGyroUi.SetActive (false);
        }
    }

    /** \brief Backto Headtracking doing a smoothie animation */
	IEnumerator BackToHeadtracking () {
		
        Vector3 oEuler = transform.localRotation.eulerAngles;
        Vector3 wEuler = transform.localRotation.eulerAngles;
        wEuler.x = 0f;
        // eulerAngles reports x in 0..360, so 355 becomes -5 and the pitch levels the short way.
        if (oEuler.x > 180)
            oEuler.x -= 360;

        // Frame time divided by 1 makes the ease last about one second.
        for (float t = 0.0f; t <= 1.0f; t += Time.deltaTime / 1f) {
            MonoCamera.transform.localRotation = Quaternion.Euler (Vector3.Lerp (oEuler, wEuler, t));
            yield return null;
        }

        MonoCamera.transform.localRotation = Quaternion.Euler (wEuler);
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


//To fix problems when fading out the vr cursor then fade out, point in direction and fade it in after the fade out is complete when in vr mode 

public class lanroLia_PanelControlLite : MonoBehaviour {

    private bool isFadedIn = false;
	public bool IsFadedIn
	{
		get {
			return isFadedIn;
		}
		set {
			isFadedIn = value;
		}

	}

    /// <summary>
    /// It is found once in Awake and used for placing and facing the panel; if none exists, fadeIn
    /// throws.
    /// </summary>
    private lanroLia_CameraForwardCardboard cameraForwardCardboad; //helps to dterminate which way to look at the camera
    public bool alwaysLookAtTheCamera = false;
    public Transform useThisTransformForLookAt;
    // This is where we are going to cach all the materials and there values
    // Dictionary is fast enugh for that
    private Dictionary<UnityEngine.Object, float> allMaterialsAndFadeValues = new Dictionary<UnityEngine.Object, float>();

    private Collider[] allColliders;
    public bool enableAndDisableColliderInCaseOfFadeCrosshairProblem;
    public lanroLia_VRClickManager vrClickManager;
    public float customDistance = 4f;
    public float customHeight = -3f;
    public GameObject GvrControllerPointer;

    void Awake()
    {
        //Collect all materials and fade values
        //During this iteration all materials will get their alpha to appropriate 0f or 1f to fade them in
        //NOTE: It is important to initialize the materials and dump the fade values and assign them here in 
        //Awake because the images are fully initialized at the beginning
        //Dont start the Dump Coroutine in Awake because it is still creeping up onto the screen for some reason
        collectAllMaterialsAndFadeValues();

        //fading out because all renderers are opaque and visible at this point
        fadeOutInstant();

        //getting all colliders to activate the items interacte with triggers etc in this object hierarchie
        allColliders = GetComponentsInChildren<Collider>();

        // The search takes whatever matching object is found first in the scene.
        cameraForwardCardboad = FindObjectOfType<lanroLia_CameraForwardCardboard>();
    }


    private void Update()
    {
        // Facing the camera every frame happens only while faded in and only when the flag is set.
        if (isFadedIn && alwaysLookAtTheCamera) rotateObjectToCamera();
    }

    private void collectAllMaterialsAndFadeValues()
    {
        //Take controle over self and attached childs
        //Canvas Image
        Graphic graphic = this.GetComponent<UnityEngine.UI.Graphic>();
        // The key check skips a graphic found twice, since GetComponentsInChildren also returns
        // this object's own transform.
        if (graphic != null && !allMaterialsAndFadeValues.ContainsKey(graphic))
        {
            //now this is the fade value after the process has come to an end
            allMaterialsAndFadeValues.Add(graphic, graphic.color.a);
        }

        //collect all childs graphics
        Transform[] transforms = this.GetComponentsInChildren<Transform>();
        foreach (Transform trans in transforms)
        {
            graphic = trans.GetComponent<UnityEngine.UI.Graphic>();
            if (graphic != null && !allMaterialsAndFadeValues.ContainsKey(graphic))
            {
                allMaterialsAndFadeValues.Add(graphic, graphic.color.a);
            }
        }

        //Take controle over renderer
        Renderer renderer = this.GetComponent<Renderer>();
        if (renderer != null && !allMaterialsAndFadeValues.ContainsKey(renderer.material))
        {
            //now this is the fade value after the process has come to an end
            allMaterialsAndFadeValues.Add(renderer.material, renderer.material.color.a);
        }

        //collect all childs renderer
        Transform[] transforms_r = this.GetComponentsInChildren<Transform>();
        foreach (Transform trans in transforms_r)
        {
            renderer = trans.GetComponent<UnityEngine.Renderer>();
            if (renderer != null && !allMaterialsAndFadeValues.ContainsKey(renderer.material))
            {
                allMaterialsAndFadeValues.Add(renderer.material, renderer.material.color.a);
            }
        }
    }

    IEnumerator Fade(bool thisIsAFadeIn)
    {

        //Speed is all day

        float time = 3f;

        //Oh, thats DAMN simple calculations for an startvalue
        float alpha = thisIsAFadeIn ? 0f : 1f;

        //Oh, now i need to increase and decrease the value over time with calculation in the while bullet
        //Thus i need the time stable multiplier
        float status = thisIsAFadeIn ? 1 : -1;

        //enable or disable the colliders together with the fade
        if (enableAndDisableColliderInCaseOfFadeCrosshairProblem)
        {
            foreach (Collider c in allColliders)
            {
                // Colliders follow the fade direction at its start, so a fading-out panel stops
                // taking raycasts at once.
                c.enabled = thisIsAFadeIn;
            }
        }

        //also deactivate the gvr ray if we are in vr mode and hide away the ray
        //enabled cant be used, also this code boosts the performance with raytracing
        if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Daydream && GvrControllerPointer != null)
        {
            // The pointer is switched on and off with SetActive and only in Daydream mode; the
            // other modes leave it untouched.
            GvrControllerPointer.SetActive(thisIsAFadeIn);
        }

        while ((thisIsAFadeIn && alpha <= 1f) || (!thisIsAFadeIn && alpha >= 0f))
        {

            //Lets see the articifial complexity, exspectially from the assumption of already mixed alpha values in the inspector
            alpha = alpha + Time.deltaTime * time * status;

            foreach (KeyValuePair<UnityEngine.Object, float> keyVal in allMaterialsAndFadeValues)
            {
                //Do only if the inspector alpha was not getting lower than the fading currently
                if (alpha <= keyVal.Value)
                {

                    //Now check what kind of material we use, personally i dont like non generic non meta-context code :P
                    if (keyVal.Key is Graphic)
                    {
                        //we need the base class graphic, work on the component
                        Graphic thisImage = (Graphic)keyVal.Key;
                        Color col = thisImage.color;
                        col.a = alpha;

                        thisImage.color = col;
                    }

                    if (keyVal.Key.GetType() == typeof(UnityEngine.Material))
                    {
                        //Yes this is the easy task
                        Material thisMaterial = (Material)keyVal.Key;

                        //Name the values like a human being, not like a higher mind :)
                        Color col = thisMaterial.color;
                        col.a = alpha;

                        thisMaterial.color = col;
                    }
                }
            }

            //this is like "if frame finished do that"
            yield return null;
        }

        if (!thisIsAFadeIn)
        {
            gameObject.SetActive(false);
            IsFadedIn = false;

            // The crosshair is faded out only after the panel is hidden, and only in Oculus mode.
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus && vrClickManager != null)
            {
                //Must be forced, otherwise time calculations will damage the crosshair logic
                vrClickManager.ForceFadeOutCrosshair();
            }
        }

    }

    public void fadeIn()
    {
        //do backup rotation
        gameObject.SetActive(true);
        // Position and rotation are reset first so the up vector used below is the world up rather
        // than a previous tilt.
        transform.position = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        Quaternion origRotation = transform.localRotation;

        //Update the randomly changed rotation
        transform.position = cameraForwardCardboad.transform.position + cameraForwardCardboad.transform.forward * customDistance + transform.up * customHeight;
        rotateObjectToCamera();

        StopCoroutine("Fade");
        StartCoroutine("Fade", true);
        IsFadedIn = true;
    }

    public void rotateObjectToCamera()
    {

        Transform rotateObject = transform;
        if (useThisTransformForLookAt != null) rotateObject = useThisTransformForLookAt;

        rotateObject.LookAt(cameraForwardCardboad.transform);
        // LookAt points the forward axis at the camera; the 180 degree turn makes the front of the
        // UI face the viewer.
        rotateObject.Rotate(new Vector3(0, 180, 0), Space.Self);
    }

    public void fadeOut()
    {
        if (gameObject.activeInHierarchy)
        {
            StopCoroutine("Fade");
            StartCoroutine("Fade", false);
        }
    }

    public void fadeOutInstant()
    {
        //no fading, just fast
        isFadedIn = false;
        //Now check what kind of material we use, personally i dont like non generic non meta-context code :P
        foreach (KeyValuePair<UnityEngine.Object, float> keyVal in allMaterialsAndFadeValues)
        {
            if (keyVal.Key is Graphic)
            {
                //we need the base class graphic, work on the component
                Graphic thisImage = (Graphic)keyVal.Key;
                Color col = thisImage.color;
                col.a = 0f;

                thisImage.color = col;
            }

            if (keyVal.Key.GetType() == typeof(Material))
            {
                //Yes this is the easy task
                Material thisMaterial = (Material)keyVal.Key;

                //Name the values like a human being, not like a higher mind :)
                Color col = thisMaterial.color;
                col.a = 0f;

                thisMaterial.color = col;
            }
        }

        //Hide damn it!
        gameObject.SetActive(false);
    }

    public void updateSingleAlphaValueGraphic(Graphic r)
    {
        allMaterialsAndFadeValues[r] = r.color.a;
    }
}

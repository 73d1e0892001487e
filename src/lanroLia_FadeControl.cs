using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


//To fix problems when fading out the vr cursor then fade out, point in direction and fade it in after the fade out is complete when in vr mode 

public class lanroLia_FadeControl : MonoBehaviour {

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

	// This is where we are going to cach all the materials and there values
	// Dictionary is fast enugh for that
	private Dictionary<UnityEngine.Object, float> allMaterialsAndFadeValues = new Dictionary<UnityEngine.Object, float>();

	
	void Awake()
	{
		//Collect all materials and fade values
		//During this iteration all materials will get their alpha to appropriate 0f or 1f to fade them in
		//NOTE: It is important to initialize the materials and dump the fade values and assign them here in 
		//Awake because the images are fully initialized at the beginning
		//Dont start the Dump Coroutine in Awake because it is still creeping up onto the screen for some reason
		collectAllMaterialsAndFadeValues ();
	}
	

	// Use this for initialization
	void Start () {

		//fading out because all renderers are opaque and visible at this point
		fadeOutInstant ();
	}

	public void toggleFadeIn()
	{
		if (isFadedIn)
		{
			fadeOut();
		} else
		{
			if (!gameObject.activeSelf)
			{
				
				gameObject.SetActive(true);
				// The short delay gives the newly activated object a moment before its fade
				// coroutine starts.
				Invoke("fadeIn", 0.05f);
			} else
			{
				fadeIn();
			}
		}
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
		// Reading renderer.material makes an instance copy for this renderer, so the fade changes
		// only this object.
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

	IEnumerator Fade(bool thisIsAFadeIn) {

		// At a rate of 3 per second a full fade takes about one third of a second.
		float time = 3f;
		float alpha = thisIsAFadeIn ? 0f : 1f;
		float status = thisIsAFadeIn ? 1 : -1;

		// The loop stops once alpha passes 1 or drops below 0, so the last frame may write a value
		// slightly outside the range.
		while ((thisIsAFadeIn && alpha <= 1f) || (!thisIsAFadeIn && alpha >= 0f)) {
			//Lets see the articifial complexity, exspectially from the assumption of already mixed alpha values in the inspector
			alpha = alpha + Time.deltaTime * time * status;
            
			foreach (KeyValuePair<UnityEngine.Object, float> keyVal in allMaterialsAndFadeValues)
			{
				//Do only if the inspector alpha was not getting lower than the fading currently
				if (alpha <= keyVal.Value) {
					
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
		
		if (!thisIsAFadeIn )
        {
            // The object is disabled only after a fade-out, so it must be active again before any
            // fade-in can run.
            gameObject.SetActive(false);
            IsFadedIn = false;
        }
        
	}

	public void fadeIn() {
		// The fade is started by name, so stopping that name ends a running fade first.
		StopCoroutine("Fade");
		StartCoroutine ("Fade", true);
		IsFadedIn = true;
	}

	public void fadeOut() {
        // Coroutines cannot start on an inactive object, so fading out an already hidden object
        // does nothing.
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
		gameObject.SetActive (false);
	}

	public void updateSingleAlphaValueGraphic(Graphic r)
    {
		// The stored value is the ceiling for this graphic's fade-in, so call this after changing
		// its alpha on purpose.
		allMaterialsAndFadeValues[r] = r.color.a;
    }
}

/*
 * Fades a copy of the skybox material's _Color1 and _Color2 toward the ground and sky colors of
 * the current mood. Each OnLevelChanged from ProgressTracker moves the mood through day, noon and
 * night, then back to day. moodsColors is read by index 0, 1 and 2 in enum order, so it needs at
 * least three entries in that order. When both colors match after a change, the reflection probe
 * is rendered once so reflections pick up the new sky.
 */
using System.Collections.Generic;
using UnityEngine;

public class skyTransitionController : MonoBehaviour {

	public static skyTransitionController instance;

	public mood moods;
	public List<moodColors> moodsColors;
	public Material skyMaterial;
    public ReflectionProbe rp;

	public bool transitioning;
	public bool transitionCompleted;
	public float transitionSpeed = 0.5f;

    [System.Serializable]
    public class moodColors
    {
        public string moodName;
        [Space(5)]
        public Color groundColor;
        public Color skyColor;
    }

    public enum mood
    {
        day,
        noon,
        night
    }

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
        // Instantiate gives a separate material, so the color changes below go to the copy now
        // assigned to RenderSettings and not to the original skybox asset.
        var newSkyMat = Instantiate(RenderSettings.skybox);
        skyMaterial = newSkyMat;
        RenderSettings.skybox = skyMaterial;

        ProgressTracker.instance.OnLevelChanged += changeMood;
	}

    void OnDestroy()
    {
        ProgressTracker.instance.OnLevelChanged -= changeMood;
    }

    // Update is called once per frame
    void Update () {
		
		// The check uses the colors as they stand before this frame's lerp.
		Color checkColor1 = skyMaterial.GetColor("_Color1");
		Color checkColor2 = skyMaterial.GetColor("_Color2");


		switch(moods){
			case mood.day:
			//if the shader values already match the target values, do not transition. otherwise do.
			if( checkColor1.IsEqualTo( moodsColors[0].groundColor) && checkColor2.IsEqualTo( moodsColors[0].skyColor) ){
                        // The two flags make RenderProbe fire once per transition; at startup both
                        // are false, so a sky that already matches renders nothing.
                        if (!transitionCompleted && transitioning){
                            transitioning = false;
                            transitionCompleted = true;
                            rp.RenderProbe();
                        }
				}
			else{
				// Any mismatch marks a transition as running, which lets the match branch render
				// the probe later.
				transitioning = true;
				transitionCompleted = false;
				}

			// A fixed t each frame closes the same share of the remaining gap every frame: with
			// 0.5 the gap is 1/2, 1/4 and 1/8 of the original after one, two and three frames.
			skyMaterial.SetColor("_Color1", Color.Lerp(skyMaterial.GetColor("_Color1"), moodsColors[0].groundColor, transitionSpeed));
            skyMaterial.SetColor("_Color2", Color.Lerp(skyMaterial.GetColor("_Color2"), moodsColors[0].skyColor, transitionSpeed));
					break;
			case mood.noon:
                            // Same logic as day, using the entry at index 1.
                            if (checkColor1.IsEqualTo(moodsColors[1].groundColor) &&
                                checkColor2.IsEqualTo(moodsColors[1].skyColor))
                            {
                                if (!transitionCompleted && transitioning)
                                {
                                    transitioning = false;
                                    transitionCompleted = true;
                                    rp.RenderProbe();
                                }
                            }
                            else
                            {
                                transitioning = true;
                                transitionCompleted = false;
                            }

            skyMaterial.SetColor("_Color1", Color.Lerp(skyMaterial.GetColor("_Color1"), moodsColors[1].groundColor, transitionSpeed));
            skyMaterial.SetColor("_Color2", Color.Lerp(skyMaterial.GetColor("_Color2"), moodsColors[1].skyColor, transitionSpeed));
					break;
			case mood.night:
                            // Same logic again, using the entry at index 2.
                            if (checkColor1.IsEqualTo(moodsColors[2].groundColor) &&
                                checkColor2.IsEqualTo(moodsColors[2].skyColor))
                            {
                                if (!transitionCompleted && transitioning)
                                {
                                    transitioning = false;
                                    transitionCompleted = true;
                                    rp.RenderProbe();
                                }
                            }
                            else
                            {
                                transitioning = true;
                                transitionCompleted = false;
                            }

                            skyMaterial.SetColor("_Color1", Color.Lerp(skyMaterial.GetColor("_Color1"), moodsColors[2].groundColor, transitionSpeed));
            skyMaterial.SetColor("_Color2", Color.Lerp(skyMaterial.GetColor("_Color2"), moodsColors[2].skyColor, transitionSpeed));
					break;
		}
	}

	/// <summary>
	/// Moves one step around the cycle per call, so three level changes bring day back.
	/// </summary>
	void changeMood(){
		if(moods == mood.day){
			moods = mood.noon;
		}else if(moods == mood.noon){
			moods = mood.night;
        }else
        {
            moods = mood.day;
        }

	}
}

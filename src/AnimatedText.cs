/*
 * Spawns a text label over one reel symbol and tracks it by a payline key in GameController's
 * animatedTexts dictionary. CreateAnimatedText instantiates the prefab under a matching UI camera,
 * maps the symbol's reel-camera position into that camera's space and leaves the label hidden.
 * Show then activates it at that position, and Reset destroys it and frees its key.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (UILabel))]
public class AnimatedText : MonoBehaviour
{

	public const string MULTIPLIER = "1";
	public const string FREE_SPINS = "2";
	public const string COINS = "3";

	int index = -1;
	int PaylineIndex;
	float speed;
	Camera defaultCamera;
	Vector3 from, target;
	bool startAnim;
	System.Action callBack;
	float offsetDistance;
	Camera targetCamera;
	float distanceOffset;
	UILabel uiLabel;
	/// <summary>
	/// Returns null, after logging an error, when no camera matches. index selects the symbol
	/// position in ReelSpinningManager.visibleSymbolsPosition.
	/// </summary>
	public static AnimatedText CreateAnimatedText (string text, int index, string type, int paylineNo = -1)
	{
		Vector3 pos = ReelSpinningManager.visibleSymbolsPosition [index];
		Camera defaultCamera = GameObject.Find ("ReelCamera").camera;
		Camera targetCamera = null;
		foreach (Camera cam in Camera.allCameras) {
			// The mask must equal exactly bit 5 plus bit 12 or bit 5 alone, so a camera with any
			// further layer is skipped. The first match in Camera.allCameras order is used.
			if (cam.cullingMask == (1 << 5) + (1 << 12) || cam.cullingMask == (1 << 5)) {
				targetCamera = cam;
				break;
			}
		}
		if (targetCamera != null) {
			Object resource = Resources.Load ("AnimatedText/AnimatedText", typeof(GameObject));
			GameObject animatedText = NGUITools.AddChild (targetCamera.gameObject, resource);
			animatedText.transform.name = "AnimatedText";
		    AnimatedText animatedTextScript = animatedText.GetComponent<AnimatedText> ();
            animatedTextScript.index = index;
            // Without a payline number the first free key from the current count on is used.
            if (paylineNo == -1)
            {
                // Example: with keys 0, 2 and 3 the count is 3, which is taken, so the loop
                // settles on 4.
                paylineNo = GameController.ControllerInstance.animatedTexts.Count;
                while (GameController.ControllerInstance.animatedTexts.ContainsKey(paylineNo))
                    paylineNo++;
            }
			animatedTextScript.PaylineIndex = paylineNo;
			// Dictionary.Add throws if an explicitly passed paylineNo is already registered.
			GameController.ControllerInstance.animatedTexts.Add (paylineNo, animatedTextScript);
			// Going through screen coordinates keeps the label over the same on-screen symbol when
			// the reel and UI cameras differ.
			if (defaultCamera != targetCamera) {
				Vector3 posOnScreen = defaultCamera.WorldToScreenPoint (pos);
                pos = targetCamera.ScreenToWorldPoint (posOnScreen);
            }
			animatedTextScript.uiLabel = animatedTextScript.GetComponent<UILabel> ();
			animatedTextScript.uiLabel.text = text;
			animatedTextScript.gameObject.SetActive (false);
            animatedTextScript.SetTargets(pos, pos);
			return animatedTextScript;
		} else {
			Debug.LogError ("Camera not found");
			return null;
		}
	}

	void Start(){
		uiLabel = GetComponent<UILabel> ();
	}
	void SetTargets(Vector3 from, Vector3 target){
		this.from = from;
		this.target = target;
	}
	
	public void Show ()
	{
        gameObject.SetActive (true);
        	transform.position = from;

	}
	public void Reset ()
	{
		// Destroy is deferred to the end of the frame, but the dictionary entry goes at once, so
		// the key can be reused right away.
		Destroy (gameObject);
		GameController.ControllerInstance.animatedTexts.Remove (PaylineIndex);
	}
}

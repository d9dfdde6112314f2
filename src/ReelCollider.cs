/*
 * Turns pointer and touch input on the reels into spin actions: while any reel is still spinning,
 * a click on a collider whose name contains Reel asks EventManager to stop that reel; otherwise
 * touch swipes over a reel are measured. Per-reel spinning flags are all set by the spin start
 * event and cleared one reel at a time by the stop event.
 */
using UnityEngine;

/// <summary>
/// This script must only be placed in main camera.
/// It is used to perform tap to single reel stop.
/// and swipe spin action.
/// This must be in Slot scene only.
/// </summary>
public class ReelCollider : MonoBehaviour {
	Camera cam ;
	bool touched ;
	float deltaChange;
	public float minDelta;
	Vector3 startPos;
	Vector3 endPos;
	bool []underSpin;

	void Start () {
		cam = GetComponent<Camera>();
		EventManager.StartSpinEvent += SpinningStarted;
		EventManager.SingleReelStoppedEvent += SpinningStopped;
	}

	void Update () {
		// Allocated lazily from the machine's column count, one flag per reel.
		if (underSpin == null)
			underSpin = new bool[Model.Machine.SlotMachineBase.columnCount];
		for (int i = 0; i < underSpin.Length; i++) {
			if(underSpin[i])
			{
				SingleReelStop();
				return;
			}
		}
		SwipeSpin();
	}

	void SingleReelStop() {
		Ray ray = cam.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;

		if (Input.GetMouseButtonDown (0)) {
			if (Physics.Raycast (ray, out hit, 100)) {
				if (hit.collider.name.Contains ("Reel")) {
					// The text after the first four characters is the one-based reel number, e.g.
					// Reel3 stops column 2.
					int ReelNumber = int.Parse (hit.collider.name.Substring (4));
					if (underSpin [ReelNumber - 1])
						EventManager.StopSingleSpin (ReelNumber - 1);
				}
			}
		}
	}

	void SwipeSpin() {
		Ray ray = cam.ScreenPointToRay (Input.mousePosition);

		if (Input.touchCount > 0) {
			RaycastHit hit;

			if(Physics.Raycast(ray, out hit, 100)) {
				if(hit.collider.name.Contains("Reel")) {
					if(Input.GetTouch(0).phase == TouchPhase.Began) {
						touched = true;
						startPos = Input.GetTouch(0).position;
					}
				}
			}
			if((Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) && touched) {
				touched = false;
				endPos = Input.GetTouch(0).position;
				deltaChange = Vector3.Distance(startPos, endPos);
				if(deltaChange > minDelta) {			
				}
			}
		}
	}

	void SpinningStarted ()
	{
		for (int i = 0; i < underSpin.Length; i++) {
			underSpin[i] = true;
		}
	}
	void SpinningStopped(object reelNumber) {
		underSpin [(int)reelNumber] = false;
	}
}

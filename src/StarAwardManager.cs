/*
 * Launches star animations from a pool of child objects, taking them in turn through a shared
 * static index; Start caches the object and resets the index.
 */
using UnityEngine;

public class StarAwardManager : MonoBehaviour {

	public static GameObject thisGameObject;
	public static int childUsed = 0;
	// Use this for initialization
	public void Start () {
		thisGameObject = gameObject;
		childUsed = 0;
	}
	
	public static void ShowStar(Vector3 posA,bool buttonStars = false)
	{
		Vector3 posB = new Vector3(1.338542f,-0.8359375f,0);
		Vector3 buttonStarsCtrl = new Vector3(0.5481771f,0.9088542f,0);

		if(buttonStars)
		{
			posA = posB;
		}
		else
		{
			posA = Camera.main.WorldToScreenPoint(posA);
			posA =  thisGameObject.transform.parent.camera.ScreenToWorldPoint(posA);
			posA.z = 0;
		}

		StarPathAnimator spa = thisGameObject.transform.GetChild (childUsed).GetComponent<StarPathAnimator>();

		spa.PlayAnimation(posA,buttonStarsCtrl,false);
		childUsed ++;

		// The index wraps when it reaches the child count minus one, so with 5 children it cycles
		// through 0 to 3.
		if(childUsed == thisGameObject.transform.childCount-1)
		{
			childUsed = 0;
		}
	}
}

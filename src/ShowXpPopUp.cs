using UnityEngine;

/// <summary>
/// Show experience.
/// Good information about level and Progress level in the next Lvl.
/// </summary>
public class ShowXpPopUp : MonoBehaviour {
	/// <summary>
	/// Activate this instance.
	/// </summary>
	public void Activate(){
		gameObject.SetActive (true);
		TweenScale t = GetComponent<TweenScale> ();
        t.PlayForward();
    }

    /// <summary>
    /// Deactivate the game object.
    /// </summary>
    public void Deactivate()
    {
        TweenScale t = GetComponent<TweenScale>();
        // The object is not deactivated here; the popup only shrinks and stays active.
        t.PlayReverse();
    }
}

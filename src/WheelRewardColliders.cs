/*
 * Marks the wheel segment passing the pointer and, when it matches the wheel's computed win
 * amount, stops the wheel and gives rewards after 0.2 s.
 */
using UnityEngine;


public class WheelRewardColliders : MonoBehaviour {

	public FortuneOfWheel WheelRef;
	public string RewardName;
	public bool ColliderFlag = false;

	void OnTriggerEnter2D(Collider2D other) {
			if(ColliderFlag == true){
			// Commas are stripped so a name like "1,000" matches; clearing ColliderFlag makes the
			// stop fire once.
			if(("ToouchCollider_" + WheelRef.CalculatedWinAmount) == gameObject.name.Replace(",",string.Empty)){
				ColliderFlag = false;
				
			Invoke("DelayForWheelStop",0.2f);
		}
		RewardName = gameObject.name.Replace(",",string.Empty);
		}
		
	}

	void DelayForWheelStop()
	{
		WheelRef.stopFlag = false;
		WheelRef.GiveRewards();
	}

	public void SetName (string name) {
		gameObject.name = "ToouchCollider_" + name;
	} 

}

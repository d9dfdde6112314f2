/*
 * Works like the regular wheel's collider for the ad wheel: each trigger entry records this
 * segment, and a match with CalculatedWinAmount stops the wheel after 0.2 s.
 */
using UnityEngine;

public class WheelRewardForAddColliders : MonoBehaviour
{

    public FortuneOfWheelForAdd WheelRef;
    public string RewardName;
    public bool ColliderFlag = false;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (ColliderFlag == true)
        {
            // Clearing ColliderFlag on a match means later entries neither stop the wheel again
            // nor update RewardName.
            if (("ToouchCollider_" + WheelRef.CalculatedWinAmount) == gameObject.name.Replace(",", string.Empty))
            {
                ColliderFlag = false;

                Invoke("DelayForWheelStop", 0.2f);
            }
            RewardName = gameObject.name.Replace(",", string.Empty);
        }

    }

    void DelayForWheelStop()
    {
        WheelRef.stopFlag = false;
        WheelRef.GiveRewards();
    }

    /// <summary>
    /// Lets the wheel stop this collider from reacting without a match.
    /// </summary>
    public void ChangeColliderFlag()
    {
        ColliderFlag = false;
    }

    public void SetName(string name)
    {
        gameObject.name = "ToouchCollider_" + name;
    }

}

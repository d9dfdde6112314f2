/*
 * Keeps one persistent controller that spawns a mini-game prefab and talks to it through
 * EventManager. loadMiniGames instantiates and names the prefab, waits one second, then raises the
 * load event with the math text; startMiniGame later raises the start event with bet and
 * multiplier.
 */
using System.Collections;
using System.Collections.Generic;
using Network.Data;



using UnityEngine;

public class MiniGameController : MonoBehaviour
{

    static MiniGameController instance;

    // Getter function for the instance of the game controller.
    public static MiniGameController Instance
    {
        get { return instance; }
    }



    // Use this for initialization
    /// <summary>
    /// Awake this instance.
    /// </summary>
    public void Awake()
    {
        // Only the first instance is registered and kept across scene loads; later copies stay
        // alive but Instance never returns them.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }


    public IEnumerator loadMiniGames(MiniGameServerData data) {
        GameObject g = Instantiate(data.bundleData, Vector3.zero, Quaternion.identity) as GameObject;
        g.name = data.bundleData.name;
        yield return new WaitForSeconds(1);
        EventManager.LoadMiniGame(data.tempminiGameMath);
    }

    public void startMiniGame(float bet, int multiplier = 1) {
        EventManager.StartMiniGame(bet, multiplier);
    }
}

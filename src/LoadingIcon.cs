/*
 * Shows a spinning loading icon for a server request with a matching id and raises a timeout when
 * the request outlasts waitTime. Awake saves the configured wait, subscribes to REQUESTING_SERVER
 * and hides the icon, along with its parent for ids 5 and 10. Update counts down while requests
 * are pending, and hides the icon once API.RequestsCount reaches zero or the time runs out.
 */
using UnityEngine;

using Game.SlotGame.Server;

public class LoadingIcon : MonoBehaviour
{

    public float waitTime;

    private float initialTime;
    public int id;

    bool startLoading;
    void Awake()
    {
        initialTime = waitTime;

        ServerEvents.REQUESTING_SERVER += ServerEvents_REQUESTING_SERVER;
        gameObject.SetActive(false);

        if (id == 5 || id == 10)
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    void ServerEvents_REQUESTING_SERVER(int obj)
    {
        if (id == obj)
        {
            Logger.UnityLog("id " + obj);
            // Restores the full wait so each new request gets a fresh countdown.
            waitTime = initialTime;
            StartLoading();
            if (obj == 5 || id == 10)
            {
                transform.parent.gameObject.SetActive(true);
            }
        }
    }

    void StartLoading()
    {
        startLoading = true;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (startLoading)
        {
            waitTime -= Time.deltaTime;

            if (API.RequestsCount > 0)
            {
                // Turns 1000 degrees per second about the local z axis.
                transform.Rotate(new Vector3(0, 0, 1000) * Time.deltaTime, Space.Self);

                if (waitTime <= 0)
                {
                    gameObject.SetActive(false);
                    if (id == 5 || id == 10)
                    {
                        transform.parent.gameObject.SetActive(false);
                    }

                    startLoading = false;
                    // Only the timeout path raises TriggerTimedOut; a finished request just hides
                    // the icon.
                    ServerEvents.TriggerTimedOut(id);
                }
            }

            else
            {
                Logger.UnityLog("Rquest is zero");
                gameObject.SetActive(false);
                if (id == 5 || id == 10)
                {
                    transform.parent.gameObject.SetActive(false);
                }

                startLoading = false;
            }
        }
    }

    void OnDestroy()
    {
        ServerEvents.REQUESTING_SERVER -= ServerEvents_REQUESTING_SERVER;
    }
}

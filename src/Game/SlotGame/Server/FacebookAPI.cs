/*
 * Runs a Facebook login and hands the result to a caller's callback. Initialize moves the shared
 * API.state from LOGGED_OUT to LOGGING_IN, counts a request and calls FB.Init. SetInit then either
 * starts FB.Login or, if already logged in, goes straight to WaitAndCall. WaitAndCall downloads
 * the user's Facebook data only if the state is still LOGGING_IN. Every failure path sets
 * LOGGED_OUT, gives the callback null and clears it, and most of them also undo the request count.
 */
using UnityEngine;
using System.Collections;
using Facebook;
using System;
using System.Collections.Generic;
using SimpleJson;

namespace Game.SlotGame.Server
{
    public class FacebookAPI : MonoBehaviour
    {
		/// <summary>
		/// Assigned in Awake. Initialize writes the from value through this reference, so Awake
		/// must have run first.
		/// </summary>
		public static FacebookAPI instance;
        int from;

        /// <summary>
        /// Set once FB.Init has completed; nothing in this class sets it back to false.
        /// </summary>
        public static bool IsFbInitDone = false;
        /// <summary>
        /// Kept from Initialize until login ends. It is cleared after each null call so that the
        /// same callback is not called twice.
        /// </summary>
        Action<JsonObject> callback;

        void Awake()
        {

            instance = this;
        }

        public void Initialize(int from, Action<JsonObject> callBack = null)
        {
            callback = callBack;
            // A login starts only with a connection and a fully logged-out state. A second call
            // made while LOGGING_IN therefore falls into the else branch.
            if (API.IsInternetAvailable(true) && API.state == OnlineState.LOGGED_OUT)
            {
                API.state = OnlineState.LOGGING_IN;
                API.RequestsCount++;
                PlayerLocalData.LoginTypeProp = LoginType.FB;
                FacebookAPI.instance.from = from;
                FB.Init(SetInit, OnHideUnity, null);
            }
            else
            {
                if (callback != null)
                {
                    // The state is reset only when a callback is waiting; with no callback this
                    // branch changes nothing.
                    API.state = OnlineState.LOGGED_OUT;
                    callback(null);
                    callback = null;
                }
            }

        }

        void SetInit()
        {
            FacebookAPI.IsFbInitDone = true;
            // If a session already exists, FB.Login is skipped and the data download starts
            // directly.
            if (!FB.IsLoggedIn)
            {
                FB.Login("email,user_photos,user_friends", LoginCallBack);
            }
            else
            {
                StartCoroutine(WaitAndCall());
            }
        }

        void OnHideUnity(bool isGameShown)
        {
            // A timeScale of 0 freezes time-based updates while the Facebook overlay covers the
            // game, and 1 restores them.
            if (!isGameShown)
            {
                // pause the game - we will need to hide
                Time.timeScale = 0;
            }
            else
            {
                // start the game back up - we're getting focus again
                Time.timeScale = 1;
            }
        }

		void LoginCallBack (FBResult result)
		{
            if (FB.IsLoggedIn)
            {
                StartCoroutine(WaitAndCall());
            }
            else
            {
                // Guarded so the decrement never takes the shared count below zero; it balances
                // the increment made in Initialize.
                if (API.RequestsCount > 0)
                {
                    API.RequestsCount--;
                }

                API.state = OnlineState.LOGGED_OUT;
                if (callback != null)
                {
                    callback(null);
                    callback = null;
                }
            }
        }

        /// <summary>
        /// Re-checks the state because something else may have changed it while the login dialog
        /// was open. All the work runs before the single yield, so it happens during StartCoroutine
        /// itself.
        /// </summary>
        IEnumerator WaitAndCall()
        {
            if (API.state == OnlineState.LOGGING_IN)
            {
                // On success the request count is not decremented here, and the callback passes to
                // the download along with from.
                SocialAPI.DownloadUserFBData(callback, from);

            }
            else
            {
                if (API.RequestsCount > 0)
                {
                    API.RequestsCount--;
                }

                if (callback != null)
                {
                    API.state = OnlineState.LOGGED_OUT;
                    callback(null);
                    callback = null;
                }
            }
            yield return null;
        }
    }
}

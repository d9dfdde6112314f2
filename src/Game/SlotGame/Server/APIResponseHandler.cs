/*
 * Routes each reply from the Pomelo client by its "route" key. Connection replies are handled here
 * directly; other replies are wrapped in an APIOperationData and queued on EventProcessor for
 * APIOperations.InvokeOperation. Login takes two hops. The gate reply (RE_CONNECT) closes the
 * current client, stores the user profile in userProfileData, opens a new client to the returned
 * host and port, and requests RE_ENTER with Handler as the callback. The RE_ENTER reply then
 * registers broadcasts and queues the login-success operations. After each reply routed as
 * RE_CONNECT, RE_ENTER or RE_JOIN_MACHINE, API.RequestsCount is lowered by one and kept at zero or
 * above.
 */
#region using

using System;
using Game.SlotGame.Server.Exceptions;
using SimpleJson;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

namespace Game.SlotGame.Server
{
    //for respond to a client request and callback from server. 
    //And the server also acts as a client sending request to pomelo server.

    public static class APIResponseHandler
    {
        /// <summary>
        /// Profile parsed from the gate reply's "user" string. OnNewConnectionResponse forwards it
        /// with the RE_ENTER login-success operation, so the gate reply must be handled first.
        /// </summary>
        public static JsonObject userProfileData;

        /// <summary>
        /// Exposes ResponseHandler as a delegate so it can be passed to PomeloClient.request as the
        /// reply callback, as the RE_ENTER request below does.
        /// </summary>
        public static Action<JsonObject> Handler
        {
            get { return ResponseHandler; }
        }

        private static void ResponseHandler(JsonObject dataReceived)
        {
            // Starts empty so the catch block and the counter switch still have a value when
            // reading the route throws.
            var route = string.Empty;
            try
            {
                // A reply without a route key throws here, leaving route empty, so the
                // counter switch below skips it.
                route = dataReceived["route"].ToString();
                switch (route)
                {
                    // Handled inline rather than queued, because this reply opens the second
                    // connection.
                    case APIRoutes.RE_CONNECT:
                        OnSignInAndConnectResponse(dataReceived);
                        break;
                    // Level-update and join-machine replies both become an OP_JOIN_REQUEST
                    // operation, which keeps the original route in its data.
                    case APIRoutes.RE_LEVEL_UPDATED:
                    case APIRoutes.RE_JOIN_MACHINE:
                        var op = new APIOperationData(route, dataReceived, Operations.OP_JOIN_REQUEST);
                        // The operation runs later through EventProcessor, not inside this
                        // callback.
                        EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
                        break;
                    // Broadcast and stand-up replies, and any route not listed, are accepted with
                    // no action.
                    case APIRoutes.RE_BROADCAST:
                        break;
                    case APIRoutes.RE_ENTER:
                        OnNewConnectionResponse(dataReceived);
                        break;
                    case APIRoutes.RE_SPIN_STATUS:
                        op = new APIOperationData(route, dataReceived, Operations.OP_SPIN_STATUS);
                        EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
                        break;
                    case APIRoutes.RE_MYFRIEND:
                        op = new APIOperationData(route, dataReceived, Operations.OP_MY_FRIEND);
                        EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
                        break;
                    case APIRoutes.RE_UPDATE_PROFILE:
                        op = new APIOperationData(route, dataReceived, Operations.OP_UPDATE_PROFILE);
                        EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
                        break;
                    case APIRoutes.RE_STAND_UP:
                        break;
                }
            }
            catch (Exception e)
            {
                // Any throw from a branch, including a missing key, is reported together with the
                // route and the raw reply.
                SlotExceptionHandler.Handle(e, "Response : " + route, dataReceived.ToString(), false);
            }

            // Sits outside the try, so the counter still drops when handling a connection reply
            // threw after the route was read.
            switch (route)
            {
                case APIRoutes.RE_CONNECT:
                case APIRoutes.RE_ENTER:
                case APIRoutes.RE_JOIN_MACHINE:
                    // Worked example: a count of 2 becomes 1, and a count of 0 is left unchanged.
                    if (API.RequestsCount > 0)
                        API.RequestsCount--;

                    // Also resets any negative value to 0.
                    if (API.RequestsCount <= 0)
                        API.RequestsCount = 0;
                    break;
            }
        }

        /// <summary>
        /// Handles the gate reply. It always disconnects the current client first. On success it
        /// stores the profile and, while logging in, connects to the host and port in the reply. A
        /// reply without loginSuccess counts as a failure.
        /// </summary>
        private static void OnSignInAndConnectResponse(JsonObject response)
        {
            //disconnect pomelo input connection
            if (API.POMELO_CLIENT != null)
            {
                API.POMELO_CLIENT.disconnect();
            }
            if (response.ContainsKey("loginSuccess"))
            {
                string loginSuccess = response["loginSuccess"].ToString();
                // Case-sensitive match on the text "True", which is how a boolean true prints. Any
                // other loginSuccess value leaves the counter and the operation queue untouched.
                if (loginSuccess == "True")
                {
                    string host = response["host"].ToString();
                    string port = response["port"].ToString();
                    var data = new JsonObject();

                    //getting profile data
                    string user = response["user"].ToString();
                    // The "user" field holds JSON as a string, so it is deserialized a second
                    // time.
                    JsonObject userJSON = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(user);

                    userProfileData = userJSON;

                    // Compared case-insensitively. When set, no second connection is made: the
                    // counter drops, OP_LOGIN_SUCCESSFUL is queued with null data, and "Update" is
                    // reported. When not set and API.state is not LOGGING_IN, only the profile is
                    // stored.
                    if (userJSON["update_required"].ToString().ToLower().Equals("true"))
                    {
                        AndroidUtility.updateRequired = true;
                        if (API.RequestsCount > 0)
                            API.RequestsCount--;

                        var op = new APIOperationData(APIRoutes.RE_CONNECT, null, Operations.OP_LOGIN_SUCCESSFUL);
                        EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);

                        SlotExceptionHandler.Handle("Update", false);
                    }
                    //login before?
                    else if (API.state == OnlineState.LOGGING_IN)
                    {
                        //create a new pomelo client to group level 2
                        API.POMELO_CLIENT = new pomeloUnityClient.PomeloClient(host + ":" + port);
                        //init handshake
                        API.POMELO_CLIENT.init();

                        // Identity and token fields copied from the profile for the RE_ENTER
                        // request.
                        data.Add("id", userJSON["id"]);
                        data.Add("previous_login_token", userJSON["previous_login_token"]);
                        data.Add("login_token", userJSON["login_token"]);
                        data.Add("deviceChanged", userJSON["device_changed"]);

                        if (API.POMELO_CLIENT != null)
                        {
                            // Passing Handler sends the RE_ENTER reply back through
                            // ResponseHandler to OnNewConnectionResponse.
                            API.POMELO_CLIENT.request(APIRoutes.RE_ENTER, data, Handler);
                        }
                        else
                        {
                            //handshake failed.
                            if (API.RequestsCount > 0)
                                API.RequestsCount--;

                            var op = new APIOperationData(APIRoutes.RE_CONNECT, null, Operations.OP_LOGIN_SUCCESSFUL);
                            EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
                            SlotExceptionHandler.Handle(null, " RE_ENTER Request", "Pomelo handshake failed", false);
                        }
                    }
                }
            }
            else
            {
                // Failure path: lowers the counter, queues OP_LOGIN_SUCCESSFUL with null data, and
                // reports the raw reply.
                if (API.RequestsCount > 0)
                    API.RequestsCount--;
                var op = new APIOperationData(APIRoutes.RE_CONNECT, null, Operations.OP_LOGIN_SUCCESSFUL);
                EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);

                SlotExceptionHandler.Handle(null, "OnSignInAndConnectResponse", response.ToString(), false);
            }
        }

        /// <summary>
        /// Treats the RE_ENTER reply as success only when the message is not the already-logged-in
        /// text and the code is not "500". If "message" or "code" is missing, the lookup throws and
        /// ResponseHandler reports it.
        /// </summary>
        private static void OnNewConnectionResponse(JsonObject response)
        {
            //login and connect success to HS?
            if (response["message"].ToString() != "User is already logged in" &&
               response["code"].ToString() != "500")
            {
                //register some broadcasts HERE
                APIBroadcastsHandler.RegisterBroadcasts();

                //notify profile success
                //login and connect success to HS?
                var op = new APIOperationData(APIRoutes.RE_ENTER, userProfileData, Operations.OP_LOGIN_SUCCESSFUL);
                // Two operations are queued in this order: first the stored profile under
                // RE_ENTER, then the raw reply under RE_CONNECT.
                EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);

                op = new APIOperationData(APIRoutes.RE_CONNECT, response, Operations.OP_LOGIN_SUCCESSFUL);
                EventProcessor.instance.QueueEvent(APIOperations.InvokeOperation, op);
            }
            else
            {
                SlotExceptionHandler.Handle(null, "OnNewConnectionResponse", response.ToString(), false);
            }
        }
    }
}

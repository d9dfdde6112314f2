/*
 * Lists login states, with LOGGED_IN at 0, so an unset field reads as logged in.
 */
using UnityEngine;

public enum OnlineState
{
    LOGGED_IN,
    LOGGED_OUT,
    LOGGING_IN
}

/*
 * Enumerates camera states for following an airplane or its bomb, idling or moving.
 */
using UnityEngine;

public enum ParlimanetCameraMode
{
FollowingAirplaneFirstPosition,FollowingAirplane,FollowingAirplaneBomb,Idle,MovingToInitialPosition,FreeMove
}

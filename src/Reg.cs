/*
 * Global static slots shared across the game: the platform bridge, the screen size, an event bus
 * and a behaviour-recording flag.
 */
using Core.Event;
using UnityEngine;

public static class Reg
{
	public static IPlatformAPI PlatformAPI;
	public static Vector2 ScreenSize;

	public static EventDispatcher EventBus = new EventDispatcher (null);

	public static bool isRecordUserBehavior = false;
}

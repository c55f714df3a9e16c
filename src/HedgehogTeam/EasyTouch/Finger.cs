/*
 * Holds touch data: ECamera pairs a camera with a GUI flag, and Finger extends BaseFinger with
 * timing, tap and swipe state for one touch.
 */
namespace HedgehogTeam.EasyTouch{
	using UnityEngine;
	
	[System.Serializable]
	public class ECamera{
		
		public Camera camera;
		public bool guiCamera;
		
		public ECamera(Camera cam, bool gui){
			this.camera = cam;
			this.guiCamera = gui;
		}
	}

	public class Finger : BaseFinger{
		
		public float startTimeAction;
		public Vector2 oldPosition;
		public int tapCount;
		public TouchPhase phase;
		public EasyTouch.GestureType gesture;
		public EasyTouch.SwipeDirection oldSwipeType;
	}
}

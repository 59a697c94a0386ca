/*
 * Pins a character to a straight staircase between two marker points. Start caches the endpoints
 * and their x and y differences. Each LateUpdate replaces the character's y with GetPlayerPosYAtX
 * and moves the camera to one unit above it. Subclasses can choose which character is moved by
 * overriding GetPlayerTransform.
 */
using UnityEngine;

namespace com.alvaren.asftu
{
	public class SceneManager_RayaWorldStaircase : MonoBehaviour
	{
		public Transform stairStartingPoint;
		public Transform stairEndPoint;
		
		protected Vector3 startingPointPos;
		protected Vector3 endPointPos;

		private float distanceX;
		private float distanceY;
		
		// Start is called before the first frame update
		protected virtual void Start()
		{
			startingPointPos = stairStartingPoint.transform.position;
			endPointPos = stairEndPoint.transform.position;

			distanceX = endPointPos.x - startingPointPos.x;
			distanceY = endPointPos.y - startingPointPos.y;
		}

		/// <summary>
		/// Runs in LateUpdate so the height snap and camera move come after movement applied in
		/// Update.
		/// </summary>
		void LateUpdate()
		{
			Transform playerTransform = GetPlayerTransform();
			Vector3 playerPos = playerTransform.position;
			playerPos.y = GetPlayerPosYAtX(playerPos.x);

			playerTransform.position = playerPos;

			Vector3 cameraPos = AsftuMainCamera.Instance.transform.position;
			cameraPos.y = playerPos.y + 1f;
			
			AsftuMainCamera.Instance.transform.position = cameraPos;
		}

		protected float GetPlayerPosYAtX(float x)
		{
			float posY;
			if (x < startingPointPos.x)
			{
				posY = startingPointPos.y;
			}
			else if (x < endPointPos.x)
			{
				// Linear interpolation, which needs endPointPos.x to be greater than
				// startingPointPos.x. Example: start (0,0) and end (4,2) at x=1 give 0 + 2*1/4 =
				// 0.5.
				posY = startingPointPos.y + distanceY * (x - startingPointPos.x) / distanceX;
			}
			else
			{
				posY = endPointPos.y;
			}

			return posY;
		}

		protected virtual Transform GetPlayerTransform()
		{
			return PlayerController.Instance.transform;
		}
	}
}

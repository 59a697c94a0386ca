/*
 * Staircase variant in which atmaRaya, not the player, is snapped to the slope and floating
 * platforms appear as it moves toward lower x. Start adds precomputed queues of x positions, each
 * descending from a start marker to the shared end marker. Each Update spawns from a queue once
 * the character comes within a margin of its next x. Update also sets a diagonal speed while the
 * character is between the stair endpoints and the normal speed outside them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.alvaren.asftu
{
	public class SceneManager_RayaWorldStaircaseAfter : SceneManager_RayaWorldStaircase
	{
		public Transform startingPointOfFloatingGround;
		public Transform startingPointOfSmallFloatingGround;
		public Transform endPointOfFloatingGround;

		public GameObject floatingGroundPrefab;
		public GameObject smallFloatingGroundPrefab;

		public AtmaRayaController atmaRaya;

		public float distanceBetweenFloatingGround;
		public float minDistanceBetweenSmallFloatingGround;
		public float maxDistanceBetweenSmallFloatingGround;

		[SerializeField] private float atmaRayaNormalSpeed = 1f;
		[SerializeField] private float atmaRayaDiagonalSpeed = 0.85f;

		public RayaWorldStaircase_FloatingGround[] floatingGrounds;

		private Queue<float> floatingGroundsX;
		private Queue<float> smallFloatingGroundsX;

		// Start is called before the first frame update
		protected override void Start()
		{
			// base.Start must run first, because the spawn heights use the cached endpoints.
			base.Start();
			InitFloatingGround();
		}

		public void InitFloatingGround()
		{
			float currentX = startingPointOfFloatingGround.transform.position.x;
			float endX = endPointOfFloatingGround.transform.position.x;
			floatingGroundsX = new Queue<float>();
			// Positions are kept only while they are still above endX. Example: start 10, end 4,
			// spacing 2 gives 10, 8, 6. The spacing must be positive or the loop never exits.
			while (currentX > endX)
			{
				floatingGroundsX.Enqueue(currentX);
				currentX -= distanceBetweenFloatingGround;
			}
			
			currentX = startingPointOfSmallFloatingGround.transform.position.x;
			smallFloatingGroundsX = new Queue<float>();
			while (currentX > endX)
			{
				smallFloatingGroundsX.Enqueue(currentX);
				// Random gaps between the min and max distance, so both must be positive for the
				// loop to end.
				currentX -= Random.Range(minDistanceBetweenSmallFloatingGround, maxDistanceBetweenSmallFloatingGround);
			}
		}

		protected override Transform GetPlayerTransform()
		{
			// The inherited LateUpdate therefore snaps atmaRaya, not the player.
			return atmaRaya.transform;
		}
		
		// Update is called once per frame
		void Update()
		{
			Vector3 atmaRayaPos = GetPlayerTransform().position;
			// The 1.5 margin triggers a spawn before the character reaches that x. At most one
			// queued position is consumed per frame.
			if (floatingGroundsX.Count > 0 && atmaRayaPos.x < floatingGroundsX.Peek() + 1.5f)
			{
				float floatingGroundX = floatingGroundsX.Dequeue();
				
				// Two large platforms per position, both about 0.32 below the slope height. One is
				// raised by 0.05–0.1 and the other lowered by the same range, and each x is
				// shifted left by up to 0.1.
				SpawnFloatingGround(floatingGroundX - Random.Range(0f, 0.1f), GetPlayerPosYAtX(floatingGroundX) - 0.32f + Random.Range(0.05f, 0.1f), 0.1f);
				SpawnFloatingGround(floatingGroundX - Random.Range(0f, 0.1f), GetPlayerPosYAtX(floatingGroundX) - 0.32f + Random.Range(-0.05f, -0.1f), 0.1f);
			}

			if (smallFloatingGroundsX.Count > 0 && atmaRayaPos.x < smallFloatingGroundsX.Peek() + 1f)
			{
				float smallFloatingGroundX = smallFloatingGroundsX.Dequeue();
				
				// A coin flip places the small platform above the slope at z 0.11 or below it at z
				// -2.
				if (Random.value < 0.5f)
				{
					SpawnSmallFloatingGround(smallFloatingGroundX - Random.Range(0f, 0.1f), GetPlayerPosYAtX(smallFloatingGroundX) + Random.Range(0.45f, 0.1f), 0.11f);
				}
				else
				{
					SpawnSmallFloatingGround(smallFloatingGroundX - Random.Range(0f, 0.1f), GetPlayerPosYAtX(smallFloatingGroundX) + Random.Range(-0.35f, -1f), -2f);
				}
			}

			// The slope runs from startingPointPos.x up to endPointPos.x; the diagonal speed
			// applies only inside that range.
			if (atmaRayaPos.x < startingPointPos.x || atmaRayaPos.x >= endPointPos.x)
			{
				atmaRaya.SetSpeed(atmaRayaNormalSpeed);
			}
			else
			{
				atmaRaya.SetSpeed(atmaRayaDiagonalSpeed);
			}
		}

		private void SpawnFloatingGround(float x, float y, float z)
		{
			GameObject go = GameObject.Instantiate(floatingGroundPrefab);
			RayaWorldStaircase_FloatingGround floatingGround = go.GetComponent<RayaWorldStaircase_FloatingGround>();
			floatingGround.Init(new Vector3(x, y, z));
		}

		private void SpawnSmallFloatingGround(float x, float y, float z)
		{
			GameObject go = GameObject.Instantiate(smallFloatingGroundPrefab);
			RayaWorldStaircase_FloatingGround floatingGround = go.GetComponent<RayaWorldStaircase_FloatingGround>();
			floatingGround.Init(new Vector3(x, y, z));
		}
	}
}

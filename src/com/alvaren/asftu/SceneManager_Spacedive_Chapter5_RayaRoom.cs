/*
 * Keeps lit only the half of the room the player is in. A divider x splits the room, and crossing
 * it fades one dark overlay out and the other in over 0.25 seconds. The flag records which side is
 * lit, so fades start only on a crossing and not every frame.
 */
using UnityEngine;
using DG.Tweening;

namespace com.alvaren.asftu
{
	public class SceneManager_Spacedive_Chapter5_RayaRoom : MonoBehaviour
	{
		public SpriteRenderer darkLayerLeft;
		public SpriteRenderer darkLayerRight;

		public Transform roomDividerPoint;

		private float fadeDuration = 0.25f;
		private bool playerCurrentPositioOnLeft = false;
		
		// Start is called before the first frame update
		void Start()
		{
			// Assumes the player starts on the right; if not, the first Update sees them left of
			// the divider and switches.
			LightRightRoom();
		}

		// Update is called once per frame
		void Update()
		{
			// Only the side opposite the lit one is checked, so standing exactly on the divider x
			// causes no switch.
			if (playerCurrentPositioOnLeft)
			{
				if (PlayerController.Instance.transform.position.x > roomDividerPoint.transform.position.x)
				{
					LightRightRoom();
				}
			}
			else
			{
				if (PlayerController.Instance.transform.position.x < roomDividerPoint.transform.position.x)
				{
					LightLeftRoom();
				}
			}
		}

		private void LightLeftRoom()
		{
			darkLayerLeft.DOFade(0, fadeDuration);
			darkLayerRight.DOFade(1, fadeDuration);
			playerCurrentPositioOnLeft = true;
		}

		private void LightRightRoom()
		{
			darkLayerLeft.DOFade(1, fadeDuration);
			darkLayerRight.DOFade(0, fadeDuration);
			playerCurrentPositioOnLeft = false;
		}
	}
}

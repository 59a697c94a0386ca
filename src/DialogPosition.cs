/*
 * Supplies the point where a dialog box should appear for an object: a serialized offset, mirrored
 * when the sprite is flipped and optionally moved into world space. GetPosition(Animator) lets a
 * SubDialogPosition component on the same object supply the point instead when it claims the
 * animator's current clip on layer 0.
 */
using DG.Tweening;
using UnityEngine;

public class DialogPosition : MonoBehaviour
{
	[SerializeField] protected Vector2 customPos;

	protected virtual Vector3 GetPosition(SpriteRenderer sr, bool worldPos)
	{
		Vector3 pos = customPos;

		if (sr != null && sr.flipX)
		{
			// E.g. offset (0.5, 1.2) on a flipped sprite at (3, 0) in world mode gives (2.5, 1.2).
			pos.x *= -1;
		}

		if (worldPos) pos += transform.position;

		return pos;
	}

	public Vector2 GetPosition(Animator animator, bool worldPos = true)
	{
		Vector2 position;

		string clipName = "";
		SpriteRenderer sr = null;

		if (animator != null)
		{
			AnimatorClipInfo[] clips = animator.GetCurrentAnimatorClipInfo(0);

			if (clips.Length > 0) clipName = clips[0].clip.name;

			sr = animator.GetComponent<SpriteRenderer>();
		}

		SubDialogPosition subPos = GetSubPositionComponent(clipName);
		if (subPos != null)
		{
			position = subPos.GetPosition(sr, worldPos);
		}
		else
		{
			position = GetPosition(sr, worldPos);
		}

		return position;
	}

	public SubDialogPosition GetSubPositionComponent(string animation)
	{
		SubDialogPosition[] components = GetComponents<SubDialogPosition>();

		// The first match in component order wins.
		foreach (SubDialogPosition subPos in components)
		{
			if (subPos.ContainAnimation(animation))
			{
				return subPos;
			}
		}

		return null;
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1, 1, 0, 0.75F);

		Gizmos.DrawSphere(GetPosition(GetComponent<SpriteRenderer>(), worldPos:true), 0.03f);
	}
}

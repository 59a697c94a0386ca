using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Keeps the PolygonCollider2D matched to whatever sprite the Animator is currently showing, so the
/// hit area follows the claw's frames.
/// </summary>
public class Spacedive_Chaper_2_ErikTransitionKitchen_ClawObstacle : MonoBehaviour
{
	private List<Vector2> physicsShape = new List<Vector2>();

	private Animator animator;

	private PolygonCollider2D col;

	private SpriteRenderer spriteRenderer;

	private void Start()
	{
		col = GetComponent<PolygonCollider2D>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Runs after the Animator has changed the sprite this frame, so the collider path is taken
	/// from the frame actually drawn.
	/// </summary>
	private void LateUpdate()
	{
		spriteRenderer.sprite.GetPhysicsShape(0, physicsShape);
		col.SetPath(0, physicsShape);
	}

	/// <summary>
	/// Starts the close animation only when the claw is not already resting closed, so a repeated
	/// call does not replay it from its open pose.
	/// </summary>
	public void ForceClose()
	{
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName("close_idle"))
		{
			animator.Play("close");
		}
	}
}

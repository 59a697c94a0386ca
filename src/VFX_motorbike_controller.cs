/*
 * Keeps the particle emitter's shape on a followed object. Each frame the transform is pinned at
 * the world origin, and the shape position is set to the target's position plus the Start-time
 * local offset, scaled and flipped per axis.
 */
using UnityEngine;

public class VFX_motorbike_controller : MonoBehaviour {
	[SerializeField]
	private Transform objectToFollow;

	private Vector3 offset;

	[SerializeField]
	private Vector2 manualFlip = new Vector2(1f, 1f);

	private ParticleSystem particle;

	// Use this for initialization
	void Start() {
		particle = GetComponent<ParticleSystem>();
		// This is read before the first Update moves the transform to the origin.
		offset = transform.localPosition;
	}

	// Update is called once per frame
	void Update() {
		var shape = particle.shape;
		transform.position = Vector3.zero;
		shape.position = objectToFollow.position +
						new Vector3(offset.x * transform.localScale.x * manualFlip.x,
						offset.y * transform.localScale.y * manualFlip.y,
						offset.z * transform.localScale.z+0.01f);
	}
}

using UnityEngine;

/// <summary>
/// Keeps the emitter shape under the main camera in x and y, with this object's depth.
/// </summary>
public class PartSys_StoneParticle_Controller : MonoBehaviour {
	private Vector3 cameraPosition = Vector3.zero;
	private ParticleSystem particle;

	// Use this for initialization
	void Start() {
		particle = GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	void Update() {
		// Needs a camera tagged main in the scene.
		cameraPosition = Camera.main.transform.position;
		var shape = particle.shape;
		shape.position = transform.InverseTransformPoint(new Vector3(cameraPosition.x, cameraPosition.y, transform.position.z));
	}
}

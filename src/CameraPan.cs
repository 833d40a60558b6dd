/*
 * Flies the camera endlessly through the pan points in order, easing its velocity and rotation
 * toward the next point and banking on turns.
 */
using UnityEngine;

public class CameraPan : MonoBehaviour {

	private int currentPoint = 1;
	
	public Transform[] panPoints;
	public float speed;
	private Vector3 movement;
	public float slerpTimeRotation;
	public float slerpTimeMovement;
	public float zRotFactor;

	// Use this for initialization
	void Start () {
		transform.position = panPoints[0].position;
		transform.rotation = Quaternion.LookRotation((GetPositionOf(1) - transform.position).normalized);
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 targetDirection = (GetPositionOf(currentPoint) - transform.position).normalized;
		Vector3 targetMovement = targetDirection * speed;

		movement = Vector3.Slerp(movement, targetMovement, slerpTimeMovement);
		transform.position = transform.position + movement * Time.deltaTime;
		
		// Within 2 units the target moves to the next point; GetPositionOf wraps the index, so
		// with 4 points index 4 gives point 0.
		if (Vector3.Distance(transform.position, GetPositionOf(currentPoint)) < 2) {
			currentPoint++;
		}

		// Banks around z against the sideways part of the desired movement, scaled by zRotFactor.
		float zRot = -transform.InverseTransformDirection(targetMovement).x * zRotFactor;

		transform.rotation = Quaternion.Slerp(transform.rotation, 
											  Quaternion.LookRotation(targetMovement.normalized) * Quaternion.Euler(0, 0, zRot), 
											  slerpTimeRotation);
	}

	Vector3 GetPositionOf(int index) {
		if (index < 0) index = panPoints.Length + index;
		return panPoints[index % panPoints.Length].position;
	}

}

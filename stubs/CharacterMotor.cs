// Small working replacement for the Standard Assets CharacterMotor script: it drives its object's
// CharacterController from inputMoveDirection and inputJump, with gravity, a jump and one double jump.
using UnityEngine;

public class CharacterMotorMovement {
	public float maxForwardSpeed = 6f;
	public float maxSidewaysSpeed = 6f;
	public float maxBackwardsSpeed = 6f;
	public float gravity = 10f;
	/// <summary>What the motor last moved by, per second.</summary>
	public Vector3 velocity;
}

public class CharacterMotor : MonoBehaviour {
	public bool canControl = true;
	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump = false;
	public bool grounded = false;
	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public float jumpHeight = 1f;

	private CharacterController _controller;
	private bool _jumpHeld;
	private bool _doubleJumped;

	private void Awake () {
		_controller = GetComponent<CharacterController>();
	}

	/// <summary>
	/// Walks at the max speed of the way it heads; a fresh press of jump on the ground jumps and sends
	/// OnJump, and once more in the air sends OnDoubleJump.
	/// </summary>
	private void Update () {
		Vector3 v = movement.velocity;
		Vector3 local = transform.InverseTransformDirection(inputMoveDirection);
		float speed = Mathf.Abs(local.x) > Mathf.Abs(local.z) ? movement.maxSidewaysSpeed : local.z >= 0 ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
		Vector3 walk = canControl ? inputMoveDirection * speed : Vector3.zero;
		v = new Vector3(walk.x, grounded ? 0 : v.y - movement.gravity * Time.deltaTime, walk.z);

		bool press = canControl && inputJump && !_jumpHeld;
		_jumpHeld = inputJump;
		if (press && (grounded || !_doubleJumped)) {
			v.y = Mathf.Sqrt(2f * jumpHeight * Mathf.Abs(movement.gravity));
			_doubleJumped = !grounded;
			gameObject.SendMessage(grounded ? "OnJump" : "OnDoubleJump", SendMessageOptions.DontRequireReceiver);
		}

		_controller.Move(v * Time.deltaTime);
		grounded = _controller.isGrounded;
		if (grounded) {
			v.y = 0;
			_doubleJumped = false;
		}
		movement.velocity = v;
	}
}

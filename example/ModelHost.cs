// The engine's part of a character's animator: its controller and clips are assets, so this plays the state
// each flag asks for and, when the clip ends, sends the clip's event to the model, as the engine would.
using System.Collections.Generic;
using UnityEngine;

public class ModelHost : MonoBehaviour {
	public class Clip {
		public string flag, state, idle, clipEvent;
		public int layer;
		public float length;
		public float left;
	}

	public List<Clip> clips = new List<Clip>();
	/// <summary>Whether the clips send footsteps, one each stepTime while the speed parameters say the model moves.</summary>
	public bool footsteps;
	public float stepTime = 0.3f;
	private float _stepTimer;
	private bool _left;

	public void AddClip (string flag, int layer, string state, string idle, float length, string clipEvent) {
		clips.Add(new Clip { flag = flag, layer = layer, state = state, idle = idle, length = length, clipEvent = clipEvent });
	}

	private void Update () {
		Animator animator = GetComponent<Animator>();
		foreach (Clip clip in clips) {
			if (animator.GetCurrentAnimatorStateInfo(clip.layer).IsName(clip.state)) {
				clip.left -= Time.deltaTime;
				if (clip.left <= 0) {
					animator.Play(clip.idle, clip.layer);
					if (clip.clipEvent != null) gameObject.SendMessage(clip.clipEvent);
				}
			} else if (animator.GetBool(clip.flag) && !animator.GetBool("Dead")) {
				animator.Play(clip.state, clip.layer);
				clip.left = clip.length;
			}
		}
		float speed = animator.GetFloat("Speed") + Mathf.Abs(animator.GetFloat("HorizontalSpeed")) + Mathf.Abs(animator.GetFloat("VerticalSpeed"));
		_stepTimer -= Time.deltaTime;
		if (footsteps && speed > 0.1f && _stepTimer <= 0) {
			_stepTimer = stepTime;
			_left = !_left;
			gameObject.SendMessage(_left ? "OnLeftFootDown" : "OnRightFootDown");
		}
	}
}

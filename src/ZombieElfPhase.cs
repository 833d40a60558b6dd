/*
 * Two elf states: Idle waits for aggro range, Chasing follows the player.
 */
using UnityEngine;

public enum ZombieElfPhase {
	Idle,
	Chasing
}

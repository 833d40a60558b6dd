/*
 * Four phases, Intro first; SantaSled forwards damage only during SantaInSled.
 */
using UnityEngine;

public enum SantaPhase {
	Intro,
	SantaInSled,
	SantaRunningAroundTown,
	SantaChasingPlayer
}

/*
 * Seven named modes, with Areas as default and Tags last.
 */
using UnityEngine;

public enum GraphDebugMode {
	Areas,

	G,
	H,
	F,
	Penalty,
	Connections,
	Tags
}

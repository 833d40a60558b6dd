// Small replacement for the Standard Assets MouseOrbit camera script: the scripts only switch it on and off
// (Player.EnterGUIMode, LeaveGUIMode); nothing of its orbit is called, so it holds none.
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
}

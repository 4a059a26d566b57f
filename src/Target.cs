/*
 * Marks the target markers a ship creates; it has no behaviour.
 */
using UnityEngine;

public class Target : MonoBehaviour {
	void Update () {
	}
}

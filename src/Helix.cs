/*
 * Stores its x/z position, captured by Load, and reports whether a 2D point equals it exactly.
 */
using UnityEngine;

public class Helix : MonoBehaviour {
	
	public Vector2 Position2D;
	
	public void Load()
	{
		Position2D = new Vector2(transform.position.x, transform.position.z);
		
	}
	

	
	// Update is called once per frame
	void Update () {
	
	}
	
	public bool OnHelix(Vector2 Po)
	{
		if (Position2D == Po)
		{
			return true;
		}
		
		return false;
	}
}

/*
 * Marks a hazard tile: Load places it and keeps its x and z as a 2D point, which OnDanger compares
 * with Vector2 equality against a queried cell.
 */
using UnityEngine;

public class Danger : MonoBehaviour
{
    public Vector2 Position2D;
    
    public void Load(Vector3 Position)
    {
        transform.position = Position;
        Position2D = new Vector2(Position.x, Position.z);
    }

    void Update()
    {
    }
    public bool OnDanger(Vector2 Po)
    {
        if (Position2D == Po)
        {
            return true;
        }
        return false;
    }
    public void Destroy()
    {
        Destroy(gameObject);
    }
}

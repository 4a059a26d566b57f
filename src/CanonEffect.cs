/*
 * Plays a short frame-stepped effect: Play shows the renderer and starts a 15-frame countdown, and
 * each Update shifts the mesh UVs one step until the countdown ends and hides it.
 */
using UnityEngine;

public class CanonEffect : MonoBehaviour
{

    private int TimePlay;
    
    public void Play()
    {
        GetComponent<Renderer>().enabled = true;
        TimePlay = 15;
        SetUV(0);
    }
    void Update()
    {
        if (TimePlay > 0)
        {
            TimePlay--;
            // n runs through 1 to 15; on the frame it reaches 15 the renderer is hidden at once.
            SetUV(15 - TimePlay);
            if (TimePlay == 0) Disable();
        }
    }
    private void SetUV(int n)
    {
        MeshFilter Filter = gameObject.GetComponent<MeshFilter>();
        Vector2[] UV = new Vector2[4];
        UV[1] = new Vector2(n, 0);
        UV[0] = new Vector2(n + 1, 0);
        UV[3] = new Vector2(n + 1, 1);
        UV[2] = new Vector2(n, 1);
        Filter.mesh.uv = UV;
    }
    public void Disable()
    {
        GetComponent<Renderer>().enabled = false;
    }
}

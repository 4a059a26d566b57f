/*
 * Builds the menu backdrop, a two-layer loading bar and two black side panels, sizing menu pieces
 * by multiplying pixel sizes by factor. LoadMenuBackGround, called by Load, must run before
 * SetLoadingBarIn, UpdateLoadingBar or EnableLoadingBar, which use the bar fields it assigns.
 * SetLoadingBarIn reshapes the inner bar to show progress; UpdateLoadingBar fades both bars, then
 * hides them.
 */
using UnityEngine;
public class BackGround
{
    private GameObject MenuBackGround;
    private GameObject LoadingBarOut;
    private GameObject LoadingBarIn;
    /// <summary>
    /// Scales pixel sizes to world units: 1024 * factor = 15 and 768 * factor = 11.25.
    /// </summary>
    public static float factor = 0.0146484375f;

    public void Load()
    {
        LoadMenuBackGround();
        LoadGameBackGround();
    }
    private void LoadGameBackGround()
    {
        GameObject Black = Graphic.DrawNormalObject("Black", new Vector2(10, 10 * 2), Graphic.CreatBGMaterial("Images/Black"));
        GameObject Black2 = Graphic.DrawNormalObject("Black", new Vector2(10, 10 * 2), Graphic.CreatBGMaterial("Images/Black"));

        // Two 10 x 20 black quads placed on either side of the origin, each rotated 90 degrees
        // about x.
        Black.transform.position = new Vector3(-11, 0.01f, 0);
        Black.transform.localEulerAngles = new Vector3(90, 0, 0);
        Black2.transform.position = new Vector3(10.56f, 0.01f, 0);
        Black2.transform.localEulerAngles = new Vector3(90, 0, 0);
    }
    public void SetState(Main.State SCR)
    {
        switch (SCR)
        {
            case Main.State.Menu:
                break;
        }
    }

    public void LoadMenuBackGround()
    {
        MenuBackGround = Graphic.DrawNormalObject("MenuBackGround", new Vector2(768, 1024) * factor, Graphic.CreatBGMaterial("Images/MenuBG"));
        MenuBackGround.transform.position = new Vector3(0, 0, 200) + CameraScripts.MenuOffPosition;
        LoadingBarOut = Graphic.DrawNormalObject("Loading", new Vector2(450, 60) * factor, Graphic.CreatAlphaMaterial("Images/Slash/LoadingBarOut"));
        LoadingBarOut.transform.position = new Vector3(0,-420* factor, 100) + CameraScripts.MenuOffPosition;
        LoadingBarIn = Graphic.DrawNormalObject("Loading", new Vector2(450, 60) * factor, Graphic.CreatAlphaMaterial("Images/Slash/LoadingBarIn"));
        LoadingBarIn.transform.position = new Vector3(0, -420* factor, 120) + CameraScripts.MenuOffPosition;
        
        // Starts the inner bar at zero width, so it begins empty.
        SetLoadingBarIn(0);
    }

    public void SetLoadingBarIn(float f)
    {
        Vector3[] vertex = new Vector3[4];
        Vector2 sizeK = new Vector2(450, 60) * factor;

        vertex[1] = new Vector3(-sizeK.x / 2, -sizeK.y / 2, 0);
        // The right edge moves with f: bar width is 450 * factor ≈ 6.59, so f = 0 gives a
        // zero-width quad, f = 0.5 puts the edge at 0 and f = 1 spans the full bar.
        vertex[0] = new Vector3(sizeK.x * f - sizeK.x / 2, -sizeK.y / 2, 0);
        vertex[3] = new Vector3(sizeK.x * f - sizeK.x / 2, + sizeK.y / 2,0);
        vertex[2] = new Vector3(-sizeK.x / 2, sizeK.y / 2,0);
        Vector2[] uv = new Vector2[4];
        uv[1] = new Vector2(0, 0);
        // U follows f so the texture is cropped rather than stretched.
        uv[0] = new Vector2(f, 0);
        uv[3] = new Vector2(f, 1);
        uv[2] = new Vector2(0, 1);
        MeshFilter Filter = LoadingBarIn.GetComponent<MeshFilter>();
        Filter.mesh.vertices = vertex;
        Filter.mesh.uv = uv;
    }

    public void UpdateLoadingBar(float f)
    {
        MeshFilter Filter = LoadingBarIn.GetComponent<MeshFilter>();

        // Only the first vertex colour's alpha is checked; once it reaches zero, the bars are
        // switched off instead of faded.
        if (Filter.mesh.colors[0].a > 0)
        {
            // Alpha is 1 - f, so f = 0 leaves the bars opaque and f = 1 fully transparent.
            Graphic.SetAlpha(LoadingBarIn, 1-f);
            Graphic.SetAlpha(LoadingBarOut, 1 - f);
        }
        else
        {
            EnableLoadingBar(false);
        }
    }

    public void EnableLoadingBar(bool Boo)
    {
        LoadingBarOut.GetComponent<Renderer>().enabled = Boo;
        LoadingBarIn.GetComponent<Renderer>().enabled = Boo;
    }

}

/*
 * Drives the UI transitions between game states. Load must run first: it stores Main from the main
 * camera, keeps the animation curve in a static field and builds a panel and text label parented
 * to the camera. SetHalfChange records the new and previous states and must come before
 * UpdateHalfChange, which branches on that pair to move buttons and backgrounds through Main's
 * helpers. UpdateBlack slides the panel sideways along the same curve, and ChangeSceneImage sets
 * the label's text.
 */
using UnityEngine;

public class ChangeScene
{
    private Main MainScript;
    private GameObject ChangeSceneTexture;
    /// <summary>
    /// Static, so every instance shares the curve from the latest Load.
    /// </summary>
    public static AnimationCurve Anim = null;

    private Main.State CurrentState, LastState;
    private GameObject CSImage;
    public static bool IsBestScore = false;

    public void Load(AnimationCurve A)
    {
        MainScript = Camera.main.GetComponent<Main>();
        Anim = A;
        LoadChangeSceneTexture();
    }

    private void LoadChangeSceneTexture()
    {
        ChangeSceneTexture = Graphic.DrawNormalObject("ChangeSceneImage", new Vector2(768, 1024) * BackGround.factor, Graphic.CreatBGMaterial("Images/ChangeScene"));
        ChangeSceneTexture.transform.parent = Camera.main.transform;
        // Starts one scaled width (768) left of the camera, where UpdateBlack also puts it when
        // the curve gives -1.
        ChangeSceneTexture.transform.localPosition = new Vector3(-768 * BackGround.factor, 0, 2);
        ChangeSceneTexture.layer = 11;
        // The wipe's label rides on the panel.
        CSImage = Object.Instantiate(Resources.Load("Models/Text")) as GameObject;
        CSImage.transform.parent = ChangeSceneTexture.transform;
        CSImage.transform.localPosition = new Vector3(0, 0, -0.1f);
        CSImage.GetComponent<TextMesh>().fontSize = 60;
    }

    public void SetHalfChange(Main.State SCR, Main.State LSCR)
    {
        CurrentState = SCR;
        LastState = LSCR;
        // IsBestScore is static, so it must be set before this call to take effect.
        MainScript._Button.SetPauseBG(SCR, IsBestScore);
    }
    public void UpdateHalfChange(float f)
    {
        // Incoming elements take Anim(f) and outgoing ones Anim(1 - f), so the two mirror each
        // other as f changes.
        switch (CurrentState)
        {
            case Main.State.FaceBG:
                MainScript._Button.UpdateMenuButton(Anim.Evaluate(1 - f));
                MainScript._Button.UpdateFaceBG(Anim.Evaluate(f)); 
                break;
            case Main.State.Treasure: MainScript._Button.UpdateTreasureBG(Anim.Evaluate(f)); break;
            case Main.State.Game:
                if (LastState == Main.State.Pause) MainScript._Button.UpdatePauseBG(Anim.Evaluate(1 - f));
                break;
            case Main.State.Menu:
                if (LastState == Main.State.Choose) MainScript._Button.UpdateChooseButton(Anim.Evaluate(1 - f));
                else if (LastState == Main.State.None) MainScript._BackGround.UpdateLoadingBar(Anim.Evaluate(1 - f));
                else if (LastState == Main.State.FaceBG) MainScript._Button.UpdateFaceBG(Anim.Evaluate(1 - f));
                // Runs on every entry into Menu, whatever the previous state, after the outgoing
                // element from the branch above.
                MainScript._Button.UpdateMenuButton(Anim.Evaluate(f));
                break;
            case Main.State.Choose:
                if (LastState == Main.State.Menu)
                {
                    MainScript._Button.UpdateChooseButton(Anim.Evaluate(f));
                    MainScript._Button.UpdateMenuButton(Anim.Evaluate(1 - f));
                }
                else if (LastState == Main.State.ChooseYesNo) MainScript._Button.UpdatePauseBG(Anim.Evaluate(1 - f));
                break;
            case Main.State.ChooseYesNo:
            case Main.State.Win: 
            case Main.State.Lose:
            case Main.State.Pause:
                MainScript._Button.UpdatePauseBG(Anim.Evaluate(f));
                // This one passes 1 - f straight through, without the curve.
                if (LastState == Main.State.EndTreasure) MainScript._Button.UpdateTreasureBG(1 - f);
                break;
            case Main.State.Information:
                break;
            case Main.State.Tutorial:
                break;
        }
    }

    public void SetBlack(bool Boo)
    {
    }

    public void ChangeSceneImage(string Text, Main.State SCR)
    {
        CSImage.GetComponent<TextMesh>().text = Text;
        switch (SCR)
        {
            case Main.State.Game:
                break;
            case Main.State.Menu:
                break;
            case Main.State.Information:
                break;
        }
    }

    public void UpdateBlack(float f)
    {
        // With factor 1, Anim(f) = 0 puts the panel at x = 0 on the camera, and Anim(f) = 1 puts
        // it at x = 768, one width to the right.
        ChangeSceneTexture.transform.localPosition = new Vector3(Anim.Evaluate(f) * 768 * BackGround.factor, 0, 2);
    }
}

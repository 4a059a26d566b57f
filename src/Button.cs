/*
 * Builds and drives a quad-based UI: menu buttons, the in-game HUD, the pause/win/lose dialog, a
 * login panel, a warning board and three treasure chests. Load must run first, because it creates
 * the two shared atlas materials that the later build steps pass to CreatButton, and then builds
 * each group of GameObjects. After that, callers show or hide groups with SetActive. They slide
 * panels by a factor f, fade buttons with SetAlphaButton, and pick atlas cells by rewriting mesh
 * UVs through SetButtonUV. Score, life, stage and timing values are read from and written to
 * GameManage statics. The treasure flow runs ResetAllTreasure, then SetTreasure on a pick, then
 * UpdateTreasure counting down to the Win scene change.
 */
using UnityEngine;
using System.Collections;

public class Button
{
	/// <summary>
	/// Three chest quads, indexed the same way as TreasureValue; they are created and parented
	/// under AllTreasure in LoadGameButton.
	/// </summary>
	private GameObject[] Treasure = new GameObject[3];
	/// <summary>
	/// Camera-attached parent of the whole HUD, so SetState can show or hide every game button,
	/// text and the warning board with one SetActive call.
	/// </summary>
	private GameObject AllGameButton;
	private GameObject HomeButton;

   /// <summary>
   /// Static so that the static SetWarningState can swap its atlas cell.
   /// </summary>
   public static  GameObject WarningButton;
	private GameObject TipsButton;

	private GameObject MusicButton;

	private GameObject BookButton;

	private GameObject UndoButton;

	private GameObject PlayButton;

	private GameObject TutorialButton;

	private GameObject FaceButton;

	private GameObject GCButton;

	private GameObject NewGameButton;

	private GameObject ContinueButton;

	private GameObject BackMenuButton;

	private GameObject YesButton;

	private GameObject NoButton;

	/// <summary>
	/// Question text for the ChooseYesNo and Pause dialogs; its renderer is turned off in Win and
	/// Lose, where WOL is shown instead.
	/// </summary>
	private TextMesh TextMenu;

	private GameObject NextButton;

	private GameObject ShareButton;

	private GameObject QuitButton;

	private GameObject RetryButton;

	private GameObject StageButton;

	private GameObject PauseBG;

	/// <summary>
	/// Atlas for menu buttons; Load sets its texture scale to 1/4 by 1/4, so one UV unit in
	/// CreatButton or SetButtonUV is one cell of a 4x4 grid.
	/// </summary>
	public static Material MenuButtonMaterial;

	/// <summary>
	/// Atlas for game and dialog buttons, scaled to 2 columns by 6 rows of cells.
	/// </summary>
	public static Material ButtonMaterial;

	private TextMesh StageT;

	private TextMesh LifeT;

	private TextMesh ScoreT;

	public static GameObject WarningBoard;

	/// <summary>
	/// Shuffled chest labels "50", "100" and "Life"; the label is not the reward, because
	/// SetTreasure turns "50" into 100 points and "100" into 200.
	/// </summary>
	public string[] TreasureValue = new string[3];

	private GameObject FaceBG;

	/// <summary>
	/// User toggle, on by default; SetWarningBoard shows the board only while this is true.
	/// </summary>
	public static bool IsWarningBoard = true;

	private GameObject LogButton;

	private GameObject WebButton;

	private TextMesh FText;

	/// <summary>
	/// Result text used by the Win and Lose dialogs.
	/// </summary>
	private TextMesh WOL;

	private GameObject AllTreasure;

	public static TextMesh WarningText;

	/// <summary>
	/// Countdown of UpdateTreasure calls left after a chest is opened; zero means no countdown is
	/// running.
	/// </summary>
	private int TimeTreasure;

	/// <summary>
	/// Parks PauseBG off screen to the left at x = -768*factor, with y 0 in Menu and -60*factor in
	/// Game and Tutorial. Menu buttons are reset only when arriving from another state:
	/// UpdateMenuButton(0) gives alpha 1 with colliders on, and UpdateChooseButton(1) gives alpha 0
	/// with colliders off.
	/// </summary>
	public void SetState(Main.State SCR)
	{
		switch (SCR)
		{
		case Main.State.Menu:
			PauseBG.transform.localPosition = new Vector3((-768f) * BackGround.factor, 0, 3);
			AllGameButton.SetActive(false);
			if (Main.LastSCR != Main.State.Menu)
			{
				UpdateMenuButton(0);
				UpdateChooseButton(1);
			}
			break;
		case Main.State.Game:
			PauseBG.transform.localPosition = new Vector3((-768f) * BackGround.factor, (-60f) * BackGround.factor, 3);
			AllGameButton.SetActive(true);
			SetStageText();
			SetLifeText();
			break;
		case Main.State.Tutorial:
			PauseBG.transform.localPosition = new Vector3((-768f) * BackGround.factor, (-60f) * BackGround.factor, 3);
			AllGameButton.SetActive(true);
			// Tutorial hides Undo and, unlike Game, leaves the stage and life texts as they were.
			UndoButton.SetActive(false);

			break;
		}
	}

	public void Load()
	{
		// The materials are created before the Load* calls because LoadPauseBG and LoadGameButton
		// pass ButtonMaterial to CreatButton.
		MenuButtonMaterial = Graphic.CreatAlphaMaterial("Images/MenuButton");
		MenuButtonMaterial.mainTextureScale = new Vector2(1f/4f, 1f/4f);
		ButtonMaterial = Graphic.CreatAlphaMaterial("Images/GameButton");
		ButtonMaterial.mainTextureScale = new Vector2(1f/2f, 1f/6f);
		LoadMenuButton();
		LoadGameButton();
		LoadPauseBG();
		LoadFaceBG();
	}

	/// <summary>
	/// LogButton uses cell column 1 when logged in and column 0 otherwise, in row 0 of the 2x2
	/// FaceButton atlas.
	/// </summary>
	public void UpdateFaceText(string T, bool IsLogged)
	{
		FText.text = T;
		if (IsLogged)
		{
			SetButtonUV(LogButton,1,0);
		}
		else
		{
			SetButtonUV(LogButton,0,0);
		}
	}

	private void LoadFaceBG()
	{
		// A single 2x2 atlas material shared by the Log, Web and Back buttons, which differ only
		// in their UV offsets.
		Material m= Graphic.CreatAlphaMaterial("Images/FaceButton");
		m.mainTextureScale = new Vector2(0.5f, 0.5f);

		FaceBG = CreatButton("FaceBG",new Vector2(550f,375f)*BackGround.factor,new Vector2(0,0),new Vector2(1f,1f),Graphic.CreatAlphaMaterial("Images/FaceBG"));
		FaceBG.transform.parent = Camera.main.transform;
		FaceBG.transform.localPosition=new Vector3((-768f) * BackGround.factor, 0, 3);
		// Removes the BoxCollider that CreatButton added, so the panel itself has no collider
		// while its child buttons keep theirs.
		UnityEngine.Object.Destroy(FaceBG.GetComponent<BoxCollider>());

		LogButton=CreatButton("Log", new Vector2(160f,50f)*BackGround.factor,new Vector2(0,0),new Vector2(1,1),m);
		LogButton.transform.parent = FaceBG.transform;
		LogButton.transform.localPosition=new Vector3(0,25f*BackGround.factor,-1);

		// The Web and Back buttons are kept only as locals and are reached later through the
		// hierarchy or by name.
		GameObject WebButton=CreatButton("Web", new Vector2(160f,50f)*BackGround.factor,new Vector2(0,1),new Vector2(1,1),m);
		WebButton.transform.parent = FaceBG.transform;
		WebButton.transform.localPosition=new Vector3(0,-40f*BackGround.factor,-1);

		GameObject BackButton=CreatButton("Back", new Vector2(160f,50f)*BackGround.factor,new Vector2(1,1),new Vector2(1,1),m);
		BackButton.transform.parent = FaceBG.transform;
		BackButton.transform.localPosition=new Vector3(0,-105f*BackGround.factor,-1);

		GameObject G= UnityEngine.Object.Instantiate(Resources.Load("Models/Text")) as GameObject;
		G.transform.parent = FaceBG.transform;
		G.transform.localPosition=new Vector3(0,110f *BackGround.factor,-0.1f);
		FText=G.GetComponent<TextMesh>();
		FText.fontSize=50;
		// Channel values are divided by 255 to get Unity's 0–1 color range.
		FText.color = new Color(239,239,226,255)/255;
		FText.text="YOU ARE NOT LOGGED IN";
	}

	private void LoadPauseBG()
	{
		// Starts off screen like FaceBG; UpdatePauseBG slides it in along x and keeps its y.
		PauseBG=CreatButton("PauseBG",new Vector2(550f,375f)*BackGround.factor,new Vector2(0,0),new Vector2(1f,1f),Graphic.CreatAlphaMaterial("Images/PauseBG"));
		PauseBG.transform.parent = Camera.main.transform;
		PauseBG.transform.localPosition=new Vector3((-768f) * BackGround.factor, (-60f) * BackGround.factor, 3);
		UnityEngine.Object.Destroy(PauseBG.GetComponent<BoxCollider>());
	
		// Buttons share two slots, 140*factor on the right (Yes, Next, Share) and -140*factor on
		// the left (No, Quit, Retry). SetPauseBG activates exactly one button per slot for each
		// dialog state.
		YesButton=CreatButton("Yes", new Vector2(160f,50f)*BackGround.factor,new Vector2(1,0),new Vector2(1,1),ButtonMaterial);
		YesButton.transform.parent = PauseBG.transform;
		YesButton.transform.localPosition=new Vector3(140f*BackGround.factor,-115f*BackGround.factor,-1);

		NoButton=CreatButton("No", new Vector2(160f,50f)*BackGround.factor,new Vector2(1,1),new Vector2(1,1),ButtonMaterial);
		NoButton.transform.parent = PauseBG.transform;
		NoButton.transform.localPosition=new Vector3(-140f*BackGround.factor,-115f*BackGround.factor,-1);

		GameObject G= UnityEngine.Object.Instantiate(Resources.Load("Models/Text")) as GameObject;
		G.transform.parent = PauseBG.transform;
		// Text offsets here are raw local units, not scaled by BackGround.factor like the button
		// offsets.
		G.transform.localPosition=new Vector3(0,0.5f,-0.01f);
		TextMenu=G.GetComponent<TextMesh>();
		TextMenu.color = new Color(117,76,36,255)/255;
		TextMenu.fontSize=40;

		NextButton=CreatButton("Next", new Vector2(160f,50f)*BackGround.factor,new Vector2(1,2),new Vector2(1,1),ButtonMaterial);
		NextButton.transform.parent = PauseBG.transform;
		NextButton.transform.localPosition=new Vector3(140f*BackGround.factor,-115f*BackGround.factor,-1);

		QuitButton=CreatButton("Quit", new Vector2(160f,50f)*BackGround.factor,new Vector2(0,0),new Vector2(1,1),ButtonMaterial);
		QuitButton.transform.parent = PauseBG.transform;
		QuitButton.transform.localPosition=new Vector3(-140f*BackGround.factor,-115f*BackGround.factor,-1);

		RetryButton=CreatButton("Try", new Vector2(160f,50f)*BackGround.factor,new Vector2(0,5),new Vector2(1,1),ButtonMaterial);
		RetryButton.transform.parent = PauseBG.transform;
		RetryButton.transform.localPosition=new Vector3(-140f*BackGround.factor,-115f*BackGround.factor,-1);

		GameObject G2= UnityEngine.Object.Instantiate(Resources.Load("Models/Text")) as GameObject;
		G2.transform.parent = PauseBG.transform;
		G2.transform.localPosition=new Vector3(0,0.5f,-0.1f);
		WOL=G2.GetComponent<TextMesh>();
		WOL.fontSize=40;
		WOL.color = new Color(117,76,36,255)/255;
		// A placeholder string that SetPauseBG overwrites for Win and Lose.
		WOL.text="CONGRATULATION !\nLEVEL 1 COMPLETE";

		ShareButton=CreatButton("Share", new Vector2(160f,50f)*BackGround.factor,new Vector2(1,3),new Vector2(1,1),ButtonMaterial);
		ShareButton.transform.parent = PauseBG.transform;
		ShareButton.transform.localPosition=new Vector3(140f*BackGround.factor,-115f*BackGround.factor,-1);
	}

	private void LoadMenuButton()
	{
		// The root is a fresh object at the origin, so each child's world position is its
		// factor-scaled offset plus CameraScripts.MenuOffPosition.
		GameObject root=new GameObject("AllMenuButton");
		PlayButton=CreatButton("Play", new Vector2(340f,110f)*BackGround.factor,new Vector2(0,0),new Vector2(2,1),MenuButtonMaterial);
		// Play and Continue sit at the same spot (0,-390), so only one group should be faded in at
		// a time, as SetState does.
		PlayButton.transform.position = (new Vector3(0, (-390), 0)) * BackGround.factor + CameraScripts.MenuOffPosition;
		PlayButton.transform.parent = root.transform;
		// Every menu button starts at alpha 0 with its collider off until SetState(Menu) fades the
		// main set in.
		SetAlphaButton(PlayButton,0);
		TutorialButton=CreatButton("Tutorial", new Vector2(510f,220f)*BackGround.factor,new Vector2(0,2),new Vector2(3,2),MenuButtonMaterial);
		TutorialButton.transform.position = (new Vector3(120, 140, 0)) * BackGround.factor + CameraScripts.MenuOffPosition;
		TutorialButton.transform.parent = root.transform;
		SetAlphaButton(TutorialButton,0);
		FaceButton=CreatButton("Face", new Vector2(170f,110f)*BackGround.factor,new Vector2(2,0),new Vector2(1,1),MenuButtonMaterial);
		FaceButton.transform.position = (new Vector3(310, -390, 0)) * BackGround.factor + CameraScripts.MenuOffPosition;
		FaceButton.transform.parent = root.transform;
		SetAlphaButton(FaceButton,0);
		GCButton=CreatButton("GC", new Vector2(170f,110f)*BackGround.factor,new Vector2(3,0),new Vector2(1,1),MenuButtonMaterial);
		GCButton.transform.position = (new Vector3(310, -290, 0)) * BackGround.factor + CameraScripts.MenuOffPosition;
		GCButton.transform.parent = root.transform;
		SetAlphaButton(GCButton,0);

		NewGameButton=CreatButton("NewGame", new Vector2(340f,110f)*BackGround.factor,new Vector2(0,1),new Vector2(2,1),MenuButtonMaterial);
		NewGameButton.transform.position = (new Vector3(0, -290, 0)) * BackGround.factor + CameraScripts.MenuOffPosition;
		NewGameButton.transform.parent = root.transform;
		SetAlphaButton(NewGameButton,0);

		ContinueButton=CreatButton("Continue", new Vector2(340f,110f)*BackGround.factor,new Vector2(2,1),new Vector2(2,1),MenuButtonMaterial);
		ContinueButton.transform.position = (new Vector3(0, -390, 0)) * BackGround.factor + CameraScripts.MenuOffPosition;
		ContinueButton.transform.parent = root.transform;
		SetAlphaButton(ContinueButton,0);

		BackMenuButton=CreatButton("BackMenu", new Vector2(170f,110f)*BackGround.factor,new Vector2(3,2),new Vector2(1,1),MenuButtonMaterial);
		BackMenuButton.transform.position = (new Vector3(-310, -390, 0)) * BackGround.factor + CameraScripts.MenuOffPosition;
		BackMenuButton.transform.parent = root.transform;
		SetAlphaButton(BackMenuButton,0);

		Material m= Graphic.CreatAlphaMaterial("Images/MusicButton");
		m.mainTextureScale = new Vector2(1f/2f, 1);
		// A stored value of 0 or 1 gives cell column 0; any other stored value gives column 1.
		int SI=PlayerPrefs.GetInt("Music");
		if ((SI ==1)||(SI ==0))
		{
			SI=0;
		}
		else
		{
			SI=1;
		}
		MusicButton = CreatButton("Music", new Vector2(100f,100f)*BackGround.factor,new Vector2(0,0),new Vector2(1,1),m);
		MusicButton.transform.parent = root.transform;
		MusicButton.transform.localPosition=(new Vector3(310, -190, 0)) * BackGround.factor+ CameraScripts.MenuOffPosition;
		SetAlphaButton(MusicButton,0);
		SetButtonUV(MusicButton,SI,0);
	}

	/// <summary>
	/// Colliders are changed only at exactly 0 or 1, so during a fade they keep their earlier
	/// state. For example, fading from 1 toward 0 leaves the collider enabled at 0.5 and turns it
	/// off only when f reaches 0.
	/// </summary>
	public static void SetAlphaButton(GameObject G,float f)
	{
		Graphic.SetAlpha(G,f);
		if (f ==0)
		{
			G.GetComponent<Collider>().enabled=false;
		}
		else if (f==1)
		{
			G.GetComponent<Collider>().enabled=true;
		}
	}

	private void LoadGameButton()
	{
		AllGameButton = new GameObject("AllGameButton");
		AllGameButton.transform.parent = Camera.main.transform;
		// Put 50 units in front of the camera, so the HUD moves with the view.
		AllGameButton.transform.localPosition = new Vector3(0,0,50);
		HomeButton=CreatButton("Home", new Vector2(160f,50f)*BackGround.factor,new Vector2(0,0),new Vector2(1,1),ButtonMaterial);
		HomeButton.transform.parent = AllGameButton.transform;
		HomeButton.transform.localPosition=new Vector3(-280,462.5f,0)*BackGround.factor;
		WarningButton=CreatButton("Warning", new Vector2(160f,50f)*BackGround.factor,new Vector2(0,4),new Vector2(1,1),ButtonMaterial);
		WarningButton.transform.parent = AllGameButton.transform;
		WarningButton.transform.localPosition=new Vector3(-280,412.5f,0)*BackGround.factor;
		TipsButton=CreatButton("Tips", new Vector2(160f,50f)*BackGround.factor,new Vector2(0,2),new Vector2(1,1),ButtonMaterial);
		TipsButton.transform.parent = AllGameButton.transform;
		TipsButton.transform.localPosition=new Vector3(-280,362.5f,0)*BackGround.factor;
		UndoButton=CreatButton("Undo", new Vector2(280f,120f)*BackGround.factor,new Vector2(0,0),new Vector2(1,1),Graphic.CreatAlphaMaterial("Images/UndoButton"));
		UndoButton.transform.parent = AllGameButton.transform;
		UndoButton.transform.localPosition=new Vector3(10,410,0)*BackGround.factor;

		GameObject G= UnityEngine.Object.Instantiate(Resources.Load("Models/Text")) as GameObject;
		G.transform.parent = AllGameButton.transform;
		G.transform.localPosition=new Vector3(285f,460f,0)*BackGround.factor;
		ScoreT=G.GetComponent<TextMesh>();
		ScoreT.fontSize=35;
		ScoreT.text=GameManage.Score.ToString();
		ScoreT.color = new Color(187,102,21,255)/255;

		GameObject G1= UnityEngine.Object.Instantiate(Resources.Load("Models/Text")) as GameObject;
		G1.transform.parent = AllGameButton.transform;
		G1.transform.localPosition=new Vector3(285f,385f,0)*BackGround.factor;
		StageT=G1.GetComponent<TextMesh>();
		StageT.fontSize=35;
		StageT.color = new Color(187,102,21,255)/255;

		GameObject G2= UnityEngine.Object.Instantiate(Resources.Load("Models/Text")) as GameObject;
		G2.transform.parent = AllGameButton.transform;
		G2.transform.localPosition=new Vector3(305,350,0)*BackGround.factor;
		LifeT=G2.GetComponent<TextMesh>();
		LifeT.fontSize=40;
		LifeT.color = new Color(187,102,21,255)/255;

		Material m= Graphic.CreatAlphaMaterial("Images/Treasure");
		m.mainTextureScale = new Vector2(1f/2f, 1);
		AllTreasure=Graphic.DrawNormalObject("AllTreasure",new Vector2(600f,100f)*BackGround.factor,Graphic.CreatAlphaMaterial("Images/Sellect"));
		AllTreasure.transform.parent = AllGameButton.transform;
		// The chest group starts off screen to the right at x = 768*factor; UpdateTreasureBG
		// slides it toward 0.
		AllTreasure.transform.localPosition=new Vector3(768f*BackGround.factor,0.75f,0);

		for(int i=0;i<3;i++)
		{
			Treasure[i]=CreatButton("T"+i,new Vector2(250f,250f)*BackGround.factor,Vector2.zero,Vector2.one,m);
			Treasure[i].transform.parent = AllTreasure.transform;
			// Spaces the chests 3.4 local units apart, at x = -3.4, 0 and 3.4 for i = 0, 1 and 2.
			Treasure[i].transform.localPosition=new Vector3(3.4f*(i-1),-2f,0);
		}

		// The warning board is parented under this object afterwards, so it is hidden along with
		// the HUD until SetState activates the group.
		AllGameButton.SetActive(false);

		WarningBoard=Graphic.DrawNormalObject("Board",new Vector2(800f,400f)*BackGround.factor,Graphic.CreatAlphaMaterial("Images/WarningBoard"));
		WarningBoard.transform.parent = AllGameButton.transform;
		WarningBoard.transform.localPosition=new Vector3(0f,270f*BackGround.factor,-5f);

		GameObject Text=UnityEngine.Object.Instantiate(Resources.Load("Models/Text")) as GameObject;
		Text.transform.parent = WarningBoard.transform;
		Text.transform.localPosition=new Vector3(0,0.25f,-0.1f);
		Text.transform.localEulerAngles=Vector3.zero;
		WarningText=Text.GetComponent<TextMesh>();
		WarningText.fontSize=50;
		WarningText.color = new Color(117,76,36,255)/255;

		// The board's continue button is not kept in a field; it is found later only through the
		// hierarchy or by name.
		GameObject CB=CreatButton("Continue",new Vector2(160f,50f)*BackGround.factor,new Vector2(0,1),new Vector2(1,1),ButtonMaterial);
		CB.transform.parent = WarningBoard.transform;
		CB.transform.localPosition= new Vector3(0,-50f *BackGround.factor,-0.1f);
	}

	/// <summary>
	/// Music on shows cell column 0 and music off shows column 1; this matches the column
	/// LoadMenuButton picks from the stored preference at startup.
	/// </summary>
	public void SetMusicButton(bool IsMusic)
	{
		if (IsMusic)
		{

			SetButtonUV(MusicButton,0,0);
		}
		else
		{
			SetButtonUV(MusicButton,1,0);
		}
	}

	/// <summary>
	/// Flips the flag and swaps WarningButton between columns 0 and 1 of row 4, the row it was
	/// created with.
	/// </summary>
	public static void SetWarningState()
	{
		if (IsWarningBoard)
		{
			IsWarningBoard=false;
			SetButtonUV(WarningButton,1,4);
		}
		else
		{
			IsWarningBoard=true;
			SetButtonUV(WarningButton,0,4);
		}
	}
	/// <summary>
	/// The board needs both the user toggle and the caller's IsWB flag. Maps 4, 6 and 8 have text,
	/// and any other Map value shows the board with an empty message.
	/// </summary>
	public static void SetWarningBoard(int Map,bool IsWB)
	{
		if (IsWarningBoard && IsWB)
		{
			Button.WarningBoard.SetActive(true);
			string msg=string.Empty;
			switch (Map)
			{
			case 4:
				msg="Beware the black ghost pirate! Don't need to destroy\nthis pirate. It can not be destroyed.";
				break;
			case 6:
				msg="Beware the blue pirate! This crazy corsair packs a\npunch with twin cannons of his own.";
				break;
			case 8:
				msg="Beware the green pirate! This pirate will try to\navoid yours guns. Good luck tricking it.";
				break;
			}
			Button.WarningText.text=msg;
		}
		else
		{
			Button.WarningBoard.SetActive(false);
		}
	}

	/// <summary>
	/// IsnewScore is read only in the Lose case. Each dialog case switches the full set of buttons
	/// so that nothing left over from a previous state stays visible.
	/// </summary>
	public void SetPauseBG(Main.State SCR,bool IsnewScore)
	{
		switch (SCR)
		{
		case Main.State.ChooseYesNo:
			RetryButton.SetActive(false);
			YesButton.SetActive(true);
			NoButton.SetActive(true);
			NextButton.SetActive(false);
			QuitButton.SetActive(false);
			TextMenu.GetComponent<Renderer>().enabled=true;
			WOL.GetComponent<Renderer>().enabled=false;
			ShareButton.SetActive(false);
			TextMenu.text="START NEW GAME\nOLD DATA WILL BE LOST ?";
			break;
		case Main.State.Pause:
			RetryButton.SetActive(false);
			YesButton.SetActive(true);
			NoButton.SetActive(true);
			NextButton.SetActive(false);
			QuitButton.SetActive(false);
			TextMenu.GetComponent<Renderer>().enabled=true;
			WOL.GetComponent<Renderer>().enabled=false;
			ShareButton.SetActive(false);
			TextMenu.text="DO YOU WANT TO QUIT THE GAME ?";
			break;
		case Main.State.Win:
			// Splits the seconds count into parts, for example 3725 gives h=1, m=2, s=5, which is
			// padded to "01:02:05". Hours are padded but not wrapped, so 100 hours shows as "100".
			int s=GameManage.TimeGame%60;
			int m=(GameManage.TimeGame/60)%60;
			int h=GameManage.TimeGame/3600;
			string SS=s.ToString();
			if (SS.Length <2)
			{
				SS="0"+SS;
			}
			string SM=m.ToString();
			if (SM.Length<2)
			{
				SM="0"+SM;
			}
			string SH=h.ToString();
			if (SH.Length<2)
			{
				SH="0"+SH;
			}
			string t=SH+":"+SM+":"+SS;
			// The labels below read index 0 as the time bonus and index 1 as the move bonus.
			int[] Bonus=GameManage.GetBonusTimeScore(GameManage.TimeGame,GameManage.NumberOfMove);
			WOL.GetComponent<Renderer>().enabled=true;
			WOL.text="  CONGRATULATION !\n"+
				"\nLEVEL "+(GameManage.CurrentMap+1)+" COMPLETE"+
				"\nMOVE: "+GameManage.NumberOfMove+" (Bonus "+Bonus[1]+")"+
				"\nTIME: "+t+" (Bonus "+Bonus[0]+")";
			YesButton.SetActive(false);
			NoButton.SetActive(false);
			NextButton.SetActive(true);
			QuitButton.SetActive(true);
			TextMenu.GetComponent<Renderer>().enabled=false;
			ShareButton.SetActive(false);
			RetryButton.SetActive(false);
			// Refreshing the score can also award a bonus life through SetScoreText.
			SetScoreText();
			break;
		case Main.State.Lose:
			WOL.GetComponent<Renderer>().enabled=true;
			if (IsnewScore)
			{
				WOL.text="GAME OVER "+
					"\n\nMAXIMUM LEVEL : "+(GameManage.CurrentMap+1)+
					"\nNEW BEST SCORE : "+GameManage.Score;
			}
			else
			{
				WOL.text="GAME OVER "+
					"\n\nMAXIMUM LEVEL : "+(GameManage.CurrentMap+1)+
					"\nTOTAL SCORE : "+GameManage.Score+
					"\nBEST SCORE : "+Data.GetBS();
			}
			YesButton.SetActive(false);
			NoButton.SetActive(false);
			NextButton.SetActive(false);
			QuitButton.SetActive(false);
			RetryButton.SetActive(true);
			TextMenu.GetComponent<Renderer>().enabled=false;
			ShareButton.SetActive(true);
			break;
		case Main.State.Treasure:
		{
			// Chest values are reshuffled each time the Treasure state is entered.
			ResetAllTreasure();
			break;
		}
		}
	}

	/// <summary>
	/// Does nothing while the counter is zero. After SetTreasure sets it to 100, the 100th call
	/// starts the half-scene change to Win.
	/// </summary>
	public void UpdateTreasure()
	{
		if (TimeTreasure >0)
		{
			TimeTreasure--;
			if (TimeTreasure ==0)
			{
				Main M=Camera.main.GetComponent<Main>();
				M.DoChangeHalf(Main.State.Win,Main.TimeChangeScene/2);
			}
		}
	}

	public void SetTreasure(int n)
	{
		// Each call restarts the countdown and opens chest n, which must be 0–2 to index Treasure
		// and TreasureValue.
		TimeTreasure=100;
		SetTreasureUV(n,true);
		switch (TreasureValue[n])
		{
		case "50":
			GameManage.Score+=100;
			// The score goes through SetScoreText, so a treasure can also cross the bonus-life
			// threshold. The Life case changes lives directly.
			SetScoreText();
			CreatScore(Treasure[n].transform.position,"100");
			break;
		case "100":
			GameManage.Score+=200;
			SetScoreText();
			CreatScore(Treasure[n].transform.position,"200");
			break;
		case "Life":
			GameManage.CurrentLife+=1;
			SetLifeText();
			CreatScore(Treasure[n].transform.position,"Life");
			break;
		}
	}

	public void CreatScore(Vector3 Position,string S)
	{
		// The popup text is placed at the chest position with the camera's rotation so it faces
		// the view, then moved up 0.15 along its own up axis.
		GameObject G= UnityEngine.Object.Instantiate(Resources.Load("Models/Text"),Position,Camera.main.transform.rotation) as GameObject;
		TextMesh txt=G.GetComponent<TextMesh>();
		txt.color = new Color(239,239,226,255)/255;
		txt.fontSize=50;
		G.transform.position+=(G.transform.up*0.15f);
		txt.text="Bonus "+S;
		G.layer=11;
		ScoreMesh SM=G.AddComponent<ScoreMesh>();
		SM.Load(txt,0,2);
	}

	/// <summary>
	/// Closed chests use cell column 0 and open chests column 1 of the 2-column Treasure atlas,
	/// with the same vertex-to-UV order as SetButtonUV.
	/// </summary>
	private void SetTreasureUV(int n,bool IsOpen)
	{
		MeshFilter Filter = Treasure[n].GetComponent<MeshFilter>();
		int Length=0;
		if (IsOpen)
		{
			Length=1;
		}
		Vector2[] uv = new Vector2[4];
		uv[1] = new Vector2(Length, 0f);
		uv[0] = new Vector2(Length+1, 0f);
		uv[3] = new Vector2(Length+1, 1f);
		uv[2] = new Vector2(Length, 1f);
		Filter.mesh.uv = uv;
	}

	/// <summary>
	/// m is the cell column and n the cell row in the material's scaled atlas. For example, (1,4)
	/// on ButtonMaterial covers u 0.5–1 and v 4/6–5/6. Reading MeshFilter.mesh gives each object
	/// its own mesh instance, so changing one button's UVs leaves the others unchanged. The array
	/// of four must match the plane's vertex count, or Unity rejects the assignment.
	/// </summary>
	public static void SetButtonUV(GameObject G,int m,int n)
	{
		MeshFilter Filter = G.GetComponent<MeshFilter>();
		Vector2[] uv = new Vector2[4];
		uv[1] = new Vector2(m, n);
		uv[0] = new Vector2(m+1, n);
		uv[3] = new Vector2(m+1, n+1);
		uv[2] = new Vector2(m, n+1);
		Filter.mesh.uv = uv;
	}

	/// <summary>
	/// Stops any running countdown, then draws the three values without replacement, so each value
	/// lands on exactly one chest, and shows all chests closed.
	/// </summary>
	private void ResetAllTreasure()
	{
		TimeTreasure=0;
		ArrayList ValueData=new ArrayList();
		ValueData.Add("50");
		ValueData.Add("100");
		ValueData.Add("Life");
		for (int i = 0; i < 3; i++)
		{
			// The integer overload of Random.Range excludes its maximum, so the index always falls
			// within the items still in the list.
			string Value = (string) ValueData[Random.Range(0, ValueData.Count)];
			ValueData.Remove(Value);
			TreasureValue[i]=Value;
			SetTreasureUV(i,false);
		}
	}

	/// <summary>
	/// f=1 places the panel fully off screen at x = -768*factor, and f=0 centers it; values in
	/// between interpolate linearly.
	/// </summary>
	public void UpdateFaceBG(float f)
	{
		FaceBG.transform.localPosition = new Vector3((-768f) * BackGround.factor*f, 0, 3);
	}

	public void UpdatePauseBG(float f)
	{
		PauseBG.transform.localPosition = new Vector3((-768f) * BackGround.factor*f, PauseBG.transform.localPosition.y, 3);
	}
	/// <summary>
	/// The mirror of the pause slide: f=1 is off screen to the right and f=0 is centered.
	/// </summary>
	public void UpdateTreasureBG(float f)
	{
		AllTreasure.transform.localPosition = new Vector3(768f * BackGround.factor*f,0.75f, 0);
	}
	/// <summary>
	/// f=0 shows the buttons fully and makes them clickable, and f=1 hides them; the colliders
	/// switch only at these endpoints.
	/// </summary>
	public void UpdateChooseButton(float f)
	{
		SetAlphaButton(NewGameButton,1 - f);
		SetAlphaButton(ContinueButton,1 - f);
		SetAlphaButton(BackMenuButton,1 - f);
	}

	public void UpdateMenuButton(float f)
	{
		SetAlphaButton(PlayButton,1 - f);
		SetAlphaButton(TutorialButton,1 - f);
		SetAlphaButton(FaceButton,1 - f);
		SetAlphaButton(GCButton,1 - f);
		SetAlphaButton(MusicButton,1 - f);
	}

	/// <summary>
	/// UVOff and UVLength are in atlas cells, for example (0,2) with length (3,2) for the tutorial
	/// button. The collider is added after the mesh so it fits the plane's bounds, and layer 10
	/// marks the object as a button.
	/// </summary>
	public static GameObject CreatButton(string Name,Vector2 Size,Vector2 UVOff,Vector2 UVLength,Material Mat)
	{
		GameObject ObjectButton= new GameObject(Name);
		ObjectButton.AddComponent<MeshRenderer>();
		MeshFilter ObjectMesh=ObjectButton.AddComponent<MeshFilter>();
		ObjectMesh.mesh=Graphic.DrawPlane(Size,UVOff,UVLength);
		ObjectButton.GetComponent<Renderer>().material=Mat;
		ObjectButton.AddComponent<BoxCollider>();
		ObjectButton.layer=10;
		return ObjectButton;
	}

	public void SetUndoButton()
	{
		UndoButton.SetActive(GameManage.IsUndo);
	}
	
	/// <summary>
	/// When the score reaches the threshold, this grants one life and raises the threshold by 2000,
	/// once per call. For example, with a threshold of 2000 and a score of 4100, one life is
	/// granted and the threshold becomes 4000; the next call grants another.
	/// </summary>
	public void SetScoreText()
	{
		if (GameManage.Score >=GameManage.BonusLifeScore)
		{
			GameManage.CurrentLife+=1;
			SetLifeText();
			GameManage.BonusLifeScore+=2000;
			Music.PlayBonusSound();
		}
		ScoreT.text="SCORE "+GameManage.Score;
	}
	public void SetStageText()
	{
		StageT.text="LEVEL "+(GameManage.CurrentMap+1);
	}
	public void SetLifeText()
	{
		// Clamping with a float upper bound returns a float, so negative lives show as "x0" and
		// whole values print without decimals, such as "x3".
		LifeT.text="x"+Mathf.Clamp(GameManage.CurrentLife,0,float.PositiveInfinity);
	}
}

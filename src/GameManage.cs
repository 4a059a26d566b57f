/*
 * Runs a turn-based game on an 11-by-11 grid spanning -5 to 5, with the player ship at index 0 of
 * AllShip and enemy ships after it. Trees sit in AllDanger, markers left where ships died sit in
 * AllGhost, and four helix tiles sit at the corners. Load builds the shared objects once, and
 * SetState then fills a map through LoadGame or LoadContinueGame. UpdateGame runs once per tick
 * and steps a state machine through player turn, move or fire, enemy turn, enemy move and enemy
 * fire, counting frames in CurrentTime up to TimeMove. SaveData snapshots the board before each
 * player action so UndoMove can roll back one step, and DestroyGame empties the lists between
 * maps.
 */
using UnityEngine;
using System.Collections;
using System;
public class GameManage {
	/// <summary>
	/// CurrentLife is reset to this value by ResetGame and when the tutorial starts.
	/// </summary>
	static int MaxLife=5;
	/// <summary>
	/// Map index that GetDataMap and the bonus formula split into zone = CurrentMap/9 and level =
	/// CurrentMap%9, so map 20 is zone 2, level 2.
	/// </summary>
	public static int CurrentMap=0;
	public static int CurrentLife=MaxLife;
	public static int Score=0;
	
	/// <summary>
	/// TimeGame and NumberOfMove are restored from the save and feed GetBonusTimeScore.
	/// NumberOfMove rises by one on each committed player action.
	/// </summary>
	public static int TimeGame;
	public static int NumberOfMove;
	/// <summary>
	/// True only between SaveData and the next UndoMove or ClearData. UndoMove does nothing while
	/// it is false.
	/// </summary>
	public static bool IsUndo;
	
	/// <summary>
	/// One-cell grid steps on x and y. GetEightDirection hands them out counterclockwise starting
	/// from Up.
	/// </summary>
	public static Vector2 
					Up=new Vector2(0,1),
					Down=new Vector2(0,-1),
					Left=new Vector2(-1,0),
					Right=new Vector2(1,0),
					
					UpLeft=new Vector2(-1,1),
					UpRight=new Vector2(1,1),
					DownLeft=new Vector2(-1,-1),
					DownRight=new Vector2(1,-1);
	/// <summary>
	/// Sentinel directions compared against GetInput.CurrentDirection. Both lie outside the
	/// one-step range, so neither can equal a real step. The AI helpers return Unvalid when no
	/// direction is open.
	/// </summary>
	public static Vector2 
					Fire=new Vector2(2,2),
					Unvalid=new Vector2(100,100);
	/// <summary>
	/// Frames per animation phase. Load replaces it with targetFrameRate/2.5, so 60 fps gives 24
	/// frames. The frame-equality checks in UpdateGame need it to be a whole number.
	/// </summary>
	public static float TimeMove=12;
	public GetInput _GetInput;
	
	/// <summary>
	/// Score threshold for the next bonus life. It is reset to 2000 and otherwise recomputed as the
	/// next multiple of 2000 above Score, so a score of 4500 gives 2000*(2+1) = 6000.
	/// </summary>
	public static int BonusLifeScore=2000;
	
	GameObject Banner;
	
	/// <summary>
	/// Restores life, map and score to their starting values and refreshes the score label. A Main
	/// component must sit on the main camera.
	/// </summary>
	public void ResetGame()
	{
		CurrentLife=MaxLife;
		CurrentMap=0;
		Score=0;
		Main M=Camera.main.GetComponent<Main>();
		M._Button.SetScoreText();
		BonusLifeScore=2000;
	}
	/// <summary>
	/// Only starts or stops Main's game timer. Game resumes it, each other listed state pauses it,
	/// and any state not listed leaves the timer as it is.
	/// </summary>
	public void SetHalfState(Main.State SCR)
	{
		Main M=Camera.main.GetComponent<Main>();
		switch(SCR)
		{
		case Main.State.Pause:
			
			M.StopTimeGame();
			break;
		
		case Main.State.Menu:
			
			M.StopTimeGame();
			break;
		
		case Main.State.Win:
		case Main.State.Lose:
		case Main.State.Treasure:
		case Main.State.Warning:
			
			M.StopTimeGame();
			break;
		
		case Main.State.Game:
			
			M.StartTimeGame();
			break;
		}
	}
	/// <summary>
	/// Menu tears the board down. Game clears the old board, then loads saved progress or
	/// CurrentMap, and refreshes every label. Tutorial resets score, life and map without loading a
	/// board.
	/// </summary>
	public void SetState(Main.State SCR)
	{
		Main M=Camera.main.GetComponent<Main>();
		switch(SCR)
		{
		case Main.State.Menu:
			
			M.StartSleepyTime();
			DestroyGame();
			break;
		
		case Main.State.Game:
			// The board must be empty first because the load methods append to the lists. The
			// white ship survives, since DestroyGame skips type "W".
			DestroyGame();
			
			// LoadContinueGame clears this flag, so a later entry into Game loads a fresh map.
			if(IsContinueGame)
			{
				LoadContinueGame();
			}
			else	LoadGame(CurrentMap);
			// A new board always starts on the player's turn, never partway through an enemy
			// phase.
			State=GameSCR.PlayerTurn;
			M._Button.SetScoreText();
			M._Button.SetLifeText();
			M._Button.SetStageText();
			break;
		case Main.State.Tutorial:
			Score=0;
			M._Button.SetScoreText();
			CurrentLife=MaxLife;
			M._Button.SetLifeText();
			CurrentMap=0;
			M._Button.SetStageText();
			break;
		}
	}
	/// <summary>
	/// Shared by all four helix objects, so UpdateHelix scrolling its offset animates every helix
	/// together.
	/// </summary>
	public static Material HelixMaterial;
	/// <summary>
	/// One-time setup that must run before LoadGame, which relies on WhiteShip and on the helices
	/// that LoadMap adds. The arrow texture is scaled so one sixth of its width shows at a time.
	/// </summary>
	public void Load(GetInput G)
	{
		AllArrowMaterial=Graphic.CreatAlphaMaterial("Images/AllArrow");
		AllArrowMaterial.mainTextureScale=new Vector2(1f/6,1);
		
		GameObject PlayerShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/WhiteShip"));
		WhiteShip=PlayerShip.GetComponent<Ship>();
		WhiteShip.Load("W",Vector3.zero);
		
		TimeMove=Application.targetFrameRate/2.5f;
		
		// Fills AllHelix, which spawning, movement and targeting checks all query.
		LoadMap();
		_GetInput=G;
	}
	/// <summary>
	/// Used by LoadGame to keep spawn cells off the helices.
	/// </summary>
	bool CheckOnHelix(Vector2 CP)
	{
		for(int i=0;i<AllHelix.Count;i++)
		{
			if(((Helix)AllHelix[i]).OnHelix(CP))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Adds a time bonus and a move bonus to Score and returns them as [time, move]. The move bonus
	/// is computed from the static NumberOfMove. Take map 11 (zone 1, level 2) with TimeGame 30 and
	/// 15 moves: time gives 20+10+4-30 = 4, and moves give (10+5+8-15)*2 = 16. Clamping at zero
	/// means a slow or long game never loses score.
	/// </summary>
	public static int[] GetBonusTimeScore(int TimeGame,int NOM)
	{
		int ZoneGame=CurrentMap/9;
		int LevelGame=CurrentMap%9;
		
		int[] BS=new int[2];
		BS[0]=(int)Mathf.Clamp(((20+(ZoneGame*10)+(LevelGame*2))-TimeGame),0,float.PositiveInfinity);
		BS[1]=(int)Mathf.Clamp(((10+(ZoneGame*5)+(LevelGame*4))-NumberOfMove),0,float.PositiveInfinity)*2;
		Score+=BS[0];
		Score+=BS[1];
		return BS;
	}
	/// <summary>
	/// Builds the spawn recipe as space-separated tag and count pairs, which LoadGame reads two at
	/// a time. The level picks the mix and the zone raises the counts. EasyZone = Zone-2, floored
	/// at 0, adds red ships only from zone 3 on. Map 0 gives "D 2 YS 4 RS 0". Map 30 (zone 3, level
	/// 3) gives "D 5 YS 7 RS 5".
	/// </summary>
	string GetDataMap(int Map)
	{
		int Level=Map%9;
		int Zone=Map/9;
		int EasyZone=Zone-2;
		
		if(EasyZone<0)
			EasyZone=0;
		switch(Level)
		{
		case 0:
			return"D "+(2+Zone)+" YS "+(4+Zone)+" RS "+(EasyZone);
		case 1:
			return"D "+(3+Zone)+" YS "+(5+Zone)+" RS "+(EasyZone);
		case 2:
			return"D "+(4+Zone)+" YS "+(6+Zone)+" RS "+(EasyZone);
		case 3:
			return"D "+(2+Zone)+" YS "+(4+Zone)+" RS "+(Zone+1+EasyZone);
		case 4:
			return"D "+(2+Zone)+" YS "+(4+Zone)+" BlS "+(1)+" RS "+(EasyZone);
		case 5:
			return"D "+(2+Zone)+" YS "+(4+Zone)+" BlS "+(1)+" RS "+(1+Zone+EasyZone);
		case 6:
			return"D "+(2+Zone)+" YS "+(4+Zone)+" BS "+(1+Zone)+" RS "+(EasyZone);
		case 7:
			return"D "+(6+Zone)+" YS "+(8+Zone)+" RS "+(EasyZone);
		case 8:
			return"D "+(2+Zone)+" YS "+(4+Zone)+" GS "+(1+Zone)+" RS "+(EasyZone);
		}
		// Reached only for a negative Map, where the level is negative. LoadGame then finds no tag
		// and spawns nothing.
		return string.Empty;
	}
	/// <summary>
	/// Rebuilds a saved board from newline-separated records: 0 ships, 1 trees, 2 ghosts, 3 life, 4
	/// score, 5 map, 6 time, 7 moves. Entries within a record are split on '&amp;', and fields
	/// within an entry on spaces. It appends to the lists, so DestroyGame must run first.
	/// </summary>
	public void LoadContinueGame()
	{
		string data=Data.GetData();
	
		string[] A=data.Split("\n"[0]);
		CurrentLife=int.Parse(A[3]);
		Score=int.Parse(A[4]);
		// Same next-multiple-of-2000 rule as UndoMove, so a restored score does not award a bonus
		// life it already earned.
		BonusLifeScore=2000*((Score/2000)+1);

		CurrentMap=int.Parse(A[5]);
		LoadWarning(CurrentMap);
		TimeGame=int.Parse(A[6]);
		NumberOfMove=int.Parse(A[7]);
		
		string[] ShipData=A[0].Split("&"[0]);
		// The save holds only the white ship, or the white ship plus one entry whose type's second
		// letter is 'l' (a black ship), which CheckWin already counts as cleared. In that case it
		// starts the next map instead of restoring this one.
		if(ShipData.Length<=1||(ShipData.Length==2&&ShipData[1][1].ToString()=="l"))
		{
			
			CurrentMap++;
			LoadGame(CurrentMap);
			IsContinueGame=false;
			return;
		}
		string[] DangerPos=A[1].Split("&"[0]);
		// An empty ghost record is skipped, because splitting it would yield one empty entry with
		// no coordinates to parse.
		if(A[2]!=string.Empty)
		{
			string[] Ghost=A[2].Split("&"[0]);
			for(int i=0;i<Ghost.Length;i++)
			{
				string[] DP=Ghost[i].Split(" "[0]);
				GameObject DangerObj=	(GameObject)GameObject.Instantiate(Resources.Load("Models/Danger"));
				Danger DangerSCR=DangerObj.AddComponent<Danger>();
				DangerSCR.Load(new Vector3(float.Parse(DP[0]),0.01f,float.Parse(DP[1])));
				AllGhost.Add(DangerSCR);
			}
		}
		
		Main M=Camera.main.GetComponent<Main>();
		// Undo is unavailable until the first SaveData on the restored board.
		IsUndo=false;
		M._Button.SetUndoButton();

		for(int i=0;i<DangerPos.Length;i++)
		{
			string[] DP=DangerPos[i].Split(" "[0]);
			GameObject DangerObj=	(GameObject)GameObject.Instantiate(Resources.Load("Models/Tree"));
			Danger DangerSCR=DangerObj.AddComponent<Danger>();
			DangerSCR.Load(new Vector3(float.Parse(DP[0]),0.01f,float.Parse(DP[1])));
			AllDanger.Add(DangerSCR);
		}
		
		for(int i=0;i<ShipData.Length;i++)
		{
			string[] SP=ShipData[i].Split(" "[0]);
			// The white ship is reused rather than created. AllShip is cleared here so it lands at
			// index 0, which means the "W" entry must come first or ships added before it are
			// lost.
			if(SP[0]=="W")
			{
				AllShip.Clear();
				AllShip.Add(WhiteShip);
				// Fields 1 and 2 are grid x and y. Fields 3 and 4 are the facing direction.
				WhiteShip.MoveTo(new Vector2(	float.Parse(SP[1]),float.Parse(SP[2])));
				WhiteShip.SetRotation(new Vector2(float.Parse(SP[3]),float.Parse(SP[4])));
				WhiteShip.DisableArrow();
			}
			else if(SP[0]=="Y")
			{
				GameObject YellowShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/YellowShip"));
				Ship YellowShipSCR =YellowShip.GetComponent<Ship>();
				YellowShipSCR.Load("Y",new Vector3(	float.Parse(SP[1]),0,float.Parse(SP[2])));
				YellowShipSCR.SetRotation(new Vector2(float.Parse(SP[3]),float.Parse(SP[4])));
				AllShip.Add(YellowShipSCR);
			}
			else if(SP[0]=="R")
			{
				GameObject RedShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/RedShip"));
				Ship RedShipSCR =RedShip.GetComponent<Ship>();
				RedShipSCR.Load("R",new Vector3(	float.Parse(SP[1]),0,float.Parse(SP[2])));
				RedShipSCR.SetRotation(new Vector2(float.Parse(SP[3]),float.Parse(SP[4])));
				AllShip.Add(RedShipSCR);
			}
			else if(SP[0]=="B")
			{
				GameObject BlueShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/BlueShip"));
				Ship BlueShipSCR =BlueShip.GetComponent<Ship>();
				BlueShipSCR.Load("B",new Vector3(	float.Parse(SP[1]),0,float.Parse(SP[2])));
				BlueShipSCR.SetRotation(new Vector2(float.Parse(SP[3]),float.Parse(SP[4])));
				AllShip.Add(BlueShipSCR);
			}
			else if(SP[0]=="Bl")
			{
				GameObject BlackShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/BlackShip"));
				Ship BlackShipSCR =BlackShip.GetComponent<Ship>();
				BlackShipSCR.Load("Bl",new Vector3(	float.Parse(SP[1]),0,float.Parse(SP[2])));
				BlackShipSCR.SetRotation(new Vector2(float.Parse(SP[3]),float.Parse(SP[4])));

				AllShip.Add(BlackShipSCR);
			}
			else if(SP[0]=="G")
			{
				GameObject GreenShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/GreenShip"));
				Ship GreenShipSCR =GreenShip.GetComponent<Ship>();
				GreenShipSCR.Load("G",new Vector3(	float.Parse(SP[1]),0,float.Parse(SP[2])));
				GreenShipSCR.SetRotation(new Vector2(float.Parse(SP[3]),float.Parse(SP[4])));

				AllShip.Add(GreenShipSCR);
			}
		}
		IsContinueGame=false;
		M.StartTimeGame();
	}
	
	
	/// <summary>
	/// Shows the warning board for levels 4, 6 and 8, the recipes that add black, blue or green
	/// ships, and passes the level index. The board is shown only when Button.IsWarningBoard is
	/// set, and hidden otherwise.
	/// </summary>
	void LoadWarning(int Map)
	{
		if(Button.IsWarningBoard)
		{
			int i=Map%9;
			if(i==4||i==6||i==8)
			{
				Button.SetWarningBoard(i,true);
			}
			else 
			{ 
				Button.SetWarningBoard(0,false);
			}
		}
		else
		{
			Button.SetWarningBoard(0,false);
		}
	}
	/// <summary>
	/// Resets the white ship to the origin facing Right, builds the list of free cells, and spawns
	/// each recipe entry on a random free cell. Each chosen cell is removed from the list so no two
	/// objects share one. It finally resets and restarts the game timer. Maps 4, 8, 12 and onward
	/// trigger the ad call first.
	/// </summary>
	public void LoadGame(int Map)
	{
		if(Map>0&Map%4==0)
			AdBuddizBinding.ShowAd();
		
		
		LoadWarning(Map);
		Main M=Camera.main.GetComponent<Main>();
		IsUndo=false;
		M._Button.SetUndoButton();
		AllShip.Clear();
		AllShip.Add(WhiteShip);
		WhiteShip.MoveTo(Vector2.zero);
		WhiteShip.SetRotation(Right);
		WhiteShip.DisableArrow();
		ArrayList CanDo=new ArrayList();
		for( int i=-5;i<6;i++)
		{
			for(int j =-5;j<6;j++)
			{
				Vector2 CP = new Vector2(i,j);
				// Keeps cells with |i| > 2 or |j| > 2, outside the 5-by-5 block around the start,
				// which leaves 96 cells before helix cells are dropped.
				if(CP!=Vector2.zero&&!(i<=2&&i>=-2)||!(j<=2&&j>=-2))
				{
					if(!CheckOnHelix(CP))
						CanDo.Add(CP);
						
				}
			}
			
		}
		// Even entries are tags and odd entries are counts, so "D 2 YS 4" spawns two trees and
		// then four yellow ships.
		string[] AllData=GetDataMap(Map).Split(" "[0]);
		for(int d=0;d<AllData.Length;d+=2)
		{
			if(AllData[d]=="D")
			{
				for(int i=0;i<int.Parse(AllData[d+1]);i++)
				{
					GameObject DangerObj=	(GameObject)GameObject.Instantiate(Resources.Load("Models/Tree"));
					Danger DangerSCR=DangerObj.AddComponent<Danger>();
					// Random.Range with ints excludes the upper bound, so the index is valid while
					// cells remain. Recipe counts must not exceed the free cells.
					int index=UnityEngine.Random.Range(0,CanDo.Count);
					Vector2 DP=(Vector2)CanDo[index];
					CanDo.RemoveAt(index);
					DangerSCR.Load(new Vector3(DP.x,0.01f,DP.y));
					AllDanger.Add(DangerSCR);
				}
			}
			else if(AllData[d]=="YS")
			{
				for(int i=0;i<int.Parse(AllData[d+1]);i++)
				{
					GameObject YellowShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/YellowShip"));
					Ship YellowShipSCR =YellowShip.GetComponent<Ship>();
					int index=UnityEngine.Random.Range(0,CanDo.Count);
					Vector2 DP=(Vector2)CanDo[index];
					CanDo.RemoveAt(index);
					YellowShipSCR.Load("Y",new Vector3(	DP.x,0,DP.y));
					AllShip.Add(YellowShipSCR);
				}
			}
			else if(AllData[d]=="RS")
			{
				for(int i=0;i<int.Parse(AllData[d+1]);i++)
				{
					GameObject RedShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/RedShip"));
					Ship RedShipSCR =RedShip.GetComponent<Ship>();
					int index=UnityEngine.Random.Range(0,CanDo.Count);
					Vector2 DP=(Vector2)CanDo[index];
					CanDo.RemoveAt(index);
					RedShipSCR.Load("R",new Vector3(	DP.x,0,DP.y));
					AllShip.Add(RedShipSCR);
				}
			}
			else if(AllData[d]=="BS")
			{
				
				for(int i=0;i<int.Parse(AllData[d+1]);i++)
				{
					GameObject BlueShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/BlueShip"));
					Ship BlueShipSCR =BlueShip.GetComponent<Ship>();
					int index=UnityEngine.Random.Range(0,CanDo.Count);
					Vector2 DP=(Vector2)CanDo[index];
					CanDo.RemoveAt(index);
					BlueShipSCR.Load("B",new Vector3(	DP.x,0,DP.y));
					AllShip.Add(BlueShipSCR);
				}
			}
			else if(AllData[d]=="BlS")
			{
				for(int i=0;i<int.Parse(AllData[d+1]);i++)
				{
					GameObject BlackShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/BlackShip"));
					Ship BlackShipSCR =BlackShip.GetComponent<Ship>();
					int index=UnityEngine.Random.Range(0,CanDo.Count);
					Vector2 DP=(Vector2)CanDo[index];
					CanDo.RemoveAt(index);
					BlackShipSCR.Load("Bl",new Vector3(	DP.x,0,DP.y));
					AllShip.Add(BlackShipSCR);
				}
			}
			else if(AllData[d]=="GS")
			{
				for(int i=0;i<int.Parse(AllData[d+1]);i++)
				{
					GameObject GreenShip=	(GameObject)GameObject.Instantiate(Resources.Load("Models/GreenShip"));
					Ship GreenShipSCR =GreenShip.GetComponent<Ship>();
					int index=UnityEngine.Random.Range(0,CanDo.Count);
					Vector2 DP=(Vector2)CanDo[index];
					CanDo.RemoveAt(index);
					GreenShipSCR.Load("G",new Vector3(	DP.x,0,DP.y));
					AllShip.Add(GreenShipSCR);
				}
			}
			
		}
		M.ResetTimeGame();
		M.StartTimeGame();
	}
	/// <summary>
	/// Moves the helix texture down one of its 16 rows per call, wrapping at 1, to match the 1/16
	/// scale set in LoadMap. The animation repeats every 16 calls, and it needs LoadMap to have
	/// run.
	/// </summary>
	public void UpdateHelix()
	{
		float Offset = HelixMaterial.mainTextureOffset.y;
		Offset+=(1f/16);
		Offset%=1;
		
		HelixMaterial.mainTextureOffset=new Vector2(0,Offset);
	}
	/// <summary>
	/// Creates the background and the four helix objects once. DestroyGame never clears AllHelix,
	/// so the helices stay across maps.
	/// </summary>
	void LoadMap()
	{
		HelixMaterial=Graphic.CreatAlphaMaterial("Images/Helix");
		HelixMaterial.mainTextureScale=new Vector2(1f,1f/16);
		
		GameObject BG=Graphic.DrawNormalObject("GameBG",new Vector2(768,1024)*BackGround.factor,Graphic.CreatBGMaterial("Images/GameBG"));
		BG.transform.localEulerAngles=new Vector3(90,0,0);
		BG.transform.localPosition=new Vector3(0,-100,0.9f);
		
		// World x and z carry grid x and y, so the helices sit at grid cells (±5, ±5).
		Vector3[] Pos={	new Vector3(5,0.5f,5),
						new Vector3(-5,0.5f,5),
						new Vector3(-5,0.5f,-5),
						new Vector3(5,0.5f,-5)};
		for(int i=0;i<4;i++)
		{
			GameObject HelixObj=	Graphic.DrawNormalObject("Helix"+i,new Vector2(75,75)*BackGround.factor,HelixMaterial);
			HelixObj.transform.localEulerAngles=new Vector3(90,0,0);
			HelixObj.transform.localPosition=Pos[i];
			
			Helix HelixSCR= HelixObj.AddComponent<Helix>();
			HelixSCR.Load();
			AllHelix.Add(HelixSCR);
		}
	}
	
	/// <summary>
	/// On a won map the ships are saved as an empty list, so on continue LoadContinueGame sees no
	/// more than one entry and moves on to the next map.
	/// </summary>
	public void SaveAllData()
	{
		if(Main.SCR==Main.State.Win)
		{
			Data.SaveData(new ArrayList(),AllDanger,AllGhost,CurrentLife,Score,CurrentMap,TimeGame,NumberOfMove);
			
		}
		else
			Data.SaveData(AllShip,AllDanger,AllGhost,CurrentLife,Score,CurrentMap,TimeGame,NumberOfMove);
	}
	/// <summary>
	/// Restores life and score from the snapshot and has every live ship undo its move. Dead ships
	/// whose OldDie is false are moved back and rejoined. Ghosts added since the snapshot are
	/// destroyed. With DangerData 3 and five ghosts, indices 4 and 3 go.
	/// </summary>
	public void UndoMove()
	{
		if(IsUndo)
		{
			IsUndo=false;
			CurrentLife=LifeOld;
			Score=ScoreData;
			BonusLifeScore=2000*((Score/2000)+1);
			foreach(Ship S in AllShip)
			{
				S.UndoMove();
			}
			
			// Revived ships are gathered first because changing AllShipDie inside its foreach
			// would throw. They are appended after the live ships, so index 0 stays the player.
			ArrayList RevivedShip= new ArrayList();
			foreach(Ship S in AllShipDie)
			{
				if(!S.OldDie)
				{
					S.UndoMove();
					RevivedShip.Add(S);
				}
			}
			for(int i=0;i<RevivedShip.Count;i++)
			{
				AllShip.Add(RevivedShip[i]);
				AllShipDie.Remove(RevivedShip[i]);
			}
			RevivedShip.Clear();
			
			if(AllGhost.Count>0)
			{
				
				// Walking down from the end keeps the unvisited lower indices valid after each
				// removal.
				for(int i=AllGhost.Count-1;i>=0;i--)
				{
					if(i>=DangerData)
					{
						Danger DS=(Danger)AllGhost[i];
						AllGhost.Remove(DS);
						DS.Destroy();
					}
				}
			}
		}
	}
	/// <summary>
	/// Drops the undo snapshot without restoring anything.
	/// </summary>
	public void ClearData()
	{
		IsUndo=false;
		ScoreData=Score;
	}
	/// <summary>
	/// Snapshot taken just before each committed player action: life, score, ghost count, and each
	/// live ship's previous state. Dead ships clear theirs.
	/// </summary>
	public void SaveData()
	{
		LifeOld=CurrentLife;
		IsUndo=true;
		ScoreData=Score;
		
		foreach(Ship S in AllShip)
		{
			if(!S.IsDie)
				S.SaveOldData();
		}
		foreach(Ship S in AllShipDie)
		{
			S.ClearOldData();
		}
		DangerData=AllGhost.Count;
	}
	/// <summary>
	/// Destroys every non-white ship, tree and ghost and empties the lists. The white ship and the
	/// helices are kept for the next map.
	/// </summary>
	public void DestroyGame()
	{
		foreach(Ship S in AllShip)
		{
			if(S.Type!="W")
			S.Destroy();
		}
		foreach(Danger D in AllDanger)
			D.Destroy();
		foreach(Danger D in AllGhost)
			D.Destroy();
		AllShip.Clear();
		AllDanger.Clear();
		AllGhost.Clear();
		
		foreach(Ship S in AllShipDie)
		{
			if(S.Type!="W")
			S.Destroy();
		}
		AllShipDie.Clear();
	}
	
	public static Material AllArrowMaterial;
	public static Ship WhiteShip;
	float CurrentTime=0;
	Vector2 CurrentDirection;
	public static GameSCR State=GameSCR.PlayerTurn;
	/// <summary>
	/// What occupies a cell, as reported by the collision queries.
	/// </summary>
	public enum Block{_Danger,_Ship,_Helix,_Ghost,_None}
	/// <summary>
	/// Phases that UpdateGame steps through.
	/// </summary>
	public enum GameSCR
	{
		PlayerTurn,
		PlayerMove,
		EnemyTurn,
		EnemyMove,
		OnHelix,
		Fire,
		EnemyFire,
		OnGhost,
		None
		
		
	}
	/// <summary>
	/// DangerData is the ghost count at the last SaveData, and UndoMove removes ghosts from that
	/// index up. ScoreData is the score at that snapshot.
	/// </summary>
	int DangerData,ScoreData;
	
	/// <summary>
	/// Counter behind PlayNormalSound. Starting from 0, the sound plays on every fourth call.
	/// </summary>
	public int NormalSound=0;
	public bool IsDieSound=false;
	public bool IsContinueGame=false;
	
	int LifeOld;
	bool IsMove;
	bool IsEnemyDieExplode=false;
	bool IsEnemyDieWater=false;
	
	/// <summary>
	/// Gates every arrow preview and every arrow-hiding loop.
	/// </summary>
	bool IsShowArrowEnemy = true;
	/// <summary>
	/// Index 0 is always the white ship, and many methods read AllShip[0] as the player. Enemies
	/// follow it.
	/// </summary>
	public ArrayList AllShip=new ArrayList();
	
	ArrayList AllDanger=new ArrayList();
	ArrayList AllHelix=new ArrayList();
	ArrayList AllGhost=new ArrayList();
	
	/// <summary>
	/// Removed enemies are kept here so UndoMove can revive them and DestroyGame can destroy them.
	/// </summary>
	public ArrayList AllShipDie=new ArrayList();
	/// <summary>
	/// Previews enemy replies as if the player had stepped by Direction, feeding the player's
	/// projected cell into the same helpers the enemy turn uses. Red and blue show every chase
	/// candidate, black shows every open neighbour, and green shows its filtered list. A zero
	/// Direction, used for the fire preview, hides the white ship's arrow.
	/// </summary>
	void ShowEnemyArrow(Vector2 Direction)
	{
		if(IsShowArrowEnemy)
		{
			
			for(int i=0;i<AllShip.Count;i++)
			{
				if(((Ship)AllShip[i]).Type=="Y")
				{
					ArrayList AD=new ArrayList();
					AD.Add(GetAIDirectionYellow(i,((Ship)AllShip[0]).Position2D+Direction));
					((Ship)AllShip[i]).UpdateArrow(AD);
					AD.Clear();
				}
				else if(((Ship)AllShip[i]).Type=="R"||((Ship)AllShip[i]).Type=="B")
					((Ship)AllShip[i]).UpdateArrow(GetDirectionRed(i,((Ship)AllShip[0]).Position2D+Direction));
				else if(((Ship)AllShip[i]).Type=="Bl")
					((Ship)AllShip[i]).UpdateArrow(GetDirectionBlack(i,((Ship)AllShip[0]).Position2D+Direction));
				else if(((Ship)AllShip[i]).Type=="G")
				{
					// SHOW GREEN SHIP
					((Ship)AllShip[i]).UpdateArrow(GetAIDirectionGreen(i,((Ship)AllShip[0]).Position2D+Direction));
				}
				else if(((Ship)AllShip[i]).Type=="W")
				{
					if(Direction!=Vector2.zero)
					{
						ArrayList AD=new ArrayList();
						AD.Add(Direction);
						((Ship)AllShip[i]).UpdateArrow(AD);
						AD.Clear();
					}
					else
						((Ship)AllShip[i]).DisableArrow();
				}
			}
		}
	}
	/// <summary>
	/// Won when every enemy except black ships is dead and at least one life remains. It starts at
	/// index 1 to skip the player.
	/// </summary>
	bool CheckWin()
	{
		for(int i=1;i<AllShip.Count;i++)
		{
			if(((Ship)AllShip[i]).Type!="Bl"&&!((Ship)AllShip[i]).IsDie)
			{
				return false;
			}
				
		}
		if(CurrentLife<=0)
		{
			
			return false;
		}
		NormalSound=0;
		return true;
	}
	/// <summary>
	/// When CurrentMap+1 is a multiple of 9 (maps 8, 17, 26…), the last level of a zone, it goes to
	/// Treasure instead of Win.
	/// </summary>
	void ChangeToWin()
	{
		Main M=Camera.main.GetComponent<Main>();
		Music.PlayWinSound();
		if((CurrentMap+1)%9==0)
			M.DoChangeHalf(Main.State.Treasure,Main.TimeChangeScene/2);
		else
			M.DoChangeHalf(Main.State.Win,Main.TimeChangeScene/2);
	}
	/// <summary>
	/// From 0, three calls only count up, and the fourth plays the sound and resets the counter.
	/// </summary>
	void PlayNormalSound()
	{
		if(NormalSound<3)
		{
			NormalSound++;
		}
		else
		{
			NormalSound=0;
			Music.PlayNormalSound();
		}
	}
	void PlayGoodSound()
	{
		if(!IsDieSound)
		{
			
			Music.PlayGoodSound();
		}
	}
	/// <summary>
	/// Called once per tick. The flags are cleared first so each tick plays its explosion sounds at
	/// most once.
	/// </summary>
	public void UpdateGame()
	{
		IsEnemyDieWater=false;
		IsEnemyDieExplode=false;
		IsDieSound=false;
		switch(State)
		{
		case GameSCR.PlayerTurn:
			// While the finger is down, only empty or helix cells enable a move. A tree, ghost or
			// ship hides the arrows and disables release. Choosing Fire previews the targets
			// instead.
			if(_GetInput.IsMove==GetInput.TouchSign.OnTouch&&GetInput.CurrentDirection!=Unvalid)
			{
				if(GetInput.CurrentDirection!=Fire)
				{
					
					if(((Ship)AllShip[0]).CanMove(GetInput.CurrentDirection))
					{
						Block CMB=PlayerCanMove(GetInput.CurrentDirection);
						if(CMB==Block._None||CMB==Block._Helix)
						{
							ShowEnemyArrow(GetInput.CurrentDirection);
							IsMove=true;
						}
						else if(CMB==Block._Danger)
						{
							
							if(IsShowArrowEnemy)
							{
								for(int i=0;i<AllShip.Count;i++)
								{
									((Ship)AllShip[i]).DisableArrow();
						
								}
							}
							IsMove=false;
						}
						else
						{
							if(IsShowArrowEnemy)
							{
								for(int i=0;i<AllShip.Count;i++)
								{
									((Ship)AllShip[i]).DisableArrow();
						
								}
							}
							IsMove=false;
						}
					}
					DisableTarget();
					
				}
				else
				{
					IsMove=true;
					ShowEnemyArrow(Vector2.zero);
					ShowTarget();
				}
				
			}
			else if(_GetInput.IsMove==GetInput.TouchSign.EndTouch&&IsMove)
			{
				// On release the move count and undo snapshot are taken before any ship changes.
				NumberOfMove++;
				SaveData();
				Vector2 Direction=GetInput.CurrentDirection;
				// An Unvalid direction leaves the turn as it is, with arrows and target untouched.
				if(Direction==Unvalid)
					return;
				if(Direction!=Fire)
				{
					Block CMB=PlayerCanMove(Direction);
					if(CMB==Block._None)
					{
						((Ship)AllShip[0]).SetRotation(GetInput.CurrentDirection);
						((Ship)AllShip[0]).SetMove(Direction);
						State=GameSCR.PlayerMove;
						CurrentTime=0;
						Music.PlayMoveSound(0);
					}
					else if(CMB==Block._Helix)
					{
						((Ship)AllShip[0]).SetRotation(GetInput.CurrentDirection);
						((Ship)AllShip[0]).SetMove(Direction);
						State=GameSCR.OnHelix;
						CurrentTime=0;
						Music.PlayHelixSound(0);
					}
					DisableTarget();
				}
				else
				{
					((Ship)AllShip[0]).SetFire(ShowTarget());
					State=GameSCR.Fire;
					CurrentTime=0;
					Music.PlayCanonSound();
				}
				if(IsShowArrowEnemy)
				{
					for(int i=0;i<AllShip.Count;i++)
					{
						((Ship)AllShip[i]).DisableArrow();
			
					}
				}
			}
			else
			{
				if(IsShowArrowEnemy)
				{
					for(int i=0;i<AllShip.Count;i++)
					{
						((Ship)AllShip[i]).DisableArrow();
			
					}
				}
				DisableTarget();
				IsMove=false;
			}
			break;
		// Animates the player for TimeMove ticks, then ends the move. It also resets the input
		// direction so a stale direction is not reused next turn.
		case GameSCR.PlayerMove:
			if(CurrentTime<TimeMove)
			{
				CurrentTime++;
				((Ship)AllShip[0]).UpdateGame();
				
			}
			else
			{
				((Ship)AllShip[0]).EndMove();
				if(!CheckWin())
				{
					State=GameSCR.EnemyTurn;
				}
				else	ChangeToWin();
				GetInput.CurrentDirection=Unvalid;
			}
			break;
		case GameSCR.Fire:
			// The fire phase lasts TimeMove+5 ticks. With TimeMove 24, impact effects play at 24,
			// hits resolve at 29, and the next tick hands over.
			if(CurrentTime<TimeMove+5)
			{
				CurrentTime++;
				
				if(CurrentTime==TimeMove)
				{
					DisableTarget();
					((Ship)AllShip[0]).EndFire();
					for(int i=0;i<2;i++)
					{
						if(((Ship)AllShip[0]).CET[i]=="Water")
						{
							Effect.CanonWaterEffectEmit(new Vector3(((Ship)AllShip[0]).FirePosition[i].x,0,((Ship)AllShip[0]).FirePosition[i].y));
						}
						else if(((Ship)AllShip[0]).CET[i]=="Fire")
						{
							Effect.CanonExplosionEmit(new Vector3(((Ship)AllShip[0]).FirePosition[i].x,0.15f,((Ship)AllShip[0]).FirePosition[i].y));
						}
					}
				}
				else if(CurrentTime==TimeMove+5)
				{
					// Indices are collected in ascending order and removed from the end, so
					// earlier indices stay valid after RemoveEnemy.
					ArrayList AS=new ArrayList();
					for(int ai=1;ai<AllShip.Count;ai++)
					{
						for(int ik=0;ik<2;ik++)
							if(((Ship)AllShip[ai]).OnShip(((Ship)AllShip[0]).FirePosition[ik]))
								AS.Add(ai);
					}
					int Kill=0;
					for(int i=AS.Count-1;i>=0;i--)
					{
						((Ship)AllShip[(int)AS[i]]).SetDie();
						if(((Ship)AllShip[(int)AS[i]]).IsDie)
						{
							CreatedGhost(((Ship)AllShip[(int)AS[i]]).Position2D);
							RemoveEnemy((int)AS[i]);
							IsEnemyDieExplode=true;
							Kill++;
						}
					}
					// Multi-kill bonus is 20 points per kill beyond the first: 3 kills give 40,
					// and 1 kill gives 0. It is added only while a life remains.
					int BonusScore=(Mathf.Clamp(Kill-1,0,1000))*20;
					if(CurrentLife>=1)
					{
						Score+=BonusScore;
						Data.CreatScore(WhiteShip.Position2D,BonusScore,true);
						if(Kill>1)
						{
							NormalSound=0;
							PlayGoodSound();
						}
					}
					AS.Clear();
				}
				if(CurrentTime<TimeMove)
					((Ship)AllShip[0]).UpdateFire();
			}
			else
			{
				if(!CheckWin())
				{
					State=GameSCR.EnemyTurn;
				}
				else	ChangeToWin();
			}
			break;
		case GameSCR.EnemyTurn:
		{
			// Every direction is computed from the player's current cell before any ship turns, so
			// all enemies decide on the same board. Blue ships use the red chase. A green ship
			// with no candidate keeps the default zero step. Slot 0 stays unused.
			Vector2[] Direction=new Vector2[AllShip.Count];
			for(int i=1;i<AllShip.Count;i++)
			{
				
				if(((Ship)AllShip[i]).Type=="Y")
				{
					Direction[i]=GetAIDirectionYellow(i,((Ship)AllShip[0]).Position2D);
				}
				else if(((Ship)AllShip[i]).Type=="R")
				{
					Direction[i]=GetAIDirectionRed(i,((Ship)AllShip[0]).Position2D);
				}
				else if(((Ship)AllShip[i]).Type=="B")
				{
					Direction[i]=GetAIDirectionRed(i,((Ship)AllShip[0]).Position2D);
				}
				else if(((Ship)AllShip[i]).Type=="Bl")
				{
					Direction[i]=GetAIDirectionBlack(i,((Ship)AllShip[0]).Position2D);
				}
				else if(((Ship)AllShip[i]).Type=="G")
				{
					ArrayList AA=GetAIDirectionGreen(i,((Ship)AllShip[0]).Position2D);
					if(AA.Count>0)
					{
						Direction[i]=(Vector2)AA[UnityEngine.Random.Range(0,AA.Count)];
					}
					AA.Clear();
				}
				
			}
			for(int i=1;i<AllShip.Count;i++)
			{
				((Ship)AllShip[i]).SetRotation(Direction[i]);
				((Ship)AllShip[i]).SetMove(Direction[i]);
			}
			State=GameSCR.EnemyMove;
			CurrentTime=0;
			Music.PlayMoveSound(1);
			break;
		}
		case GameSCR.EnemyMove:
			if(CurrentTime<TimeMove)
			{
				CurrentTime++;
				for(int i=1;i<AllShip.Count;i++)
				{
					((Ship)AllShip[i]).UpdateGame();
				}
			}
			else
			{
				bool IsBlueShip=false;
				// Runs from the last index down to 0, so the player is also checked against trees,
				// ships and ghosts. Landing on a ghost kills the ship without adding another
				// ghost.
				for(int i=AllShip.Count-1;i>=0;i--)
				{
					
					Block CMB=EnemyEndMove(((Ship)AllShip[i]).Position2D,i);
					 if(CMB==Block._Danger)
					{
						((Ship)AllShip[i]).SetDie();
						IsEnemyDieExplode=true;
					}
					else if(CMB==Block._Ship)
					{
						CreatedGhost(((Ship)AllShip[i]).Position2D);
						((Ship)AllShip[i]).SetDie();
						IsEnemyDieExplode=true;
					}
					else if(CMB==Block._Ghost)
					{
						((Ship)AllShip[i]).SetDie();
						IsEnemyDieWater=true;
					}
					
				}
				int Kill=0;
				// Stops above index 0, so the player is never moved to AllShipDie. Each surviving
				// blue ship aims here, and any such ship triggers the EnemyFire phase.
				for(int i=AllShip.Count-1;i>=1;i--)
				{
					if(((Ship)AllShip[i]).IsDie)
					{
						RemoveEnemy(i);
						Kill++;
					}
					else if(((Ship)AllShip[i]).Type=="B")
					{
						IsBlueShip=true;
						((Ship)AllShip[i]).SetFire(EnemyTarget(i));
					}
				}
				if(CurrentLife>=1)
				{
					int BonusScore=(Mathf.Clamp(Kill-1,0,1000))*20;
					Score+=BonusScore;
					Data.CreatScore(WhiteShip.Position2D,BonusScore,true);
					if(Kill>1)
					{
						NormalSound=0;
						PlayGoodSound();
					}
				}
				if(IsBlueShip)	
				{
					State=GameSCR.EnemyFire;
					CurrentTime=0;
					Music.PlayCanonSound();
				}
				else
				{
					if(!CheckWin())
					{
						State=GameSCR.PlayerTurn;
						PlayNormalSound();
					}
					else	ChangeToWin();
				}
			}
			break;
		case GameSCR.EnemyFire:
			if(CurrentTime<TimeMove)
			{
				CurrentTime++;
				if(CurrentTime==TimeMove)
				{
					// At tick TimeMove each blue ship fires. Any ship under a shell, whether
					// player, enemy or a blue ship itself, leaves a ghost and dies.
					for(int i=1;i<AllShip.Count;i++)
					{
						if(((Ship)AllShip[i]).Type=="B")
						{
							((Ship)AllShip[i]).EndFire();
							for(int j=0;j<AllShip.Count;j++)
							{
								for(int k=0;k<2;k++)
								if(((Ship)AllShip[j]).OnShip(((Ship)AllShip[i]).FirePosition[k]))
								{
									CreatedGhost(((Ship)AllShip[j]).Position2D);
									((Ship)AllShip[j]).SetDie();
									IsEnemyDieExplode=true;
								}
							}
							for(int j=0;j<2;j++)
							{
								if(((Ship)AllShip[i]).CET[j]=="Water")
								{
									Effect.CanonWaterEffectEmit(new Vector3(((Ship)AllShip[i]).FirePosition[j].x,0,((Ship)AllShip[i]).FirePosition[j].y));
								}
								else if(((Ship)AllShip[i]).CET[j]=="Fire")
								{
									Effect.CanonExplosionEmit(new Vector3(((Ship)AllShip[i]).FirePosition[j].x,0.15f,((Ship)AllShip[i]).FirePosition[j].y));
								}
							}
						}
					}
					int Kill=0;
					// Only indices above 0 are removed or counted as kills.
					for(int i=AllShip.Count-1;i>=0;i--)
					{
						
						if(((Ship)AllShip[i]).IsDie)
						{
							if(i!=0)
							{
								RemoveEnemy(i);
							}
							if(i>0)
								Kill++;
						}
					}
					if(CurrentLife>=1)
					{
						int BonusScore=(Mathf.Clamp(Kill-1,0,1000))*20;
						Score+=BonusScore;
						Data.CreatScore(WhiteShip.Position2D,BonusScore,true);
						if(Kill>1)
						{
							NormalSound=0;
							PlayGoodSound();
						}
					}
				}
				if(CurrentTime<TimeMove)
				{
					for(int i=1;i<AllShip.Count;i++)
					{
						if(((Ship)AllShip[i]).Type=="B")
							((Ship)AllShip[i]).UpdateFire();
					}
				}
				
			}
			else
			{
				if(!CheckWin())
				{
					State=GameSCR.PlayerTurn;
					PlayNormalSound();
				}
				else	ChangeToWin();
			}
			break;
		// Moves onto the helix for TimeMove ticks and spins until 2*TimeMove. At exactly
		// 2*TimeMove it jumps to a random free cell, then spins until 3*TimeMove before the enemy
		// turn. With TimeMove 24, those marks are 24, 48 and 72.
		case GameSCR.OnHelix:
			if(CurrentTime<TimeMove)
			{
				CurrentTime++;
				((Ship)AllShip[0]).UpdateGame();
			}
			else if(CurrentTime<TimeMove*2)
			{
				CurrentTime++;
				((Ship)AllShip[0]).UpdateOnHelix();
			}
			else if(CurrentTime==TimeMove*2)
			{
				((Ship)AllShip[0]).MoveTo(GetPlayerRandomPosition());
				Music.PlayHelixSound(1);
				CurrentTime++;
			}
			else if(CurrentTime<TimeMove*3)
			{
				CurrentTime++;
				((Ship)AllShip[0]).UpdateOnHelix();
			}
			else
			{
				((Ship)AllShip[0]).UpdateOnHelix();
				State=GameSCR.EnemyTurn;
			}
			break;
		
		}
		if(IsEnemyDieExplode)
			Music.PlayExplodeSound(0);
		if(IsEnemyDieWater)
			Music.PlayExplodeSound(1);
	}
	/// <summary>
	/// Skips cells that already hold a ghost, so one cell never gets two.
	/// </summary>
	void CreatedGhost(Vector2 Position)
	{
		for(int i=0;i<AllGhost.Count;i++)
		{
			if(((Danger)AllGhost[i]).OnDanger(Position))
			{
				return;
			}
		}
		GameObject DangerObj=	(GameObject)GameObject.Instantiate(Resources.Load("Models/Danger"));
		Danger DangerSCR=DangerObj.AddComponent<Danger>();
		DangerSCR.Load(new Vector3(Position.x,0.01f,Position.y));
		AllGhost.Add(DangerSCR);
	}
	
	/// <summary>
	/// True when Position equals any Vector2 stored in A.
	/// </summary>
	bool CheckOnOldPosition(Vector2 Position,ArrayList A)
	{
		for(int i=0;i<A.Count;i++)
		{
			if(Position==(Vector2)A[i])
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Later entries shift down one place, which is why callers walk AllShip from the end.
	/// </summary>
	void RemoveEnemy(int i)
	{
		AllShipDie.Add((Ship)AllShip[i]);
		AllShip.Remove(AllShip[i]);
	}
	/// <summary>
	/// The check order sets the result: tree, then helix, then enemy ship, then ghost. Ghosts
	/// report _Danger, so the player treats them exactly like trees.
	/// </summary>
	Block PlayerCanMove(Vector2 Direction)
	{
		Vector2 CP=((Ship)AllShip[0]).NextPosition(Direction);
		
		for(int i=0;i<AllDanger.Count;i++)
		{
			if(((Danger)AllDanger[i]).OnDanger(CP))
				return Block._Danger;
		}
		for(int i=0;i<AllHelix.Count;i++)
		{
			if(((Helix)AllHelix[i]).OnHelix(CP))
				return Block._Helix;
		}
		
		for(int i=1;i<AllShip.Count;i++)
		{
			if(((Ship)AllShip[i]).OnShip(CP))
				return Block._Ship;
		}
		
		for(int i=0;i<AllGhost.Count;i++)
		{
			if(((Danger)AllGhost[i]).OnDanger(CP))
				return Block._Danger;
		}
		
		return Block._None;
	}
	Vector2[] GetWhiteShipAllFirePosition( Vector2 Po)
	{
		return ((Ship)AllShip[0]).AllFirePosition(Po);
	}
	
	/// <summary>
	/// Both firing directions are perpendicular to the facing, given by (y,-x) times -1 and +1.
	/// Facing Right (1,0) fires up (0,1) and down (0,-1), each scaled by its TargetResult range of
	/// 0 to 3.
	/// </summary>
	Vector2[] ShowTarget()
	{
		Vector2 ShipDirection=((Ship)AllShip[0]).Direction2D;
		Vector2[] TargetDirection=new Vector2[2];
		int[]  FireDistance=new int[2];
		
		for(int i=0;i<2;i++)	
		{
			TargetDirection[i]=new Vector2(ShipDirection.y,-ShipDirection.x)*(-1+(i*2));
			FireDistance[i] = TargetResult(TargetDirection[i],0,i);
			TargetDirection[i]*=FireDistance[i];
		}
		
		return ((Ship)AllShip[0]).ShowTarget(TargetDirection);
	}
	void DisableTarget()
	{
		((Ship)AllShip[0]).DisableTarget();
	}
	/// <summary>
	/// Steps up to three cells from ship i. The first ship or tree marks CET[k] "Fire" and returns
	/// its distance. Otherwise CET[k] is "Water" and the result is the last step still on the
	/// board. From (4,0) firing right, (5,0) is on the board and (6,0) is not, so the result is 1.
	/// Ghosts and helices do not stop the shell.
	/// </summary>
	int TargetResult(Vector2 TargetDirection,int i,int k)
	{
		int MaxTarget =0;
		for(int j=0;j<3;j++)
		{
			Block CMB=CheckTarget(((Ship)AllShip[i]).Position2D+(TargetDirection*(j+1)));
			if(CMB==Block._Ship|| CMB==Block._Danger)
			{
				((Ship)AllShip[i]).CET[k]="Fire";
				return j+1;
			}
			((Ship)AllShip[i]).CET[k]="Water";
			if(CanTarget(((Ship)AllShip[i]).Position2D+(TargetDirection*(j+1))))
			{
				MaxTarget=j+1;
			}
			else
				return j;
		}
		return MaxTarget;
	}
	/// <summary>
	/// Includes index 0, so blue ships can hit the player through TargetResult.
	/// </summary>
	Block CheckTarget(Vector2 CP)
	{
		for(int i=0;i<AllDanger.Count;i++)
		{
			if(((Danger)AllDanger[i]).OnDanger(CP))
				return Block._Danger;
		}
		for(int i=0;i<AllHelix.Count;i++)
		{
			if(((Helix)AllHelix[i]).OnHelix(CP))
				return Block._Helix;
		}
		for(int i=0;i<AllShip.Count;i++)
		{
			if(((Ship)AllShip[i]).OnShip(CP))
				return Block._Ship;
		}
		return Block._None;
	}
	public Vector2 GetWhiteShipPosition2D()
	{
		return ((Ship)AllShip[0]).Position2D;
	}
	/// <summary>
	/// Board bounds are -5 to 5 inclusive on both axes.
	/// </summary>
	public bool CanTarget(Vector2 CM)
	{
		if(CM.x>=-5&&CM.x<=5&&CM.y>=-5&&CM.y<=5)
		{
			return true;
		}		
		return false;
	}
	/// <summary>
	/// Lists the eight neighbours that Ship.CanMove allows and that hold no helix, tree or ghost.
	/// Other ships are not excluded, and those collisions are settled in EnemyEndMove.
	/// </summary>
	public ArrayList GetDirectionBlack(int index,Vector2 Position_2D)
	{
		ArrayList AD=new ArrayList();
		for(int i=0;i<8;i++)
		{
			if(((Ship)AllShip[index]).CanMove(GetEightDirection(i))
			&&!IsBlackShipOnHelix(((Ship)AllShip[index]).Position2D+GetEightDirection(i),index))
				AD.Add(GetEightDirection(i));
		}
		return AD;
	}
	public Vector2 GetAIDirectionBlack(int index,Vector2 Position_2D)
	{
		ArrayList AD=new ArrayList();
		for(int i=0;i<8;i++)
		{
			if(((Ship)AllShip[index]).CanMove(GetEightDirection(i))
			&&!IsBlackShipOnHelix(((Ship)AllShip[index]).Position2D+GetEightDirection(i),index))
				AD.Add(GetEightDirection(i));
		}
		// With no open neighbour the black ship stays in place.
		if(AD.Count==0)
			return Unvalid;
		return	(Vector2)AD[UnityEngine.Random.Range(0,AD.Count)];
	}
	/// <summary>
	/// Indices 0 to 7 run counterclockwise from Up. Any other value gives zero.
	/// </summary>
	public Vector2 GetEightDirection(int n)
	{
		switch(n)
		{
		case 0:return Up;
		case 1:return UpLeft;
		case 2:return Left;
		case 3:return DownLeft;
		case 4:return Down;
		case 5:return DownRight;
		case 6:return Right;
		case 7:return UpRight;
		}
		return Vector2.zero;
	}
	/// <summary>
	/// Takes the red chase candidates and, when there is more than one, drops any that land on a
	/// cell the player's cannons would reach from Position_2D. A lone candidate is kept even if
	/// exposed. The result can be empty when every option is exposed.
	/// </summary>
	public ArrayList GetAIDirectionGreen(int index,Vector2 Position_2D)
	{
		ArrayList AD=GetDirectionRed(index,Position_2D);
		if(AD.Count>1)
		{
			ArrayList RAD=new ArrayList();
			for(int i=0;i<AD.Count;i++)
			{
				if(!CheckOnFirePosition((Vector2)AD[i]+((Ship)AllShip[index]).Position2D,Position_2D))
					RAD.Add(AD[i]);
			}
			return RAD;
		}
		else
		{
			return AD;
		}
		
	}
	public bool CheckOnFirePosition(Vector2 Position, Vector2 Position_2D)
	{
		Vector2[] P=GetWhiteShipAllFirePosition(Position_2D);
		for(int i=0; i<P.Length;i++)
		{
			if(Position==P[i])
				return true;
		}
		return false;
	}
	/// <summary>
	/// Chases along the axis with the larger distance. Equal distances, diagonals included, go to
	/// GetDirectionXY.
	/// </summary>
	public ArrayList GetDirectionRed(int index,Vector2 Position_2D)
	{
		
		Vector2 CP=((Ship)AllShip[index]).Position2D;
		Vector2 Delta=Position_2D-CP;
		ArrayList Result = new ArrayList();
		if(UnityEngine.Mathf.Abs(Delta.x) > UnityEngine.Mathf.Abs(Delta.y))
		{
			Result=GetDirectionX(Delta,CP,index);
		}
		else if(UnityEngine.Mathf.Abs(Delta.x) < UnityEngine.Mathf.Abs(Delta.y))
		{
			Result=GetDirectionY(Delta, CP ,index);
		}
		else
		{
			Result=GetDirectionXY(Delta, CP,index);
		}
		return Result;
	}
	/// <summary>
	/// Same split as GetDirectionRed, picking one candidate at random or returning Unvalid when
	/// none are open.
	/// </summary>
	public Vector2 GetAIDirectionRed(int index,Vector2 Position_2D)
	{
		Vector2 CP=((Ship)AllShip[index]).Position2D;
		Vector2 Delta=Position_2D-CP;
		if(UnityEngine.Mathf.Abs(Delta.x) > UnityEngine.Mathf.Abs(Delta.y))
		{
			ArrayList AD=GetDirectionX(Delta,CP,index);
			if(AD.Count>0)
			{
				return 	(Vector2)AD[UnityEngine.Random.Range(0,AD.Count)];
			}
				
			else 
				return Unvalid;
		}
		else if(UnityEngine.Mathf.Abs(Delta.x) < UnityEngine.Mathf.Abs(Delta.y))
		{
			ArrayList AD=GetDirectionY(Delta, CP ,index);
			if(AD.Count>0)
			{
				return 	(Vector2)AD[UnityEngine.Random.Range(0,AD.Count)];
			}
				
			else 
				return Unvalid;
		}
		else
		{
			ArrayList AD=	GetDirectionXY(Delta, CP,index);
			if(AD.Count>0)
			{
				return 	(Vector2)AD[UnityEngine.Random.Range(0,AD.Count)];
			}
				
			else 
				return Unvalid;
		}
	}
	/// <summary>
	/// Steps straight toward the target with each axis clamped to one, ignoring obstacles. A delta
	/// of (3,-1) gives (1,-1), and a zero delta gives zero.
	/// </summary>
	public Vector2 GetAIDirectionYellow(int index,Vector2 Position_2D)
	{
		Vector2 CP=((Ship)AllShip[index]).Position2D;
		Vector2 Delta=Position_2D-CP;
		return new Vector2(UnityEngine.Mathf.Clamp(Delta.x,-1,1),UnityEngine.Mathf.Clamp(Delta.y,-1,1));
	}
	/// <summary>
	/// Takes one x step toward the target with y offsets -1, 0 and +1. An offset is kept only if x
	/// still dominates, |Δx| &gt; |Δy - offset|, and the cell is on the board in y and free per
	/// EnemyCanMove. A delta of (2,1) rejects offset -1, since 2 &gt; 2 fails, leaving (1,0) and
	/// (1,1).
	/// </summary>
	ArrayList GetDirectionX(Vector2 Delta,Vector2 Position2D,int index)
	{
		ArrayList Direction=new ArrayList();
		for(int i=0;i<3;i++)
		if(UnityEngine.Mathf.Abs(Delta.x)>UnityEngine.Mathf.Abs(Delta.y-(i-1)))
		{
			if(Position2D.y+(i-1)>=-5
				&&Position2D.y+(i-1)<=5)
			{
				Block B=EnemyCanMove(new Vector2(Position2D.x+UnityEngine.Mathf.Clamp(Delta.x,-1,1),Position2D.y+(i-1)),index);
				if(B==Block._None)
					Direction.Add(new Vector2(UnityEngine.Mathf.Clamp(Delta.x,-1,1),(i-1)));
			}
			
		}
		return Direction;
	}
	/// <summary>
	/// Mirror of GetDirectionX with the axes swapped: an x offset is kept while |Δx - offset| &lt;
	/// |Δy|.
	/// </summary>
	ArrayList GetDirectionY(Vector2 Delta,Vector2 Position2D,int index)
	{
		ArrayList Direction=new ArrayList();
		for(int i=0;i<3;i++)
		if(UnityEngine.Mathf.Abs(Delta.x-(i-1))<UnityEngine.Mathf.Abs(Delta.y))
		{
			if(Position2D.x+(i-1)>=-5
				&&Position2D.x+(i-1)<=5)
			if(EnemyCanMove(new Vector2(Position2D.x+(i-1),Position2D.y+UnityEngine.Mathf.Clamp(Delta.y,-1,1)),index)==Block._None)
				Direction.Add(new Vector2((i-1),UnityEngine.Mathf.Clamp(Delta.y,-1,1)));
		}
		return Direction;
	}
	/// <summary>
	/// On an exact diagonal it tries the diagonal step first. If that cell is taken, it offers the
	/// vertical and horizontal steps that are free, so up to two candidates.
	/// </summary>
	ArrayList GetDirectionXY(Vector2 Delta, Vector2 Position,int index)
	{
		ArrayList Direction=new ArrayList();
		if(EnemyCanMove(Position+new Vector2(UnityEngine.Mathf.Clamp(Delta.x,-1,1),UnityEngine.Mathf.Clamp(Delta.y,-1,1)),index)==Block._None)
		{
			Direction.Add(new Vector2(UnityEngine.Mathf.Clamp(Delta.x,-1,1),UnityEngine.Mathf.Clamp(Delta.y,-1,1)));
		}
		else
		{
			
			Block CB=EnemyCanMove(Position+new Vector2(0,UnityEngine.Mathf.Clamp(Delta.y,-1,1)),index);
			if(CB==Block._None)
			{
				Direction.Add(new Vector2(0,UnityEngine.Mathf.Clamp(Delta.y,-1,1)));
				
			}
			
			CB=EnemyCanMove(Position+new Vector2(UnityEngine.Mathf.Clamp(Delta.x,-1,1),0),index);
			if(CB==Block._None)
			{
				
				Direction.Add(new Vector2(UnityEngine.Mathf.Clamp(Delta.x,-1,1),0));
			}
			
		}
		return Direction;
	}
	
	/// <summary>
	/// True when the cell holds a helix, tree or ghost.
	/// </summary>
	bool IsBlackShipOnHelix(Vector2 CP, int index)
	{
		for(int i=0;i<AllHelix.Count;i++)
		{
			if(((Helix)AllHelix[i]).OnHelix(CP))
			{
				return true;
			}
		}
		for(int i=0;i<AllDanger.Count;i++)
		{
			if(((Danger)AllDanger[i]).OnDanger(CP))
			{
				return true;
			}
		}
		for(int i=0;i<AllGhost.Count;i++)
		{
			if(((Danger)AllGhost[i]).OnDanger(CP))
			{
				return true;
			}
		}
		
		return false;
		
	}
	/// <summary>
	/// The ship loop starts at 1 and skips the mover itself, so the player's cell counts as free
	/// and chasers may move onto it.
	/// </summary>
	Block EnemyCanMove(Vector2 CP,int index)
	{
		for(int i=0;i<AllDanger.Count;i++)
		{
			if(((Danger)AllDanger[i]).OnDanger(CP))
				return Block._Danger;
		}
		
		for(int i=1;i<AllShip.Count;i++)
		{
			if(((Ship)AllShip[i]).OnShip(CP)&&i!=index)
				return Block._Ship;
		}
		
		for(int i=0;i<AllGhost.Count;i++)
		{
			if(((Danger)AllGhost[i]).OnDanger(CP))
				return Block._Ghost;
		}
		
		return Block._None;
	}
	/// <summary>
	/// Checked after moving, unlike EnemyCanMove. The player at index 0 counts as a ship, and the
	/// other ship in a collision is marked dead unless it is the player. Only the first match is
	/// reported.
	/// </summary>
	Block EnemyEndMove(Vector2 CP,int index)
	{
		for(int i=0;i<AllDanger.Count;i++)
		{
			if(((Danger)AllDanger[i]).OnDanger(CP))
				return Block._Danger;
		}
		
		for(int i=0;i<AllShip.Count;i++)
		{
			if(((Ship)AllShip[i]).OnShip(CP)&&i!=index)
				{
					if(i!=0)
						((Ship)AllShip[i]).SetDie();
					return Block._Ship;
				}
		}
		
		for(int i=0;i<AllGhost.Count;i++)
		{
			if(((Danger)AllGhost[i]).OnDanger(CP))
				return Block._Ghost;
		}
		
		return Block._None;
	}
	/// <summary>
	/// Same perpendicular aiming as ShowTarget, but for the ship at index. It returns the target
	/// cells without drawing them.
	/// </summary>
	Vector2[] EnemyTarget(int index)
	{
		Vector2 ShipDirection=((Ship)AllShip[index]).Direction2D;
		Vector2[] TargetDirection=new Vector2[2];
		int[]  FireDistance=new int[2];
		
		for(int i=0;i<2;i++)	
		{
			TargetDirection[i]=new Vector2(ShipDirection.y,-ShipDirection.x)*(-1+(i*2));
			FireDistance[i] = TargetResult(TargetDirection[i],index,i);
			TargetDirection[i]*=FireDistance[i];
		}

		return ((Ship)AllShip[index]).GetTarget(TargetDirection);
	}
	/// <summary>
	/// Picks a random cell among all 121 that pass CheckOnBlock. At least one cell must pass, or
	/// indexing the empty list throws.
	/// </summary>
	public Vector2 GetPlayerRandomPosition()
	{
		ArrayList AA=new ArrayList();
		for(int i=-5;i<6;i++)
		{
			for(int j=-5;j<6;j++)
			{
				Vector2 CP=new Vector2(i,j);
				if(CheckOnBlock(CP))
				{
					AA.Add(CP);
				}	
			}
		}
		return (Vector2)AA[UnityEngine.Random.Range(0,AA.Count)];
	}
	/// <summary>
	/// A cell qualifies when it holds no tree, helix or ghost and no enemy is near it as
	/// Ship.OnShipNear judges with 3.
	/// </summary>
	bool CheckOnBlock(Vector2 CP)
	{
		for(int i=0;i<AllDanger.Count;i++)
		{
			if(((Danger)AllDanger[i]).OnDanger(CP))
			{
				return false;
			}
		}
		for(int i=0;i<AllHelix.Count;i++)
		{
			if(((Helix)AllHelix[i]).OnHelix(CP))
			{
				return false;
			}
		}
		for(int i=1;i<AllShip.Count;i++)
		{
			if(((Ship)AllShip[i]).OnShipNear(3,CP))
			{
				return false;
			}
		}
		for(int i=0;i<AllGhost.Count;i++)
		{
			if(((Danger)AllGhost[i]).OnDanger(CP))
				return false;
		}
		return true;
	}
}

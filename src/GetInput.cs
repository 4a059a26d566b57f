/*
 * Turns mouse input in the macOS editor, or a single touch on Android and iPhone, into per-frame
 * Began, Move and End calls, each raycasting from the main camera to find what is under the
 * pointer. Objects not tagged BoardCollider act as buttons: they shrink on press, are dropped if
 * the pointer slides off, and on release run an action chosen by the current screen state and the
 * object's name. A press on the board during the player's turn starts a drag instead, and each
 * Move turns the hit point's offset from the white ship into Fire, Unvalid or one of eight
 * directions. CurrentTouch and GamePosition carry state between the three calls, and Load must run
 * before the first Update.
 */
using UnityEngine;

public class GetInput {
	
	private Main MainScript;
	
	/// <summary>
	/// Static, so one value is shared by every instance; SetState clears it to Unvalid and Move
	/// sets it while dragging on the board.
	/// </summary>
	public static Vector2 CurrentDirection;
	
	/// <summary>
	/// The object owned by the current press, set in Began and nulled when the pointer leaves it,
	/// so later Move and End calls do nothing until the next press.
	/// </summary>
	private GameObject CurrentTouch;
	
	private Camera _Camera;
	
	public enum TouchSign
	{
		BeginTouch,
		OnTouch,
		EndTouch,
		None
	}
	
	public TouchSign IsMove;
	
	/// <summary>
	/// Board hit point as (x, z), written by CheckRay only when the hit collider is tagged
	/// BoardCollider, so it keeps the last board point otherwise.
	/// </summary>
	private Vector2 GamePosition;
	
	/// <summary>
	/// Must run before Update, because Began and CheckRay dereference _Camera and MainScript.
	/// </summary>
	public void Load()
	{
		_Camera	= Camera.main;
		
		MainScript = Camera.main.gameObject.GetComponent<Main>();
		
	}
	
	/// <summary>
	/// Only the Game state has an effect: it clears CurrentDirection so a direction left over from
	/// an earlier drag is not reused.
	/// </summary>
	public void SetState(Main.State SCR)
	{
		switch (SCR)
		{
		case Main.State.Game:
			CurrentDirection = GameManage.Unvalid;
			break;
		}
	}
	
	public void ResetGamePosition()
	{
		IsMove = TouchSign.None;
	}
	
	public void Update (Main.State SCR) 
	{
		// Mouse button 0 stands in for a touch only in the macOS editor; other platforms not named
		// here get no input at all.
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Began(SCR, Input.mousePosition);
			}
			
			else if (Input.GetMouseButton(0))
			{
				Move(SCR, Input.mousePosition);
			}
			
			else if (Input.GetMouseButtonUp(0))
			{
				End(SCR, Input.mousePosition);
			}
			
		}
		
		else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Exactly one touch is handled; with two or more fingers nothing fires, and a Canceled
			// phase calls none of the three methods.
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					Began(SCR, Input.GetTouch(0).position);
				}
				
				else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
				{
					Move(SCR, Input.GetTouch(0).position);
				}
				
				else if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					End(SCR, Input.GetTouch(0).position);
				}
			}
		}
	}
	
	private void Began(Main.State SCR, Vector2 Position)
	{
		CurrentTouch = CheckRay(Position);
		
		MainScript.TimeSleepy = 0;
		
		if (CurrentTouch != null)
		{
			// A button shrinks to 96% as press feedback; Move (on sliding off) or End restores
			// scale 1.
			if (CurrentTouch.tag != "BoardCollider")
			{
				
				Graphic.SetScale(CurrentTouch, 0.96f);
				
			}
			
			else if (GameManage.State == GameManage.GameSCR.PlayerTurn && SCR != Main.State.Tutorial && SCR != Main.State.Information)
			{
				IsMove = TouchSign.BeginTouch;
			}
			
		}
	}
	
	private void Move(Main.State SCR, Vector2 Position)
	{
		MainScript.TimeSleepy = 0;
		
		if (CurrentTouch != null)
		{
			if (CurrentTouch.tag == "BoardCollider")
			{
				if (GameManage.State != GameManage.GameSCR.PlayerTurn || SCR == Main.State.Tutorial || SCR == Main.State.Information)
				{
					return;
				}
				// Raycasting again refreshes GamePosition; if the ray hits nothing, CurrentTouch
				// becomes null and the drag ends for this press.
				CurrentTouch = CheckRay(Position);
				
				if (CurrentTouch == null)
				{
					return;
				}
				
				if (CurrentTouch.tag != "BoardCollider")
				{
					// Sliding from the board onto a button drops the touch without scaling that
					// button.
					CurrentTouch = null;
				}
				
				else
				{	IsMove = TouchSign.OnTouch;
					
					Vector2 WhiteShipPosition = MainScript._GameManage.GetWhiteShipPosition2D();
					
					// Offsets are in world units on the x/z plane: more than 1.5 on either axis
					// gives Unvalid, under 0.5 on both gives Fire. For example an offset of (2, 0)
					// is Unvalid, (0.2, 0.3) is Fire, and (1, 1) falls through to the angle.
					if (Mathf.Abs(GamePosition.x - WhiteShipPosition.x) > 1.5f
					    || Mathf.Abs(GamePosition.y - WhiteShipPosition.y) > 1.5f
					)
					{
						CurrentDirection = GameManage.Unvalid;
				    }
					
					else if (Mathf.Abs(GamePosition.x - WhiteShipPosition.x) < 0.5f 
					    && Mathf.Abs(GamePosition.y - WhiteShipPosition.y) < 0.5f)
					
					{
						CurrentDirection = GameManage.Fire;
						
					}

					else 
					{
						
						// Atan2 returns -180 to 180 degrees, 0 along +x; the offset (1, 1) gives
						// 45, which maps to UpRight.
						float Alpha = Mathf.Atan2(GamePosition.y - WhiteShipPosition.y, GamePosition.x - WhiteShipPosition.x) * Mathf.Rad2Deg;
						
						CurrentDirection = GetDirectionFromAlpha(Alpha);
					
					}
					
				}
			}
			
			else
			{
				// Once the ray no longer hits the pressed button, its scale is restored and the
				// touch dropped, so releasing elsewhere triggers nothing.
				if (CurrentTouch != CheckRay(Position))
				{
					Graphic.SetScale(CurrentTouch, 1);
					CurrentTouch = null;
				}
			}
			
		}
		
		
	}
	
	private void End(Main.State SCR, Vector2 Position)
	{
		if (CurrentTouch != null)
		{
			// In Tutorial or Information a board touch falls to the button branch below, which is
			// why the scale reset checks the tag again; it still plays the button sound and is
			// matched by name.
			if (CurrentTouch.tag == "BoardCollider" && SCR != Main.State.Tutorial && SCR != Main.State.Information)
			{
				if (GameManage.State != GameManage.GameSCR.PlayerTurn)
				{
					return;
				}
				
				IsMove = TouchSign.EndTouch;
			}
			
			else
			{
				
				if (CurrentTouch.tag != "BoardCollider")
				{
					Graphic.SetScale(CurrentTouch, 1);
				}
				
				// The sound plays for every released button, even one whose name matches no case
				// below.
				Music.PlayButtonSound();
				
				// The action depends first on the screen state, then on the object's name; names
				// not listed do nothing.
				switch (SCR)
				{
				case Main.State.FaceBG:
					
					switch (CurrentTouch.name)
					{
					case "Web":
						
						Application.OpenURL("https://page.example/battle-game");
						
						break;
						
					case "Log":
						
						if (FB.IsLoggedIn)
						{
							
							MainScript._Face.CallFBLogout();	
						}
					
						else 
						{
							MainScript._Face.CallFBLogin();
						}
						
						break;
						
					case "Back":
						
						MainScript.DoChangeHalf(Main.State.Menu, Main.TimeChangeScene / 2);
						
						break;
					
					}
					
					break;
					
				case Main.State.Warning:
					
					switch (CurrentTouch.name)
					{
					case "Warning":
						
						// Warning also calls SetWarningState before hiding the board, while
						// Continue only hides it; both return to Game and restart the game timer.
						Button.SetWarningState();

						Button.SetWarningBoard(0, false);
						
						Main.SCR = Main.State.Game;
						
						MainScript.StartTimeGame();
						
						break;
						
					case "Continue":
						
						Button.SetWarningBoard(0, false);
						
						Main.SCR = Main.State.Game;
						
						Music.PlayTutorialSound();
						
						MainScript.StartTimeGame();
						
						break;
						
					case "Home":
						
						if (GameManage.State == GameManage.GameSCR.PlayerTurn)
						{
							MainScript.DoChangeHalf(Main.State.Pause, Main.TimeChangeScene / 2);
						}
						
						break;
					}
					
					break;
					
				case Main.State.Treasure:
					// The digit at index 1 of the name is parsed, so an object named T3 yields 3;
					// the name only needs to contain a T somewhere.
					if (CurrentTouch.name.Contains( "T" ))
					{
						int Value = int.Parse(CurrentTouch.name[1].ToString());
					
					    MainScript._Button.SetTreasure(Value);
					    
					    Main.SCR = Main.State.EndTreasure;
						
						Music.PlayBonusSound();
						
							Debug.Log("T"+Value);
					}
					
					
					break;
					
				case Main.State.Information:
					
					switch (CurrentTouch.name)
					{
					case "X":
						
						// Returns to whichever of Game or Tutorial was LastSCR; any other previous
						// state leaves X without effect.
						if (Main.LastSCR == Main.State.Game)
						{
							MainScript.DoChangeHalf(Main.State.Game, Main.TimeChangeScene / 2);
						}
						
						else if (Main.LastSCR == Main.State.Tutorial)
						{
							MainScript.DoChangeHalf(Main.State.Tutorial, Main.TimeChangeScene / 2);
						}
						
						break;
					}
					
					break;
					
				case Main.State.Tutorial:
					
					switch (CurrentTouch.name)
					{
					case "Home":
						
						MainScript.DoChangeScene(Main.State.Menu);
						
						break;
						
					case "Next":
						
						MainScript._Tutorial.NextTutorial();
						
						break;
						
					case "Play":
						
						MainScript._GameManage.ResetGame();
						
						MainScript.DoChangeScene(Main.State.Game);
						
						Music.PlayStartGameSound();
						
						break;
					
					case "Book":
						
						MainScript.DoChangeHalf(Main.State.Information, Main.TimeChangeScene / 2);
						
						break;
						
					}
					
					break;
					
					
				case Main.State.Lose:
					
					switch (CurrentTouch.name)
					{
					case "Home":
						
						MainScript.DoChangeScene(Main.State.Menu);

						// Leaving from Lose clears saved data, while Quit on Win and Yes on Pause
						// save it instead.
						Data.ClearData();
						
						break;
						
					case "Share":

						// Without a login, Share only starts the login, so sharing needs a second
						// press afterwards.
						if (FB.IsLoggedIn)
						{
							MainScript.Share();

							MainScript.DoChangeScene(Main.State.Menu);

						}
					
						else
						{
							MainScript._Face.CallFBLogin();
						}
						
						break;
						
					case "Try":
						
						MainScript._GameManage.ResetGame();
						
						MainScript.DoChangeScene(Main.State.Game);
						
						Music.PlayStartGameSound();
						
						break;
						
						
					}
					
					break;
					
				case Main.State.Win:
					
					switch (CurrentTouch.name)
					{
					case "Quit":

						MainScript.DoChangeScene(Main.State.Menu);
						
						MainScript._GameManage.SaveAllData();
						
						break;
						
					case "Next":

						MainScript._GameManage.IsContinueGame = false;

						// Next moves to the following map and starts Game without calling
						// ResetGame, unlike Try and Play.
						GameManage.CurrentMap++;
						
						MainScript.DoChangeScene(Main.State.Game);
						
						break;
						
					}
					
					break;
					
				case Main.State.Pause:
					
					switch (CurrentTouch.name)
					{
					case "Yes":
						
						MainScript.DoChangeScene(Main.State.Menu);

						MainScript._GameManage.SaveAllData();
						
						break;
						
					case "No":
						
						MainScript.DoChangeHalf(Main.State.Game, Main.TimeChangeScene / 2);
						
						break;
						
					}
					
					break;
					
				case Main.State.Game:
					
					// In Game every button is ignored outside the player's turn.
					if (GameManage.State != GameManage.GameSCR.PlayerTurn)
					{
						return;
					}
					
					switch (CurrentTouch.name)
					{
					case "Home":
						
						if (GameManage.State == GameManage.GameSCR.PlayerTurn)
						{
							MainScript.DoChangeHalf(Main.State.Pause, Main.TimeChangeScene / 2);
						}
						
						break;
						
					case "Undo":
						
						MainScript._GameManage.UndoMove();
						
						Music.PlayUndoSound();
						
						break;
					
					case "Warning":
						
						Button.SetWarningState();
						
						break;
					
					case "Tips":

						Application.OpenURL("https://video.example/tips");
						
						break;
					}
					
					break;
					
				case Main.State.Menu:
					
					switch (CurrentTouch.name)
					{
					case "Play":
						
						// With saved data the player first picks Continue or NewGame on the Choose
						// screen; otherwise a fresh game starts at once.
						if (Data.IsOldData())
						{
							MainScript.DoChangeHalf(Main.State.Choose, Main.TimeChangeScene / 2);
						}
						
						else
						{
							MainScript._GameManage.ResetGame();
							
							MainScript._GameManage.IsContinueGame = false;
							
							MainScript.DoChangeScene(Main.State.Game);
							
							Music.PlayStartGameSound();
						}
						
						break;
						
					case "Tutorial":
						
						MainScript.DoChangeScene(Main.State.Tutorial);
						
						Music.PlayTutorialSound();
						
						break;
						
					case "Music":
						
						MainScript._Button.SetMusicButton(MainScript._Music.SetMusic());
						
						break;
					
					case "GC":
						
						// GC acts only on the iPhone player.
						if (Application.platform == RuntimePlatform.IPhonePlayer)
						{
							Data.ShowHighScore();
							Debug.Log("OK");
						}
						
						break;
						
					case "Face":
						
						MainScript.DoChangeHalf(Main.State.FaceBG, Main.TimeChangeScene / 2);
						
						break;
					}
					
					break;
					
					case Main.State.Choose:
					
					switch (CurrentTouch.name)
					{
						case "BackMenu":
						
						MainScript.DoChangeHalf(Main.State.Menu, Main.TimeChangeScene / 2);
						
						break;
						
						case "NewGame":
						
						MainScript.DoChangeHalf(Main.State.ChooseYesNo, Main.TimeChangeScene / 2);
						
						break;
						
						case "Continue":
						
						// Continue starts Game without ResetGame, whereas Yes on ChooseYesNo
						// clears data and resets first.
						MainScript._GameManage.IsContinueGame = true;
						
						MainScript.DoChangeScene(Main.State.Game);
						
						Music.PlayStartGameSound();
						
						break;
					}
					
					break;
					
					case Main.State.ChooseYesNo:
					
					switch (CurrentTouch.name)
					{
						case "Yes":
						
						MainScript._GameManage.IsContinueGame = false;
						
						Data.ClearData();
						
						MainScript._GameManage.ResetGame();
						
						MainScript.DoChangeScene(Main.State.Game);
						
						Music.PlayStartGameSound();
						
						break;
						
						case "No":
						
						MainScript.DoChangeHalf(Main.State.Choose, Main.TimeChangeScene / 2);
						
						break;
					}
					
					break;
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// Splits the circle into eight 45-degree sectors centred on the eight directions; for example
	/// 30 gives UpRight and -90 gives Down. Anything not caught above, mainly -67.5 up to -22.5,
	/// returns DownRight.
	/// </summary>
	private Vector2 GetDirectionFromAlpha(float Alpha)
	{
		if (Alpha >= -22.5f && Alpha < 22.5f) 
		{
			return GameManage.Right;
		}
		
		else if (Alpha >= 22.5f && Alpha < 67.5f) 
		{
			return GameManage.UpRight;
		}
		
		else if (Alpha >= 67.5f && Alpha < 112.5f) 
		{
			return GameManage.Up;
		}
		
		else if (Alpha > 112.5f && Alpha < 157.5f) 
		{
			return GameManage.UpLeft;
		}
		
		else if (Alpha > 157.5f || Alpha < -157.5f) 
		{
			return GameManage.Left;
		}
		
		else if (Alpha > -157.5f && Alpha < -112.5f) 
		{
			return GameManage.DownLeft;
		}
		
		else if (Alpha > -112.5f && Alpha < -67.5f) 
		{
			return GameManage.Down;
		}
		
		return GameManage.DownRight;
	}
	
	/// <summary>
	/// Returns the object the screen point's ray hits first, or null on a miss, and records
	/// GamePosition as a side effect for board hits.
	/// </summary>
	private GameObject CheckRay(Vector2 Po)
	{	
		
		Ray _Ray =  _Camera.ScreenPointToRay(Po);
		
		RaycastHit _RaycastHit;
		

		if (Physics.Raycast(_Ray.origin, _Ray.direction, out _RaycastHit, 1 << 10))
		{
			
			if (_RaycastHit.collider.tag == "BoardCollider")
			{
				
				// The height of the hit point is dropped, so the position lines up with the 2D
				// ship position Move compares it to.
				GamePosition = new Vector2(_RaycastHit.point.x, _RaycastHit.point.z);
			}


			return _RaycastHit.collider.gameObject;
		}
		
		
		return null;
	}
}

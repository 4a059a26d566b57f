/*
 * Runs a scripted, step-by-step tutorial: Load builds a text board, buttons, four scripted ships
 * and six hazard markers, and each step then alternates between waiting for a tap and playing a
 * timed animation. NextTutorial starts the current step's animation and sets TimeTutorial.
 * UpdateTutorial must then be called every frame to count it down and drive the ships. When the
 * count reaches zero, it advances CurrentTutorial and calls SetTutorial to show the next step's
 * text, arrows and tap marker. SetState sends the menu and game screens to Destroy and the
 * tutorial screen to Load; Destroy removes everything built here except GameManage.WhiteShip,
 * which is only moved and animated by this class.
 */
using UnityEngine;
using System.Collections;

public class Tutorial {

	/// <summary>
	/// Update means a timed animation is running; Button means the tutorial is waiting for
	/// NextTutorial.
	/// </summary>
	public enum State {
		Update,
		Button,
		None,
	};

	// Object ----------------------------------
	private GameObject AllTutorial;
	// On Board
	private GameObject Board;
	private TextMesh BoardText;
	/// <summary>
	/// Step texts, one per step index, split from the Data/Tutorial resource on '&amp;'; its length
	/// sets how many steps there are.
	/// </summary>
	private string[] TutorialText;
	private GameObject NextButton;
	private GameObject PlayButton;
	private GameObject TapButton;
	private int CurrentTutorial;
	/// <summary>
	/// Frames left in the current step's animation; UpdateTutorial subtracts one per call and
	/// compares it against multiples of GameManage.TimeMove.
	/// </summary>
	private float TimeTutorial;

	private State TutorialState;

	/// <summary>
	/// Indices 0 to 2 hold yellow ships and index 3 the red one; every step script addresses them
	/// by index.
	/// </summary>
	private Ship[] TShip = new Ship[4];
	/// <summary>
	/// Indices 0 to 2 are trees visible from the start; 3 to 5 are hidden markers that steps 2 and
	/// 9 reveal.
	/// </summary>
	private Danger[] D = new Danger[6];

	/// <summary>
	/// Menu and Game both tear the tutorial down; any other state leaves it as it is.
	/// </summary>
	public void SetState (Main.State SCR) {
		switch (SCR) {
			case Main.State.Menu:
			case Main.State.Game:
				Destroy ();
				break;
			case Main.State.Tutorial:
				Load ();
				break;
		}
	}

	// From Menu -------------------------------
	public void Load () {
		// Load All Game
		AllTutorial = new GameObject ("AllTutorial");
		// Parenting to the main camera keeps the board fixed in view while the ships stay in the
		// scene.
		AllTutorial.transform.parent = Camera.main.transform;
		AllTutorial.transform.localPosition = new Vector3 (0, 270f * BackGround.factor, 5);
		
		// Board -----------------------------------
		Board = Graphic.DrawNormalObject ("Board", new Vector2 (800, 400) * BackGround.factor, Graphic.CreatAlphaMaterial ("Images/TutorialBoard"));
		Board.transform.parent = AllTutorial.transform;
		Board.transform.localPosition = Vector3.zero;
		AllTutorial.transform.localEulerAngles = Vector3.zero;
		GameObject NewText = (GameObject) GameObject.Instantiate (Resources.Load ("Models/Text"));
		NewText.transform.parent = Board.transform;
		NewText.transform.localPosition = new Vector3 (0, 0.25f, -0.01f);
		NewText.transform.localEulerAngles = Vector3.zero;
		BoardText = NewText.GetComponent ("TextMesh") as TextMesh;
		BoardText.fontSize = 50;
		// Dividing by 255 brings the byte-style channel values into the 0 to 1 range, so 117
		// becomes about 0.46.
		BoardText.color = new Color (117f, 76f, 36f, 255f) / 255.0f;

		// Load Text
		TextAsset texts = (TextAsset) Resources.Load ("Data/Tutorial");
		// The board opens on text 0; NextTutorial and SetTutorial move on from there.
		TutorialText = texts.text.Split ('&');
		BoardText.text = TutorialText [0];

		// Next Button
		NextButton = Button.CreatButton ("Next", new Vector2 (160f, 50f) * BackGround.factor, new Vector2 (1f, 2f), Vector2.one, Button.ButtonMaterial);
		NextButton.transform.parent = Board.transform;
		NextButton.transform.localPosition = new Vector3 (0, -110f * BackGround.factor, 0);
		NextButton.transform.localEulerAngles = Vector3.zero;

		// Play Button
		PlayButton = Button.CreatButton ("Play", new Vector2 (160f, 50f) * BackGround.factor, new Vector2 (0f, 3f), Vector2.one, Button.ButtonMaterial);
		PlayButton.transform.parent = Board.transform;
		PlayButton.transform.localPosition = new Vector3 (0, -110f * BackGround.factor, 0);
		PlayButton.transform.localEulerAngles = Vector3.zero;
		// Play sits at the same spot as Next and stays hidden until the last step is reached.
		PlayButton.SetActive (false);

		// Tap Button
		TapButton = Button.CreatButton ("Next", new Vector2 (75, 75) * BackGround.factor, new Vector2 (0f, 0f), Vector2.one, Graphic.CreatAlphaMaterial ("Images/FingerTouch"));
		TapButton.transform.parent = Board.transform;
		TapButton.transform.eulerAngles = new Vector3 (90f, 0f, 0f);
		// Pulsing finger marker that SetTutorial moves and shows for the steps where the player
		// taps on the board.
		TapButton.SetActive (false);
		TapButton.layer = 11;

		// Current Tutorial
		CurrentTutorial = 0;
		// Starting in Button waits for the first NextTutorial; TimeTutorial is not set here, so on
		// a fresh instance it is zero and step 0 ends on the first update.
		TutorialState = State.Button;

		// Load Ship ------------------------------
		Vector3 Offset = new Vector3 (1, 0, -1);
		Vector3[] TPosition = new Vector3[3] {
			new Vector3 (-3, 0, 0),
			new Vector3 (3, 0, 0),
			new Vector3 (2, 0, 3)
		};

		GameManage.WhiteShip.MoveTo (new Vector2 (1, -1));

		for (int i=0; i<3; i++) {
			GameObject NewObject = (GameObject) GameObject.Instantiate (Resources.Load ("Models/YellowShip"));
			TShip [i] = NewObject.GetComponent ("Ship") as Ship;
			TShip [i].Load ("Y", TPosition[i] + Offset);
			TShip [i].SetRotation (new Vector2 (1, 0));
		}
		GameObject NewRed = (GameObject) GameObject.Instantiate (Resources.Load ("Models/RedShip"));
		TShip [3] = NewRed.GetComponent ("Ship") as Ship; // Command
		// The red ship starts at (-2,0,3)+Offset = (-1,0,2) and is the last scripted ship to sink,
		// in step 9.
		TShip [3].Load ("R", new Vector3 (-2, 0, 3) + Offset);
		TShip [3].SetRotation (new Vector2 (1, 0));

		Vector3[] DPosition = new Vector3[3] {
			new Vector3 (1, 0.01f, 0),
			new Vector3 (2, 0.01f, -3),
			new Vector3 (-5, 0.01f, -1)
		};
		for (int i=0; i<3; i++) {
			GameObject NewObject = (GameObject) GameObject.Instantiate (Resources.Load ("Models/Tree"));
			D [i] = NewObject.AddComponent ("Danger") as Danger;
			D[i].Load (DPosition[i] + Offset);
		}
		
		Vector3[] DZero = new Vector3[3] { 
			new Vector3 (-2, 0.01f, -1),
			new Vector3 (2, 0.01f, -1),
			new Vector3 (0, 0.01f, -3)
		};

		for (int i=0; i<3; i++) {
			GameObject NewObject = (GameObject) GameObject.Instantiate (Resources.Load ("Models/Danger"));
			// D[3..5] sit where later shots land: DZero[0]+Offset gives x/z (-1,-2), the first
			// fire target of step 2, and DZero[2]+Offset gives (1,-4), the first target of step 9;
			// they start hidden and are switched on when those shots resolve.
			D [i+3] = NewObject.AddComponent ("Danger") as Danger;
			D [i + 3].Load (DZero [i] + Offset);
			D [i + 3].gameObject.SetActive (false);
		}
	}

	// Update every frame
	public void UpdateTutorial () {
		// TimeTutorial is read only in the Update state; Button only animates the tap marker.
		switch (TutorialState) {
			case State.Button:
				if (TapButton.activeSelf) {
					// PingPong(Time.time/2, 0.1) swings the scale from 1 to 1.1 and back every 0.4
					// seconds.
					TapButton.transform.localScale = Vector3.one * (1f + Mathf.PingPong (Time.time/2, 0.1f));
				}
				break;
			case State.Update:
				// The counter is decremented before the per-step checks, so every branch sees the
				// reduced value; the frame that takes it from 1 to 0 still runs the step, and the
				// frame after that takes the == 0 branch below.
				if (TimeTutorial > 0) {
					TimeTutorial --;
					switch (CurrentTutorial) {
						// Step 1 moves every ship for exactly TimeMove frames.
						case 1:
							for (int i=0; i<4; i++) {
								TShip [i].UpdateGame ();
							}
							GameManage.WhiteShip.UpdateGame ();
							break;
						case 2:
							// Step 2 starts at TimeMove*2+10; with TimeMove 30, frames 69 to 41
							// fire, 40 ends the fire with explosions, 39 to 31 idle, 30 sinks
							// ships 0 and 1 and sets ships 2 and 3 moving, and 29 down to 0
							// animate that move.
							if (TimeTutorial > GameManage.TimeMove + 10) {
								GameManage.WhiteShip.UpdateFire ();
							}
							else if (TimeTutorial == GameManage.TimeMove + 10) {
								GameManage.WhiteShip.EndFire ();

								// Effect
								for (int i=0; i<2; i++) {
									Effect.CanonExplosionEmit (new Vector3 (GameManage.WhiteShip.FirePosition[i].x, 0.15f, GameManage.WhiteShip.FirePosition[i].y));
								}

								//Music
								Music.PlayExplodeSound (0);
							}
							else if (TimeTutorial == GameManage.TimeMove) {
								TShip [0].SetDie ();
								TShip [1].SetDie ();
								TShip [2].SetMove (new Vector2 (-1, -1));
								TShip [2].SetRotation (new Vector2 (-1, -1));
								TShip [3].SetMove (new Vector2 (1, -1));
								TShip [3].SetRotation (new Vector2 (1, -1));
								// These two markers appear at the step 2 fire targets, x/z (-1,-2)
								// and (3,-2).
								D [3].gameObject.SetActive (true);
								D [4].gameObject.SetActive (true);

								//Music
								Music.PlayMoveSound (0);
							}
							else if (TimeTutorial < GameManage.TimeMove) {
								for (int i =0; i<2; i++) {
									TShip [i + 2].UpdateGame ();
								}
							}
							break;
						case 4:
							for (int i=0; i<2; i++) {
								TShip [i + 2].UpdateGame ();
							}
							GameManage.WhiteShip.UpdateGame ();
							// Checked after the decrement, so the sink happens on the step's last
							// animated frame and not on the idle frame after it.
							if (TimeTutorial == 0) {
								TShip [2].SetDie ();
								Music.PlayExplodeSound (0);
							}
							break;
						case 5:
						case 6:
							TShip[3].UpdateGame();
							GameManage.WhiteShip.UpdateGame();
							break;
						case 7:
							// Step 7 runs for TimeMove*4 frames in four phases; with TimeMove 30,
							// frames 119 to 90 move normally, 89 to 60 follow the helix with the
							// ship moved to (-2,-3) at 60, 59 to 30 continue the helix with the
							// red ship set moving at 30, and 29 to 0 move only the red ship.
							if (TimeTutorial >= GameManage.TimeMove*3) {
								GameManage.WhiteShip.UpdateGame ();
							}
							else if (TimeTutorial >= GameManage.TimeMove*2) {
								GameManage.WhiteShip.UpdateOnHelix ();
								if (TimeTutorial == GameManage.TimeMove*2) {
									GameManage.WhiteShip.MoveTo (new Vector2(-2,-3));
								}
							}
							else if (TimeTutorial >= GameManage.TimeMove){
								GameManage.WhiteShip.UpdateOnHelix ();
								if (TimeTutorial == GameManage.TimeMove) {
									TShip[3].SetMove (new Vector2(-1,-1));
									TShip[3].SetRotation (new Vector2(-1,-1));
									Music.PlayMoveSound (0);
								}
							}
							else {
								TShip [3].UpdateGame ();
							}
							break;
						case 8:
							TShip[3].UpdateGame();
							GameManage.WhiteShip.UpdateGame();
							break;
						case 9:
							// Same timing as step 2, but the second shot lands in water and only
							// the red ship sinks at TimeMove, revealing D[5] at its target (1,-4).
							if (TimeTutorial > GameManage.TimeMove + 10) {
								GameManage.WhiteShip.UpdateFire ();
							}
							else if (TimeTutorial == GameManage.TimeMove + 10) {
								GameManage.WhiteShip.EndFire ();

								// Effect
								Effect.CanonExplosionEmit (new Vector3 (GameManage.WhiteShip.FirePosition[0].x, 0.15f, GameManage.WhiteShip.FirePosition[0].y));
								Effect.CanonWaterEffectEmit (new Vector3 (GameManage.WhiteShip.FirePosition[1].x, 0f, GameManage.WhiteShip.FirePosition[1].y));

								//Music
								Music.PlayExplodeSound (0);
							}
							else if (TimeTutorial == GameManage.TimeMove) {
								TShip [3].SetDie ();
								D [5].gameObject.SetActive (true);
							}
							break;
					}
				}
				else if (TimeTutorial == 0) {
					// Returning to Button before anything else lets NextTutorial accept the next
					// tap.
					TutorialState = State.Button;

					// At the last text index the counter stops and that step is simply shown
					// again; Play appears only on the frame the counter first reaches it, so with
					// 11 texts step 10 is the last.
					if (CurrentTutorial < TutorialText.Length - 1) {
						CurrentTutorial ++;

						// Init Play Button 
						if (CurrentTutorial == TutorialText.Length-1) {
							PlayButton.SetActive (true);
							Music.PlayGoodSound ();
						}
					}
					// Runs after every finished step, including steps 0 and 3 and any step with no
					// case in NextTutorial; those leave TimeTutorial at its earlier 0, so they
					// advance on the next update with no animation.
					SetTutorial (CurrentTutorial);
				}
				break;
		}
	}

	/// <summary>
	/// Acts only while waiting in Button, so taps during an animation are ignored; it hides the
	/// arrows of every living ship and the white ship's arrows and targets before it starts the
	/// step's animation.
	/// </summary>
	public void NextTutorial () { 
		// Current >> Go to Next Tutorial

		if (TutorialState == State.Button) {
			TutorialState = State.Update;

			// Moveable Vector -----------------------------
			Vector2 Moveable = new Vector2 (1, -1);
			
			// Disable Arrow
			for (int i=0; i<4; i++) {
				// Sunk ships are skipped.
				if (!TShip [i].IsDie) {
					TShip [i].DisableArrow ();
				}
			}
			GameManage.WhiteShip.DisableArrow ();
			GameManage.WhiteShip.DisableTarget ();
			switch (CurrentTutorial) {
				// Step 0 only shows text: TimeTutorial is not set, so the leftover zero ends the
				// step on the next update.
				case 0:
					break;
				case 1: // Swim
					TimeTutorial = GameManage.TimeMove;
					TapButton.SetActive (false);
					TShip [0].SetMove (new Vector2 (1, -1));
					TShip [0].SetRotation (new Vector2 (1, -1));
					TShip [1].SetMove (new Vector2 (-1, -1));
					TShip [1].SetRotation (new Vector2 (-1, -1));
					TShip [2].SetMove (new Vector2 (-1, -1));
					TShip [2].SetRotation (new Vector2 (-1, -1));
					TShip [3].SetMove (new Vector2 (0, -1));
					TShip [3].SetRotation (new Vector2 (0, -1));
					GameManage.WhiteShip.SetMove (new Vector2 (0, -1));
					GameManage.WhiteShip.SetRotation (new Vector2 (0, -1));

					Music.PlayMoveSound (0);
					break;
				case 2: // Fire
					Vector2[] Target = new Vector2[2] {
						new Vector2 (-2, -1) + Moveable,
						new Vector2 (2, -1) + Moveable
					};
					GameManage.WhiteShip.SetFire (Target);
					// Covers the fire phase plus a TimeMove-long move after it; UpdateTutorial's
					// step 2 branch depends on these exact thresholds.
					TimeTutorial = GameManage.TimeMove*2 + 10;
					TapButton.SetActive (false);

					Music.PlayCanonSound ();
					break;
				case 4: // Move Out
					TShip [2].SetMove (new Vector2 (1, -1));
					TShip [2].SetRotation (new Vector2 (1, -1));
					TShip [3].SetMove (new Vector2 (1, -1));
					TShip [3].SetRotation (new Vector2 (1, -1));
					GameManage.WhiteShip.SetMove (new Vector2 (1, 0));
					GameManage.WhiteShip.SetRotation (new Vector2 (1, 0));
					TapButton.SetActive (false);
					TimeTutorial = GameManage.TimeMove;

					Music.PlayMoveSound (0);
					break;
				case 5: // Back Home
					TShip [3].SetMove (new Vector2 (1, -1));
					TShip [3].SetRotation (new Vector2 (1, -1));
					GameManage.WhiteShip.SetMove (new Vector2 (1, -1));
					GameManage.WhiteShip.SetRotation (new Vector2 (1, -1));
					TapButton.SetActive (false);
					TimeTutorial = GameManage.TimeMove;

					Music.PlayMoveSound (0);
					break;
				case 6: // Mid
					TShip [3].SetMove (new Vector2 (1, -1));
					TShip [3].SetRotation (new Vector2 (1, -1));
					GameManage.WhiteShip.SetMove (new Vector2 (1, -1));
					GameManage.WhiteShip.SetRotation (new Vector2 (1, -1));
					TapButton.SetActive (false);
					TimeTutorial = GameManage.TimeMove;

					Music.PlayMoveSound (0);
					break;
				case 7: // Helix
					GameManage.WhiteShip.SetMove (new Vector2 (1, -1));
					GameManage.WhiteShip.SetRotation (new Vector2 (1, -1));
					TapButton.SetActive (false);
					// Four TimeMove-long phases, matching the four ranges that UpdateTutorial's
					// step 7 branch checks.
					TimeTutorial = GameManage.TimeMove * 4;

					Music.PlayHelixSound (0);
					break;
				case 8: // Run Away
					TShip [3].SetMove (new Vector2 (-1, 0));
					TShip [3].SetRotation (new Vector2 (-1, 0));
					GameManage.WhiteShip.SetMove (new Vector2 (0, -1));
					GameManage.WhiteShip.SetRotation (new Vector2 (0, -1));
					TapButton.SetActive (false);
					TimeTutorial = GameManage.TimeMove;

					Music.PlayMoveSound (0);
					break;
				case 9: // Sink
					Vector2[] Target9 = new Vector2[2] {
						new Vector2 (1, -4),
						new Vector2 (-5, -4)
					};
					GameManage.WhiteShip.SetFire (Target9);
					TimeTutorial = GameManage.TimeMove * 2 + 10;
					TapButton.SetActive (false);

					Music.PlayCanonSound ();
					break;
				// As in step 0 and step 3, which has no case, no timer is set here.
				case 10: // Nothing
					
					break;
			}
		}
	}

	/// <summary>
	/// Shows the text for step Current and sets up the cues for the next tap: which buttons are
	/// visible, where the tap marker sits, which arrows each ship offers and any white-ship
	/// targets. Each call builds fresh ArrayLists, and an index with no case, such as 10, only
	/// changes the text.
	/// </summary>
	private void SetTutorial (int Current) {
		BoardText.text = TutorialText [Current];
		Vector3 Offset = new Vector3 (1, 0, -1);
		
		// Show Arrow
		ArrayList Arrow0 = new ArrayList ();
		ArrayList Arrow1 = new ArrayList ();
		ArrayList Arrow2 = new ArrayList ();
		ArrayList Arrow3 = new ArrayList ();
		ArrayList WhiteArrow = new ArrayList ();
		
		switch (Current) {
			case 1:
				// Next stays hidden from here on except at step 3, where the player only reads the
				// board before continuing.
				NextButton.SetActive (false);
				TapButton.SetActive (true);
				TapButton.transform.position = new Vector3 (0, 0.01f, -1) + Offset;
				Arrow0.Add (new Vector2 (1, -1));
				TShip [0].UpdateArrow (Arrow0);
				Arrow1.Add (new Vector2 (-1, -1));
				TShip [1].UpdateArrow (Arrow1);
				Arrow2.Add (new Vector2 (-1, -1));
				TShip [2].UpdateArrow (Arrow2);
				Arrow3.Add (new Vector2 (0, -1));
				Arrow3.Add (new Vector2 (-1, -1));
				TShip [3].UpdateArrow (Arrow3);
				WhiteArrow.Add (new Vector2 (0, -1));
				GameManage.WhiteShip.UpdateArrow (WhiteArrow);
				break;
			case 2:
				Arrow0.Add (new Vector2 (1, 0));
				TShip [0].UpdateArrow (Arrow0);
				Arrow1.Add (new Vector2 (-1, 0));
				TShip [1].UpdateArrow (Arrow1);
				Arrow2.Add (new Vector2 (-1, -1));
				TShip [2].UpdateArrow (Arrow2);
				Arrow3.Add (new Vector2 (0, -1));
				Arrow3.Add (new Vector2 (1, -1));
				TShip [3].UpdateArrow (Arrow3);
				Vector2[] Target = new Vector2[2];
				Target[0] = new Vector2 (-2, 0);
				Target[1] = new Vector2 (2, 0);
				GameManage.WhiteShip.ShowTarget (Target);

				TapButton.SetActive (true);
				TapButton.transform.position = new Vector3 (0, 0.01f, -1) + Offset;
				break;
			case 3:
				// Step 3 is a text-only step: Next comes back and the tap marker is hidden.
				NextButton.SetActive (true);
				TapButton.SetActive (false);
				break;
			case 4:
				NextButton.SetActive (false);
				TapButton.SetActive (true);
				TapButton.transform.position = new Vector3 (1, 0.01f, -1) + Offset;
				Arrow2.Add (new Vector2 (1, -1));
				TShip [2].UpdateArrow (Arrow2);
				Arrow3.Add (new Vector2 (1, -1));
				TShip [3].UpdateArrow (Arrow3);
				WhiteArrow.Add (new Vector2 (1, 0));
				GameManage.WhiteShip.UpdateArrow (WhiteArrow);
				break;
			case 5:
				NextButton.SetActive (false);
				TapButton.SetActive (true);
				TapButton.transform.position = new Vector3 (2, 0.01f, -2) + Offset;
				Arrow3.Add (new Vector2 (1, -1));
				TShip [3].UpdateArrow (Arrow3);
				WhiteArrow.Add (new Vector2 (1, -1));
				GameManage.WhiteShip.UpdateArrow (WhiteArrow);
				break;
			case 6:
				NextButton.SetActive (false);
				TapButton.SetActive (true);
				TapButton.transform.position = new Vector3 (3, 0.01f, -3) + Offset;
				Arrow3.Add (new Vector2 (1, -1));
				TShip [3].UpdateArrow (Arrow3);
				WhiteArrow.Add (new Vector2 (1, -1));
				GameManage.WhiteShip.UpdateArrow (WhiteArrow);
				break;
			case 7:
				NextButton.SetActive (false);
				TapButton.SetActive (true);
				TapButton.transform.position = new Vector3 (4, 0.01f, -4) + Offset;
				Arrow3.Add (new Vector2 (1, -1));
				TShip [3].UpdateArrow (Arrow3);
				WhiteArrow.Add (new Vector2 (1, -1));
				GameManage.WhiteShip.UpdateArrow (WhiteArrow);
				break;
			case 8:
				NextButton.SetActive (false);
				TapButton.SetActive (true);
				// Steps 8 and 9 place the tap marker without Offset, unlike the steps
				// before them.
				TapButton.transform.position = new Vector3 (-2, 0.01f, -4);
				Arrow3.Add (new Vector2 (-1, 0));
				// The red ship is offered three escape directions, but NextTutorial's scripted
				// step 8 move always uses (-1,0).
				Arrow3.Add (new Vector2 (-1, 1));
				Arrow3.Add (new Vector2 (-1, -1));
				TShip [3].UpdateArrow (Arrow3);
				WhiteArrow.Add (new Vector2 (0, -1));
				GameManage.WhiteShip.UpdateArrow (WhiteArrow);
				break;
			case 9:
				NextButton.SetActive (false);
				TapButton.SetActive (true);
				TapButton.transform.position = new Vector3 (-2, 0.01f, -4);
				Arrow3.Add (new Vector2 (-1, 0));
				Arrow3.Add (new Vector2 (-1, 1));
				Arrow3.Add (new Vector2 (-1, -1));
				TShip [3].UpdateArrow (Arrow3);

				Vector2[] Target9 = new Vector2[2];
				Target9 [0] = new Vector2 (-3, 0);
				Target9 [1] = new Vector2 (3, 0);
				GameManage.WhiteShip.ShowTarget (Target9);
				break;
		}
	}

	/// <summary>
	/// Does nothing unless Load has run since the last teardown, so SetState can call it from the
	/// menu and game states; setting AllTutorial to null at the end turns a second call into a
	/// no-op.
	/// </summary>
	public void Destroy () {
		if (AllTutorial != null) {
			// Destroying the root also removes the board, its text and the three buttons parented
			// under it; ships and markers are separate scene objects and are destroyed one by one.
			GameObject.Destroy (AllTutorial);

			for (int i=0; i<4; i++) {
				TShip [i].Destroy ();
			}
			for (int i=0; i<6; i++) {
				// Markers still hidden, any of D[3..5] not yet revealed, are switched on before
				// Destroy, so all six go through the same call whichever step was reached.
				if (!D [i].gameObject.activeSelf) {
					D [i].gameObject.SetActive (true);
				}
				D [i].Destroy ();
			}
			AllTutorial = null;
		}
	}
}

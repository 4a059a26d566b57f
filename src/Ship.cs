/*
 * Represents one piece on a grid whose cells run from -5 to 5 on both axes, keeping a logical cell
 * (Position2D, whose y maps to world z) separate from the animated world transform. Each turn is
 * driven from outside: SetMove records the new cell and a per-frame step, UpdateGame applies that
 * step and emits a wave, and EndMove snaps the transform to the cell; SetFire, UpdateFire and
 * EndFire do the same for two cannonballs. SaveOldData and UndoMove copy position, heading and
 * death flag to and from one saved slot. The Type letter picks how many arrows are made, their
 * texture column, and whether cannons, targets and respawning exist.
 */
using UnityEngine;
using System.Collections;

public class Ship : MonoBehaviour {
	public string Type;
	Transform T;
	Transform[] Target = new Transform[2];
	GameObject[] AllArrow = new GameObject[0],
	CanonBullet = new GameObject[2],
	CanonEffect = new GameObject[2];
	MeshFilter ShipMesh;
	public Vector2 Position2D,
	Direction2D;
	public Vector2[] FirePosition = new Vector2[2];
	Vector2 MoveSpeed;
	public string[] CET = new string[2];
	Vector2[] CanonSpeed = new Vector2[2];
	public bool IsDie;
	int TimeDie;
	Vector2 OldPosition2D,OldDirection2D;
	public bool OldDie;
	/// <summary>
	/// Load must run before any other member, since it caches the transform and mesh and builds the
	/// child objects they use. Only types "W" and "B" get cannon flashes and bullets, so the firing
	/// methods are only usable on those two; only "W" gets the two target markers.
	/// </summary>
	public void Load(string C,Vector3 Position) {
		T = transform;
		T.position = Position;
		T.localEulerAngles = new Vector3(0,0,0);
		GameObject g = T.GetChild (0).gameObject;
		g.transform.localScale = Vector3.one * 1.2f;
		ShipMesh = g.GetComponent<MeshFilter>();
		Position2D = new Vector2(Position.x,Position.z);
		Direction2D = new Vector2(1,0);
		Type = C;
		if(C == "W" || C == "B") {
			if(C == "W") {
				for(int I = 0 ; I < Target.Length ; I ++) {
					Target[I] = Graphic.DrawNormalObject2("Target",new Vector2(60,60) * BackGround.factor,Graphic.CreatAlphaMaterial("Images/Target")).transform;
					Target[I].parent = transform;
					Target[I].gameObject.AddComponent<Target>();
					Target[I].gameObject.layer = 11;
				}
				DisableTarget();
			}
			for(int I = 0 ; I < 2 ; I ++) {
				CanonEffect[I] = Graphic.DrawNormalObject("CE",new Vector2(0.8f,0.8f),Effect.CanonEffectMaterial);
				CanonEffect[I].transform.localEulerAngles = new Vector3(90,0,0);
				CanonEffect[I].transform.parent = T;
				CanonEffect[I].AddComponent<CanonEffect>().Disable();
				CanonBullet[I] = Instantiate(Resources.Load("Models/CanonBullet")) as GameObject;
				CanonBullet[I].transform.parent = T;
				CanonBullet[I].transform.localPosition = Vector3.zero;
			}
		}
		// Offset picks the column of the shared arrow material by type, e.g. "R" uses column 2; an
		// unlisted type keeps zero arrows.
		Vector2 Offset = Vector2.zero;
		if(C == "Y") {
			AllArrow = new GameObject[1];
			Offset = new Vector2(1,0);
		}
		if(C == "R") {
			AllArrow = new GameObject[3];
			Offset = new Vector2(2,0);
		}
		if(C == "B") {
			AllArrow = new GameObject[3];
			Offset = new Vector2(4,0);
		}
		if(C == "Bl") {
			AllArrow = new GameObject[8];
			Offset = new Vector2(3,0);
		}
		if(C == "G") {
			AllArrow = new GameObject[3];
			Offset = new Vector2(5,0);
		}
		if(C == "W") {
			AllArrow = new GameObject[1];
			Offset = new Vector2(0,0);
		}
		for(int I = 0 ; I < AllArrow.Length ; I ++) {
			AllArrow[I] = Graphic.DrawNormalObject3("Arrow",new Vector2(100,100) * BackGround.factor,Offset,Vector2.one,GameManage.AllArrowMaterial);
			AllArrow[I].transform.parent = T;
			AllArrow[I].transform.localPosition = new Vector3(0,0.01f,0);
			AllArrow[I].layer = 11;
		}
		DisableArrow();
		IsDie = false;
	}
	/// <summary>
	/// Shows one arrow per entry of A (each a Vector2 direction), up to the count made in Load;
	/// extra entries are ignored and arrows past A.Count are hidden, so a "Y" ship given three
	/// directions shows only the first.
	/// </summary>
	public void UpdateArrow(ArrayList A) {
		for(int I = 0 ; I < AllArrow.Length ; I ++) {
			if(I < A.Count) {
				AllArrow[I].GetComponent<Renderer>().enabled = true;
				float Tmp = GetAlphaFromDirection((Vector2) A[I]);
				AllArrow[I].transform.eulerAngles = new Vector3(0,Tmp,0);
				AllArrow[I].transform.localPosition = new Vector3(0,0.01f,0);
				// Axis-aligned angles (0, 90, 180, -90) shift the arrow 0.15 back along its local
				// right; diagonals (±45, ±135) stay centred.
				if(Tmp % 90 == 0) {
					AllArrow[I].transform.position -= AllArrow[I].transform.right * 0.15f;
				}
			} else {
				AllArrow[I].GetComponent<Renderer>().enabled = false;
			}
		}
	}
	/// <summary>
	/// Sets only the saved death flag, so a later UndoMove leaves the ship dead while still
	/// restoring the saved cell and heading.
	/// </summary>
	public void ClearOldData() {
		OldDie = true;
	}
	/// <summary>
	/// Restores the last SaveOldData snapshot and snaps the transform (at height 0) and sprite
	/// frame to it.
	/// </summary>
	public void UndoMove() {
		Direction2D = OldDirection2D;
		Position2D = OldPosition2D;
		IsDie = OldDie;
		MoveTo(Position2D);
		SetRotation(Direction2D);
	}
	public void SaveOldData() {
		OldDirection2D = Direction2D;
		OldPosition2D = Position2D;
		OldDie = IsDie;
	}
	public void DisableArrow() {
		for(int I = 0 ; I < AllArrow.Length ; I ++) {
			AllArrow[I].GetComponent<Renderer>().enabled = false;
		}
	}
	/// <summary>
	/// A dead "W" ship spins one full turn over GameManage.TimeMove frames, then revives; any other
	/// dead ship is parked at height 200 every frame. A living "Bl" ship pulses its alpha between
	/// 0.6 and 0.8.
	/// </summary>
	void Update() {	
		if(IsDie) {
			if(Type == "W") {
				if(TimeDie < GameManage.TimeMove) {
					TimeDie ++;
					T.localEulerAngles += new Vector3(0,360.0f / GameManage.TimeMove,0);
				} else {
					IsDie = false;
				}
			} else {
				T.position = new Vector3(0,200,0);
			}
		} else {
			if(Type == "Bl") {
				Graphic.SetAlphaDynamicShip(ShipMesh.gameObject,0.6f + Mathf.PingPong(Time.time / 4,0.2f));
			}
		}
	}
	/// <summary>
	/// Bounds are inclusive, giving an 11 by 11 board; at (5,0) a move of (1,0) reaches x 6 and is
	/// refused.
	/// </summary>
	public bool CanMove(Vector2 Direction) {
		Vector2 Tmp = Position2D + Direction;
		if(Tmp.x >= -5 && Tmp.x <= 5 && Tmp.y >= -5 && Tmp.y <= 5) {
			return true;
		}
		return false;
	}
	public bool OnShip(Vector2 Po) {
		if(Position2D == Po) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Bounds are strict: for whole-number cells, range 1 matches only the ship's own cell and
	/// range 2 the 3 by 3 block around it.
	/// </summary>
	public bool OnShipNear(int range,Vector2 Po) {
		if(Po.x > Position2D.x - range && Po.x < Position2D.x + range && Po.y > Position2D.y - range && Po.y < Position2D.y + range) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns six cells on the line through Po perpendicular to ship-to-Po (or to the heading when
	/// Po is the ship's cell), at 1, 2 and 3 steps, alternating sides. Ship (0,0), Po (1,0):
	/// Normal[0] is (0,1), Normal[1] is (0,-1), giving (1,1),(1,-1),(1,2),(1,-2),(1,3),(1,-3).
	/// </summary>
	public Vector2[] AllFirePosition(Vector2 Po) {
		Vector2[] Result = new Vector2[6];
		Vector2[] Normal = new Vector2[2];
		Vector2 Tmp = Po - Position2D;
		if(Po == Position2D) {
			Tmp = Direction2D;
		}
		for(int I = 0; I < 2 ; I ++) {
			Normal[I] = new Vector2(Tmp.y,-Tmp.x) * (-1 + I * 2);
		}
		for(int I = 0 ; I < 6 ; I += 2) {
			Result[I] = Po + Normal[0] * (I / 2 + 1);
			Result[I + 1] = Po + Normal[1] * (I / 2 + 1);
		}
		return Result;
	}
	/// <summary>
	/// Po holds offsets from the ship; each non-zero offset becomes an absolute cell and moves a
	/// marker there at height 0.02, while a zero offset yields GameManage.Unvalid and leaves that
	/// marker untouched. Needs a "W" ship and two offsets; markers are only hidden by
	/// DisableTarget.
	/// </summary>
	public Vector2[] ShowTarget(Vector2[] Po) {
		Vector2[] Tmp = new Vector2[2];
		for(int I = 0 ; I < Target.Length ; I ++) {
			Tmp[I] = Po[I] + Position2D;
			if(Tmp[I] != Position2D) {
				Target[I].GetComponent<Renderer>().enabled = true;
				Target[I].position = new Vector3(Tmp[I].x,0.02f,Tmp[I].y);
			} else {
				Tmp[I] = GameManage.Unvalid;
			}
		}
		return Tmp;
	}
	/// <summary>
	/// Same conversion as ShowTarget without touching markers; Po may hold at most two entries.
	/// </summary>
	public Vector2[] GetTarget(Vector2[] Po) {
		Vector2[] Tmp = new Vector2[2];
		for(int I = 0 ; I < Po.Length ; I ++) {
			Tmp[I] = Po[I] + Position2D;
			if(Tmp[I] == Position2D) {
				Tmp[I] = GameManage.Unvalid;
			}
		}
		return Tmp;
	}
	public void DisableTarget() {
		if(Type == "W") {
			for(int I = 0 ; I < Target.Length ; I ++) {
				Target[I].GetComponent<Renderer>().enabled = false;
			}
		}
	}
	/// <summary>
	/// An Unvalid direction changes neither the heading nor the sprite frame.
	/// </summary>
	public void SetRotation(Vector2 Direction) {
		if(Direction != GameManage.Unvalid) {
			SetUVFromDirection(Direction);
			Direction2D = Direction;
		}
	}
	/// <summary>
	/// Returns the two cannon-flash offsets from the ship for a heading; an unmatched direction
	/// returns two zero vectors.
	/// </summary>
	public Vector3[] GetCanonEffectPosition(Vector2 Direction) {
		Vector3[] Result = new Vector3[2];
		if(Direction == GameManage.Up) {
			Result[0] = new Vector3(0.2f,-15,-0.08f);
			Result[1] = new Vector3(-0.2f,-15,-0.08f);
			return Result;
		} else {
			if(Direction == GameManage.Down) {
				Result[0] = new Vector3(0.2f,-15,-0.05f);
				Result[1] = new Vector3(-0.2f,-15,-0.05f);
				return Result;
			} else {
				if(Direction == GameManage.UpLeft) {
					Result[1] = new Vector3(-0.07f,15,-0.2f);
					Result[0] = new Vector3(0.09f,-15,-0.015f);
					return Result;
				} else {
					if(Direction == GameManage.Left) {
						Result[0] = new Vector3(0.07f,15,-0.2f);
						Result[1] = new Vector3(0.07f,-15,-0.015f);
						return Result;
					} else {
						if(Direction == GameManage.DownLeft) {
							Result[0] = new Vector3(0.18f,15,-0.12f);
							Result[1] = new Vector3(0.04f,-15,0.015f);
							return Result;
						} else {
							if(Direction == GameManage.DownRight) {
								Result[0] = new Vector3(-0.18f,15,-0.12f);
								Result[1] = new Vector3(-0.04f,-15,0.015f);
								return Result;
							} else {
								if(Direction == GameManage.UpRight) {
									Result[0] = new Vector3(0.07f,15,-0.2f);
									Result[1] = new Vector3(-0.09f,-15,-0.04f);
									return Result;
								} else {
									if(Direction == GameManage.Right) {
										Result[0] = new Vector3(-0.07f,15,-0.2f);
										Result[1] = new Vector3(-0.07f,-15,-0.015f);
										return Result;
									}
								}
							}
						}
					}
				}
			}
		}
		return Result;
	}
	/// <summary>
	/// Wake offset in the 2D plane, returned with y 0 and the 2D y as world z; an unmatched
	/// direction emits at the ship's centre.
	/// </summary>
	public Vector3 GetOffWaveFromDirection(Vector2 Direction) {
		Vector2 Result = Vector2.zero;
		if(Direction == GameManage.Up) {
			Result = new Vector2(0.0f,-0.4f);
		} else {
			if(Direction == GameManage.Down) {
				Result = new Vector2(0.0f,0.32f);
			} else {
				if(Direction == GameManage.UpLeft) {
					Result = new Vector2(0.275f,-0.32f);
				} else {
					if(Direction == GameManage.Left) {
						Result = new Vector2(0.36f,-0.15f);
					} else {
						if(Direction == GameManage.DownLeft) {
							Result = new Vector2(0.22f,0.04f);
						}
						if(Direction == GameManage.DownRight) {
							Result = new Vector2(-0.22f,0.04f);
						}
						if(Direction == GameManage.UpRight) {
							Result = new Vector2(-0.275f,-0.32f);
						}
						if(Direction == GameManage.Right) {
							Result = new Vector2(-0.36f,-0.15f);
						}
					}
				}
			}
		}
		return new Vector3(Result.x,0,Result.y);
	}
	/// <summary>
	/// Picks one of eight horizontal frames: Right 0, UpRight 1, Up 2, UpLeft 3, Left 4, DownLeft
	/// 5, Down 6, DownRight 7, so Left maps u to 4..5. An unmatched direction shows frame 0.
	/// </summary>
	public void SetUVFromDirection(Vector2 Direction) {
		Vector2[] UV = new Vector2[4];
		int Tmp = 0;
		if(Direction == GameManage.Up) {
			Tmp = 2;
		}
		if(Direction == GameManage.Down) {
			Tmp = 6;
		}
		if(Direction == GameManage.Left) {
			Tmp = 4;
		}
		if(Direction == GameManage.UpLeft) {
			Tmp = 3;
		}
		if(Direction == GameManage.DownLeft) {
			Tmp = 5;
		}
		if(Direction == GameManage.DownRight) {
			Tmp = 7;
		}
		if(Direction == GameManage.UpRight) {
			Tmp = 1;
		}
		if(Direction == GameManage.Right) {
			Tmp = 0;
		}
		UV[0] = new Vector2(Tmp,1);
		UV[1] = new Vector2(Tmp+1,1);
		UV[2] = new Vector2(Tmp,0);
		UV[3] = new Vector2(Tmp+1,0);
		ShipMesh.mesh.uv = UV;
	}
	/// <summary>
	/// Right is 0 and Down 90 degrees; an unmatched direction returns the ship's current local y
	/// angle.
	/// </summary>
	public float GetAlphaFromDirection(Vector2 Direction) {
		float Alpha = T.localEulerAngles.y;
		if(Direction == GameManage.Up) {
			return -90;
		} else {
			if(Direction == GameManage.Down) {
				return 90;
			} else {
				if(Direction == GameManage.Left) {
					return 180;
				} else {
					if(Direction == GameManage.UpLeft) {
						return -135;
					} else {
						if(Direction == GameManage.DownLeft) {
							return 135;
						} else {
							if(Direction == GameManage.DownRight) {
								return 45;
							} else {
								if(Direction == GameManage.UpRight) {
									return -45;
								} else {
									if(Direction == GameManage.Right) {
										return 0;
									}
								}
							}
						}
					}
				}
			}
		}
		return Alpha;
	}
	/// <summary>
	/// After GameManage.TimeMove calls the whole step is covered; a (1,0) move with TimeMove 20
	/// advances 0.05 per call. EndMove then removes rounding drift.
	/// </summary>
	public void UpdateGame() {
		if(MoveSpeed != Vector2.zero) {
			T.position += new Vector3(MoveSpeed.x,0,MoveSpeed.y);
			Effect.WaveEmit(T.position + GetOffWaveFromDirection(Direction2D),1);
		}
	}
	/// <summary>
	/// Keeps the current height, so a ship parked at 200 stays there.
	/// </summary>
	public void EndMove() {
		T.position = new Vector3(Position2D.x,T.position.y,Position2D.y);
	}
	/// <summary>
	/// The cell changes at once and the transform catches up through UpdateGame. A refused or
	/// Unvalid move clears the speed and keeps the heading.
	/// </summary>
	public void SetMove(Vector2 Direction) {
		if(Direction != GameManage.Unvalid && CanMove(Direction)) {
			MoveSpeed = Direction / GameManage.TimeMove;
			Position2D += Direction;
			Direction2D = Direction;
		} else {
			MoveSpeed = Vector2.zero;
		}
	}
	/// <summary>
	/// Position holds two absolute cells, as from GetTarget. Velocity is measured from the ship's
	/// centre but bullets start at the flash points, so they end offset from the target by that
	/// point's x and z. An Unvalid entry gets zero speed.
	/// </summary>
	public void SetFire(Vector2[] Position) {
		FirePosition = Position;
		Vector3[] V = GetCanonEffectPosition(Direction2D);
		for(int I = 0 ; I < 2 ; I ++) {
			CanonEffect[I].transform.position = T.position + V[I];
			CanonEffect[I].SendMessage("Play");
		}
		for(int I = 0 ; I < 2 ; I ++) {
			if(Position[I] != GameManage.Unvalid) {
				CanonSpeed[I] = (Position[I] - new Vector2(T.position.x,T.position.z)) / GameManage.TimeMove;
				CanonBullet[I].transform.position = T.position + V[I];
			} else {
				CanonSpeed[I] = Vector2.zero;
			}
		}
	}
	public void UpdateOnHelix() {
		T.localEulerAngles += new Vector3(0,360.0f / GameManage.TimeMove,0);
	}
	public void UpdateFire() {
		for(int I = 0 ; I < 2 ; I ++) {
			CanonBullet[I].transform.position += new Vector3(CanonSpeed[I].x,0,CanonSpeed[I].y);
		}
	}
	public void EndFire() {
		for(int I = 0 ; I < 2 ; I ++) {
			CanonBullet[I].transform.localPosition = Vector3.zero;
		}
	}
	public Vector2 NextPosition(Vector2 Direction) {
		return Position2D + Direction;
	}
	/// <summary>
	/// Repeat calls while dead do nothing, and "Bl" ships never die here. A "W" ship loses a life
	/// and respawns at a random cell, or on its last life moves to Unvalid, saves the score and
	/// switches to the lose state over half the scene-change time. Other types add 30 ("Y"), 50
	/// ("R") or 80 ("B") and are marked dead.
	/// </summary>
	public void SetDie() {
		if(IsDie)
			return;
		if(Type == "Bl" || Type == "W") {
			if(Type == "W") {
				GameManage.CurrentLife --;
				 Main M = Camera.main.GetComponent<Main>();
				 if(GameManage.CurrentLife >= 1) {
					 IsDie = true;
					 TimeDie = 0;
					 MoveTo(M._GameManage.GetPlayerRandomPosition());
					 M._GameManage.NormalSound = 0;
					 M._GameManage.IsDieSound = true;
					Music.PlayLoseLifeSound();
				 } else {
					MoveTo(GameManage.Unvalid);
					ChangeScene.IsBestScore = Data.SaveScore(GameManage.Score);
					M.DoChangeHalf(Main.State.Lose,Main.TimeChangeScene / 2);
					M._GameManage.NormalSound = 0;
					Music.PlayLoseSound();
				 }
			}
			return;
		}
		if(Type == "Y") {
			GameManage.Score += 30;
			Data.CreatScore(Position2D,30,false);
		} else {
			if(Type == "R") {
				GameManage.Score += 50;
				Data.CreatScore(Position2D,50,false);
			} else {
				if(Type == "B") {
					GameManage.Score += 80;
					Data.CreatScore(Position2D,80,false);
				}
			}	
		}
		IsDie = true;
		TimeDie = 0;
	}
	public void Destroy() {
		Object.Destroy(gameObject);
	}
	/// <summary>
	/// Places the transform at height 0, which also brings a parked ship back onto the board.
	/// </summary>
	public void MoveTo(Vector2 Position) {
		Position2D = Position;
		T.position = new Vector3(Position.x,0,Position.y);
	}
}

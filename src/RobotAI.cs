/*
 * Steers a computer-controlled Actor, making decisions only when the actor reports its next tile,
 * and does nothing while the guide runs. Two fields carry decisions from one tile to the next:
 * waiting_ counts tiles to go straight before the next decision, and waitingTurn_ holds a pending
 * direction, or -1 for none. An update first avoids a blocked tile, or chases a nearby enemy once
 * the attack cooldown runs out. Otherwise the robot keeps to its own tiles and, when outside them,
 * uses the actor's realm bounds to plan its turns.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotAI : MonoBehaviour {

	SgTerrainData data_;
	Actor actor_;
	Tile tilePrv_;
	int waitingTurn_ = -1;
	int waiting_;
	/// <summary>
	/// Counts down by one per tile update; at zero with a free path, it triggers an enemy scan and
	/// resets to AttackCD.
	/// </summary>
	int attackCD_ = 6;
	const int AttackCD = 6;
	int violence;

	void Start() {
		data_ = Stage.Inst.data;
		actor_ = GetComponent<Actor>();
		actor_.OnUpdateNextTile += OnTileUpdate;
		waiting_ = 0;
		violence = 1;
	}

	void OnTileUpdate(Tile tile, int dir) {
		if (GuideController.Inst.Running)
			return;

		if (attackCD_ > 0 && violence == 1) {
			attackCD_--;
		}

		TileData tileData = data_.GetTile(tile);
		Tile nextTile = GetNextTile(tile, dir);
		// A blocked tile ahead clears waiting_, so the decrement below makes it negative and the
		// pending turn is applied in this same update.
		if (!TileWalkable(nextTile)) {
			waiting_ = 0;
			if (waitingTurn_ == -1)
				TurnLeftOrRightLater(tile, dir);
		} else if (attackCD_ <= 0) {
			attackCD_ = AttackCD;
			int dist, eDir;
			GetNearEnemy(tile, dir, out dist, out eDir);
			if (eDir != -1) {
				if (eDir != dir) {
					waitingTurn_ = eDir;
					TurnImmediately();
					// With an enemy 3 tiles away, waiting_ becomes 4 and the decrement leaves 3.
					// The next two updates return early, and the third makes a new decision.
					waiting_ = dist + 1;
				} else {
					waiting_ = dist + 1;
				}

				if (waiting_ <= 1) {
					Debug.LogError("eeeee");
				}
			}
		}

		waiting_--;
		if (waiting_ > 0)
			return;

		if (waitingTurn_ != -1) {
			actor_.SetNextDir(waitingTurn_);
			waitingTurn_ = -1;
		} else {
			if (tileData.owner == actor_.ID) {
				if (data_.GetTile(nextTile).owner != actor_.ID) {
					// Proceed, and schedule a turn
					if (UnityEngine.Random.value < 2f / 3f) {
						// Proceed for 1 times in 2/3
						waiting_ = 1;
					} else {
						TurnLeftOrRightRandom(tile, dir);
						// waiting_ is 0 or less at this point, so the random turn is applied at
						// once.
						TurnImmediatelyOrNot();
					}
				} else {
					// Remain current, and may turn
					if (UnityEngine.Random.value < 0.05f) {
						TurnLeftOrRightRandom(tile, dir);
						TurnImmediatelyOrNot();
					}
				}
			} else {
				ProceedAndTurn(tile, dir);
			}
		}
	}

	/// <summary>
	/// Scans ahead and to both sides, never backward, at distances 1 to 5. All three directions are
	/// checked at one distance before the next, so the nearest enemy wins, and ties go by the
	/// dictionary's enumeration order. A direction stops at the border ring or at the actor's own
	/// passenger mark. Both outputs stay -1 if no enemy is found.
	/// </summary>
	void GetNearEnemy(Tile tile, int dir, out int dist, out int eDir) {
		Dictionary<int, Tile> detect = new Dictionary<int, Tile>();
		bool[] taken = new bool[4];
		dist = -1;
		eDir = -1;

		switch (dir) {
		case 0:
			detect[0] = new Tile(0, 1);
			detect[1] = new Tile(1, 0);
			detect[3] = new Tile(-1, 0);
			break;
		case 1:
			detect[1] = new Tile(1, 0);
			detect[2] = new Tile(0, -1);
			detect[0] = new Tile(0, 1);
			break;
		case 2:
			detect[2] = new Tile(0, -1);
			detect[3] = new Tile(-1, 0);
			detect[1] = new Tile(1, 0);
			break;
		default:
			detect[3] = new Tile(-1, 0);
			detect[0] = new Tile(0, 1);
			detect[2] = new Tile(0, -1);
			break;
		}

		for (int i = 1; i <= 5; i++) {
			foreach (KeyValuePair<int, Tile> item in detect) {
				if (taken[item.Key])
					continue;

				Tile t = item.Value * i + tile;
				if (!SgTerrainData.IsTileLegal(t)) {
					taken[item.Key] = true;
					continue;
				}

				TileData td = data_.GetTile(t);
				if (td.passenger == actor_.ID) {
					// Do not attack self
					taken[item.Key] = true;
					continue;
				}

				// Threatening() is read on the actor found, so a burning or dead one is not attacked.
				if (td.passenger != 0 && td.passenger != actor_.ID
					&& ActorController.Inst().GetActor(td.passenger).Threatening()) {
					dist = i;
					eDir = item.Key;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Applies the pending turn only when no straight tiles remain; otherwise the main update
	/// applies it once waiting_ runs out.
	/// </summary>
	bool TurnImmediatelyOrNot() {
		if (waiting_ <= 0 && waitingTurn_ != -1) {
			actor_.SetNextDir(waitingTurn_);
			waitingTurn_ = -1;
			return true;
		}
		return false;
	}

	bool TurnImmediately() {
		if (waitingTurn_ != -1) {
			actor_.SetNextDir(waitingTurn_);
			waitingTurn_ = -1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Used when the actor is off its own tiles. At or past the realm bound ahead, it waits 1 to 5
	/// tiles and then turns. If one of its own tiles lies ahead within the bound, it goes straight
	/// until it reaches that tile. Otherwise it goes straight between 1 and min(10, bound distance
	/// minus 1) tiles and then turns; for example, a bound 4 tiles away gives 1 to 3.
	/// </summary>
	void ProceedAndTurn(Tile tile, int dir) {
		int dist2RealmMax = Dist2RealmMax(tile, dir);
		if (dist2RealmMax <= 0) {
			// It cannot proceed more, turn with a random amount of seconds
			waiting_ = UnityEngine.Random.Range(1, 6);
			TurnLeftOrRightLater(tile, dir);
			TurnImmediatelyOrNot();
		} else {
			int distToRealm = Dist2Realm(tile, dir);
			if (distToRealm > 0) {
				// Proceed and will turn back to my realm
				waiting_ = distToRealm;
			} else {
				waiting_ = UnityEngine.Random.Range(1, Mathf.Min(11, dist2RealmMax));
				TurnLeftOrRightLater(tile, dir);
			}
		}
	}

	/// <summary>
	/// Tiles from here to the realm bound in the heading direction; the result is zero or negative
	/// at or beyond the bound.
	/// </summary>
	int Dist2RealmMax(Tile tile, int dir) {
		switch (dir) {
		case 0:
			return actor_.GetRealmMaxY() - tile.y;
		case 1:
			return actor_.GetRealmMaxX() - tile.x;
		case 2:
			return tile.y - actor_.GetRealmMinY();
		}
		return tile.x - actor_.GetRealmMinX();
	}

	bool TileWalkable(Tile t) {
		TileData td = data_.GetTile(t);
		// A wall blocks the way, and so does a tile carrying this actor's own passenger mark.
		return !td.isWall && (td.passenger != actor_.ID);
	}

	/// <summary>
	/// Directions run clockwise 0, 1, 2, 3, so right is +1 and left is -1, wrapping at the ends.
	/// </summary>
	int GetRight(int dir) {
		return dir + 1 > 3 ? 0 : dir + 1;
	}

	int GetLeft(int dir) {
		return dir - 1 < 0 ? 3 : dir - 1;
	}

	/// <summary>
	/// Picks left or right with even odds, and takes the other side if the chosen side's next tile
	/// is blocked; the fallback side is not checked.
	/// </summary>
	void TurnLeftOrRightRandom(Tile tile, int dir) {
		// Turn random
		int left = GetLeft(dir), right = GetRight(dir);

		if (UnityEngine.Random.value < 0.5f) {
			dir = TileWalkable(GetNextTile(tile, right)) ? right : left;
		} else {
			dir = TileWalkable(GetNextTile(tile, left)) ? left : right;
		}

		waitingTurn_ = dir;
	}

	/// <summary>
	/// Chooses a side with odds in proportion to the room toward each realm bound. For example,
	/// heading 0 with 2 tiles of room on the left and 6 on the right draws 1 to 8, and any value
	/// above 2 turns right, so right is chosen 6 times in 8.
	/// </summary>
	void TurnLeftOrRightLater(Tile tile, int dir) {
		int left, right, turnLeft, turnRight;

		switch (dir) {
		case 0:
			left = tile.x - actor_.GetRealmMinX();
			right = actor_.GetRealmMaxX() - tile.x;
			turnLeft = 3;
			turnRight = 1;
			break;
		case 1:
			left = actor_.GetRealmMaxY() - tile.y;
			right = tile.y - actor_.GetRealmMinY();
			turnLeft = 0;
			turnRight = 2;
			break;
		case 2:
			left = actor_.GetRealmMaxX() - tile.x;
			right = tile.x - actor_.GetRealmMinX();
			turnLeft = 1;
			turnRight = 3;
			break;
		default:
			left = tile.y - actor_.GetRealmMinY();
			right = actor_.GetRealmMaxY() - tile.y;
			turnLeft = 2;
			turnRight = 0;
			break;
		}

		if (left <= 0) {
			// No space to turn left
			waitingTurn_ = turnRight;
		} else if (right <= 0) {
			// No space to turn right
			waitingTurn_ = turnLeft;
		} else {
			int value = UnityEngine.Random.Range(1, left + right + 1);
			waitingTurn_ = value > left ? turnRight : turnLeft;
		}
	}

	/// <summary>
	/// Counts the tiles straight ahead until the first one owned by this actor, looking no further
	/// than the realm bound, and returns 0 if there is none. from is a copy, so the caller's tile
	/// is unchanged.
	/// </summary>
	int Dist2Realm(Tile from, int dir) {
		int dx = 0, dy = 0, count;

		switch (dir) {
		case 0:
			dy = 1;
			count = actor_.GetRealmMaxY() - from.y;
			break;
		case 1:
			dx = 1;
			count = actor_.GetRealmMaxX() - from.x;
			break;
		case 2:
			dy = -1;
			count = from.y - actor_.GetRealmMinY();
			break;
		default:
			dx = -1;
			count = from.x - actor_.GetRealmMinX();
			break;
		}

		for (int i = 0; i < count; i++) {
			from.x += dx;
			from.y += dy;

			if (data_.GetTile(from).owner == actor_.ID)
				return i + 1;
		}

		return 0;
	}

	/// <summary>
	/// Any direction other than 0, 1 or 2 is treated as 3.
	/// </summary>
	Tile GetNextTile(Tile t, int dir) {
		switch (dir) {
		case 0:
			t.y++;
			return t;
		case 1:
			t.x++;
			return t;
		case 2:
			t.y--;
			return t;
		default:
			t.x--;
			return t;
		}
	}
}

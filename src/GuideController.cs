/*
 * Runs a one-time tutorial that stays active only until the "stage_guide" PlayerPrefs key exists.
 * Each tutorial actor follows a fixed route of tiles, and OnActorMoveToTile advances that route
 * when an actor reaches its next tile. For the main player, the route index reached chooses the
 * step and runs NextStep, which shows the step's tips while the stage is paused and then shows a
 * finger hint for the next direction. A swipe accepted by IsPlayerInputValid ends that pause,
 * while robots are turned directly along their routes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideController : MonoBehaviour {

	static GuideController inst_ = null;
	public Text TipText;
	public Animator FingureAnimator;
	public GameObject Dialog;

	/// <summary>
	/// A tutorial step's tips are handed out in order by NextTip; block true means the step ends by
	/// pausing for a swipe, and block false on the last step ends the guide.
	/// </summary>
	struct StepInfo {
		public string[] tip;
		public bool block;
		int tipIndex_;

		public StepInfo(string[] tip, bool block = true) {
			this.tip = tip;
			this.block = block;
			tipIndex_ = 0;
		}

		public StepInfo(bool block) {
			tip = null;
			this.block = block;
			tipIndex_ = 0;
		}

		/// <summary>
		/// StepInfo is a struct stored in an array, so steps_[step_].NextTip() advances the stored
		/// element itself; each tip is returned once, then null.
		/// </summary>
		public string NextTip() {
			if (tip != null && tipIndex_ < tip.Length)
				return tip[tipIndex_++];

			return null;
		}
	}

	bool running_ = false;
	bool blocked_ = false;
	/// <summary>
	/// Routes are indexed by actor ID, and slot 0 is empty.
	/// </summary>
	Tile[][] actorRoutes_;
	/// <summary>
	/// Per actor ID, the index of the next route tile that actor must reach.
	/// </summary>
	int[] actorRouteIndexes_;
	StepInfo[] steps_;
	/// <summary>
	/// Set from the main player's route progress; it is -1 until the first route tile is reached.
	/// </summary>
	int step_ = -1;

	public static GuideController Inst {
		get { return inst_; }
	}

	/// <summary>
	/// Fixed spawn tiles for the two tutorial actors; any other ID gets (-1,-1).
	/// </summary>
	public Tile GetActorBirthTile(int ID) {
		switch (ID) {
		case 1:
			return new Tile(20, 20);
		case 2:
			return new Tile(19, 11);
		}
		return new Tile(-1, -1);
	}

	public static bool Valid() {
		return !PlayerPrefs.HasKey("stage_guide");
	}

	void Awake() {
		inst_ = this;
		FingureAnimator.gameObject.SetActive(false);
		Dialog.SetActive(false);
		running_ = Valid();

		if (!running_) {
			this.gameObject.SetActive(false);
		} else {
			actorRouteIndexes_ = new int[4];
			actorRoutes_ = new Tile[][]{
				new Tile[0],
				new Tile[]{
					new Tile(20, 26),
					new Tile(14, 26),
					new Tile(14, 20),
					new Tile(20, 20),
					new Tile(20, 12),
					new Tile(16, 12),
					new Tile(16, 21),
					new Tile(26, 21),
				},
				new Tile[]{
					new Tile(19, 18),
					new Tile(16, 18),
					new Tile(16, 10),
					new Tile(24, 10),
					new Tile(24, 26),
					new Tile(18, 26),
					new Tile(18, 10),
				}
			};

			steps_ = new StepInfo[]{
				new StepInfo(new string[]{"第一招：圈地！\n滑动屏幕改变方向"}),
				new StepInfo(true),
				new StepInfo(true),
				new StepInfo(new string[]{"太棒了，圈地成功！\n第二招：掠夺！"}),
				new StepInfo(true),
				new StepInfo(true),
				new StepInfo(new string[]{"太厉害了，掠夺成功！\n第三招：击杀！"}),
				new StepInfo(new string[]{"完美！学得真快！\n千万不要被人撞到你的轨迹，包括你自己，记住哦~", "期待你占领全部土地！四海八荒尽为王土！\n真希望能跟你一起驰骋沙场，我在皮肤商店等着你哦~"}, false)
			};
		}
	}

	void Start () {
		this.enabled = false;
	}

	/// <summary>
	/// Changes Stage.Inst.Paused only when the blocked state actually flips, so the two stay in
	/// step.
	/// </summary>
	void Block(bool value) {
		if (blocked_ != value) {
			blocked_ = value;
			Stage.Inst.Paused = value;
		}
	}

	public void OnTapDialog() {
		NextStep();
	}

	/// <summary>
	/// Trace for step 0: the first call returns the tip, pauses the stage and opens the dialog. The
	/// dialog tap calls again; NextTip is now null, so the dialog closes, and because block is true
	/// the stage pauses again with the finger hint. On the last step each tap shows the next tip,
	/// and the tap after the final tip ends the guide.
	/// </summary>
	bool NextStep() {
		string tip = steps_[step_].NextTip();
		if (tip != null) {
			Block(true);
			ChangeTip(tip);
		} else {
			if (Dialog.activeSelf) {
				Dialog.SetActive(false);
				Block(false);
			}

			if (steps_[step_].block) {
				Block(true);
				ShowFingureMove(GetNextDir(OID.MainPlayer));
			} else {
				if (step_ == steps_.Length - 1) {
					running_ = false;
					PlayerPrefs.SetInt("stage_guide", 1);
					StartCoroutine(Stage.Inst.OnGuideOver());
				} else {
					return false;
				}
			}
		}

		return true;
	}

	void ChangeTip(string text) {
		Dialog.SetActive(true);
		TipText.text = text;
	}

	public bool Running {
		get {
			return running_;
		}
	}

	public int ActorCount {
		get { return 2; }
	}

	void ShowFingureMove(int dir) {
		FingureAnimator.gameObject.SetActive(true);
		FingureAnimator.SetInteger("dir", dir);
	}

	void HideFingureMove() {
		FingureAnimator.gameObject.SetActive(false);
	}

	public void OnActorMoveToTile(Actor actor, Tile t) {
		// Only arriving at the exact next route tile counts; any other tile is ignored.
		int routeIndex = actorRouteIndexes_[actor.ID];
		Tile[] route = actorRoutes_[actor.ID];

		if (routeIndex < route.Length && t.Equals(route[routeIndex])) {
			routeIndex = ++actorRouteIndexes_[actor.ID];

			if (actor.ID == OID.MainPlayer) {
				// Reaching route tile k starts step k: arriving at index 2 makes routeIndex 3, so
				// step 2 runs.
				step_ = routeIndex - 1;
				NextStep();
			} else if (routeIndex < route.Length) {
				// Robots are turned toward the following route tile on arrival; nothing is set
				// after the last tile.
				actor.SetNextDir(GetNextDir(actor.ID));
			}
		}
	}

	bool ActorCompleteRoute(int ID) {
		return actorRouteIndexes_[ID] > actorRoutes_[ID].Length - 1;
	}

	/// <summary>
	/// Gives the direction from the last reached route tile to the next one: 1 for +x, 3 for -x, 0
	/// for +y, 2 for -y. For example, (20,26) to (14,26) has an x difference of -6, giving 3. The
	/// route index must be at least 1 and below the route length.
	/// </summary>
	public int GetNextDir(int ID) {
		int index = actorRouteIndexes_[ID];
		Tile[] route = actorRoutes_[ID];
		Tile diff = route[index] - route[index - 1];

		if (diff.x != 0) {
			return diff.x > 0 ? 1 : 3;
		} else {
			return diff.y > 0 ? 0 : 2;
		}
	}

	/// <summary>
	/// While the guide runs, a swipe is accepted only during a pause and only in the hinted
	/// direction; a match unpauses the stage and hides the finger.
	/// </summary>
	public bool IsPlayerInputValid(int dir) {
		if (blocked_) {
			if (ActorCompleteRoute(OID.MainPlayer)) {
				return false;
			} else if (dir == GetNextDir(OID.MainPlayer)) {
				blocked_ = false;
				Stage.Inst.Paused = false;
				HideFingureMove();
				return true;
			}
		}

		return false;
	}
}

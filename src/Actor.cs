/*
 * Moves one actor across the tile grid from tile centre to tile centre in one of four headings,
 * trailing a path over tiles it does not own. When it steps back onto its own land, it encloses
 * new area: BorderWalker routes along the realm border, and the path plus that route go to the
 * stage to fill. The realm tiles, their bounding rectangle and the path list are the state other
 * classes read or change through this class, and realm gains and losses are reported to
 * ActorController for ranking. Crossing a path burns it in both directions; when the burn reaches
 * the newest path tile its owner is set burning and can die, and non-player actors are then reborn
 * by coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Actor : MonoBehaviour
{
    public GameObject Crown;

    GameObject crown_;
    Transform trans_;
    /// <summary>
    /// Current heading as stepped in FigureOutNextTile: 0 is +y, 1 is +x, 2 is -y, 3 is -x.
    /// </summary>
    int dir_;
    /// <summary>
    /// Queued turn, -1 when none; it is applied only when the actor picks its next tile, so turns
    /// happen on tile centres.
    /// </summary>
    int dirNext_;
    float speed_;
    Tile tile_;
    int MaxX;
    int MaxY;
    Stage stage_;
    List<Tile> path_;
    Tile startTile_;
    Tile? nextTile_;
    Vector2 nextTilePos_;
    BorderWalker walker_;
    Tile RealmXYMin_;
    Tile RealmXYMax_;
    const float BurnSpeed = 200;
    int killer_;
    bool pathBurning_;
    bool dead_;
    bool bodyBurning_;

    ActorAvatar avatar_;

    // event
    public Action<Tile, int> OnUpdateNextTile;
    public Action OnActorRebirth;
    public Action OnActorDie;

    // act datas
    public int ID = 1;
    List<TileData> realm_;
    string name_;
    int amountKilled_;
    /// <summary>
    /// Index in ActorController's ranking, where 0 is the largest realm; it holds 14 until SetRank
    /// is first called.
    /// </summary>
    int rank_ = 14;
    public int GetRealmMaxX()
    {
        return RealmXYMax_.x;
    }

    public int GetRealmMinX()
    {
        return RealmXYMin_.x;
    }

    public int GetRealmMaxY()
    {
        return RealmXYMax_.y;
    }

    public int GetRealmMinY()
    {
        return RealmXYMin_.y;
    }

    public string GetName()
    {
        return name_;
    }

    public ActorAvatar Avatar
    {
        get { return avatar_; }
    }

    public int AmountKilled
    {
        get { return amountKilled_; }
    }

    int rankAlive_;
    public int RankAlive
    {
        get { return rankAlive_; }
    }

    int realmAlive_;
    public int RealmAlive
    {
        get { return realmAlive_; }
    }

    [System.NonSerialized]
    public bool birthLater;


    void Start()
    {
        stage_ = Stage.Inst;
        // The main player, and every actor while the guide runs, starts heading +y; the others get
        // 0 to 3, since the integer Range excludes its upper bound.
        dir_ = (ID == OID.MainPlayer || GuideController.Inst.Running) ? 0 : UnityEngine.Random.Range(0, 4);

        dirNext_ = -1;
        // 80 * 80 * 0.0003 = 1.92 local units per second, which Update turns into distance per
        // frame.
        speed_ = 80 * 80 * 0.0003f;
        trans_ = transform;
        realm_ = new List<TileData>();
        MaxX = Stage.Inst.Width - 1;
        MaxY = Stage.Inst.Height - 1;
        path_ = new List<Tile>();
        SetNameAndAvatar(true);

        // RegisterActor reads the realm count to rank the actor, and it runs after the birth area
        // and the walker are set up.
        SetTile(stage_.CreateBirthArea(this, !birthLater).Value);
        ResetRealmRect();
        stage_.ResetTileBorderTypes(realm_, this);
        walker_ = new BorderWalker(stage_.data, ID);

        ActorController.Inst().RegisterActor(this);
    }

    void SetNameAndAvatar(bool init)
    {
        if (!init && ID == OID.MainPlayer)
        {
            return;
        }

        int avatarID;
        if (init && GuideController.Inst.Running && ID == 2)
        {
            name_ = "金馆长表示不服";
            avatarID = 7;
        }
        else
        {
            name_ = NameController.Inst().GetActorName(ID);
            avatarID = ID == OID.MainPlayer ? PlayerManager.Inst.CurrentAvatar : AvatarManager.Inst.RandomAvatar();
        }
        // Constructing ActorAvatar loads the sprites again; on rebirth the actor is hidden here
        // and shown only once Rebirth finds a birth area.
        avatar_ = new ActorAvatar(ID, avatarID, GetComponent<SpriteRenderer>());

        if (init)
        {
            avatar_.OnActorBirth();
        }
        else
        {
            avatar_.OnActorDie();
        }
    }

    public bool Threatening()
    {
        return !dead_ && !pathBurning_ && !bodyBurning_;
    }

    public void RebirthSoon()
    {
        StartCoroutine(Rebirth(0.1f, 0.1f));
    }

    #region reborn
    public void Clean()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Waits delay seconds and clears the heading and pending moves, then retries CreateBirthArea
    /// every gap seconds until it returns a tile. Only then is the actor placed, its realm
    /// rectangle and borders rebuilt, marked alive, made visible and OnActorRebirth raised.
    /// </summary>
    System.Collections.IEnumerator Rebirth(float delay = 3, float gap = 5)
    {
        yield return new WaitForSeconds(delay);

        dir_ = 0;
        dirNext_ = -1;
        nextTile_ = null;
        SetNameAndAvatar(false);

        Tile? t;
        while (!(t = stage_.CreateBirthArea(this, false)).HasValue)
        {
            yield return new WaitForSeconds(gap);
        }

        SetTile(t.Value);
        ResetRealmRect();
        stage_.ResetTileBorderTypes(realm_, this);
        dead_ = false;
        pathBurning_ = false;

        avatar_.OnActorBirth();

        if (OnActorRebirth != null)
        {
            OnActorRebirth();
        }
    }
    #endregion


    #region tiling
    void SetTile(int x, int y)
    {
        tile_.x = x;
        tile_.y = y;
        trans_.localPosition = stage_.GetTilePosition(x, y);
    }

    void SetTile(Tile t)
    {
        SetTile(t.x, t.y);
    }

    public Tile GetTile()
    {
        return tile_;
    }

    public Tile? GetNextTile()
    {
        return nextTile_;
    }
    #endregion

    #region direction
    public void SetNextDir(int v)
    {
        dirNext_ = v;
    }

    public int GetDir()
    {
        return dir_;
    }
    #endregion

    #region realm

    public List<TileData> GetRealm()
    {
        return realm_;
    }

    public void RemoveFromRealm(TileData tData)
    {
        realm_.Remove(tData);
    }

    /// <summary>
    /// Runs after another actor has taken part of this realm. The rectangle is rebuilt from scratch
    /// because removing tiles cannot shrink it incrementally. Losing every tile kills the actor;
    /// otherwise its place in the ranking is rechecked downward.
    /// </summary>
    public void OnAgressedBy(Actor aggresser)
    {
        ResetRealmRect();
        if (realm_.Count < 1)
        {
            Die(true);
        }
        else
        {
            ActorController.Inst().OnActorRealmChange(this, realm_.Count, -1);

            if (ID == OID.MainPlayer)
            {
                SgFocus.Inst().WetherFocusInOut(realm_.Count, -1);
            }
        }
    }

    public void SetRank(int v)
    {
        rank_ = v;

        // Only rank 0 carries the crown: it is instantiated once under this transform and
        // destroyed when the actor leaves first place.
        if (rank_ == 0)
        {
            if (crown_ == null)
            {
                crown_ = Instantiate(Crown, trans_);
            }
        }
        else
        {
            if (crown_ != null)
            {
                Destroy(crown_);
                crown_ = null;
            }
        }
    }

    public void AddToRealm(TileData tData)
    {
        realm_.Add(tData);

        ExtendRealmXY(tData.tile);
    }

    /// <summary>
    /// Widens the realm rectangle to cover a newly filled area without rescanning the realm, then
    /// lets the ranking move the actor up.
    /// </summary>
    public void OnAgress(int minX, int minY, int maxX, int maxY)
    {
        if (minX < RealmXYMin_.x) RealmXYMin_.x = minX;
        if (minY < RealmXYMin_.y) RealmXYMin_.y = minY;
        if (maxX > RealmXYMax_.x) RealmXYMax_.x = maxX;
        if (maxY > RealmXYMax_.y) RealmXYMax_.y = maxY;

        ActorController.Inst().OnActorRealmChange(this, realm_.Count, 1);

        if (ID == OID.MainPlayer)
        {
            SgFocus.Inst().WetherFocusInOut(realm_.Count, 1);

            if (realm_.Count >= Stage.Inst.TileArea)
            {
                Die(true);
            }
        }
    }

    /// <summary>
    /// The sentinels 999 and -1 let the first tile set both corners; with an empty realm the
    /// rectangle stays at min 999, max -1.
    /// </summary>
    public void ResetRealmRect()
    {
        RealmXYMin_.Set(999, 999);
        RealmXYMax_.Set(-1, -1);

        foreach (var td in realm_)
        {
            ExtendRealmXY(td.tile);
        }
    }

    void ExtendRealmXY(Tile t)
    {
        if (t.x < RealmXYMin_.x) RealmXYMin_.x = t.x;
        if (t.y < RealmXYMin_.y) RealmXYMin_.y = t.y;
        if (t.x > RealmXYMax_.x) RealmXYMax_.x = t.x;
        if (t.y > RealmXYMax_.y) RealmXYMax_.y = t.y;
    }
    #endregion

    #region update
    /// <summary>
    /// Picks a target only when none is pending. At the map edge it returns with no target, and the
    /// actor halts until a turn points inward; a wall target kills the actor instead.
    /// </summary>
    void FigureOutNextTile()
    {
        if (!nextTile_.HasValue)
        {
            // 刷新下一个方向
            if (dirNext_ != -1)
            {
                dir_ = dirNext_;
                dirNext_ = -1;
                Avatar.UpdateDir(dir_);
            }

            // 找出下一个Tile, 可能越界
            int tileX = tile_.x, tileY = tile_.y;
            switch (dir_)
            {
                case 0:
                    if (tileY >= MaxY)
                    {
                        return;
                    }
                    nextTile_ = new Tile(tileX, tileY + 1);
                    break;
                case 1:
                    if (tileX >= MaxX)
                    {
                        return;
                    }
                    nextTile_ = new Tile(tileX + 1, tileY);
                    break;
                case 2:
                    if (tileY <= 0)
                    {
                        return;
                    }
                    nextTile_ = new Tile(tileX, tileY - 1);
                    break;
                case 3:
                    if (tileX <= 0)
                    {
                        return;
                    }
                    nextTile_ = new Tile(tileX - 1, tileY);
                    break;
            }

            // 检查墙壁
            var tData = stage_.data.GetTile(nextTile_.Value);
            if (tData.isWall)
            {
                nextTile_ = null;
                Die(true);
                return;
            }

            nextTilePos_ = stage_.GetTilePosition(nextTile_.Value);

            // 刷新诉求
            if (OnUpdateNextTile != null)
            {
                OnUpdateNextTile(nextTile_.Value, dir_);
            }

            if (GuideController.Inst.Running)
            {
                GuideController.Inst.OnActorMoveToTile(this, nextTile_.Value);
            }
        }
    }

    void Update()
    {
        if (Stage.Inst.Paused)
        {
            return;
        }

        // A frame longer than 0.2 s moves nothing, so one hitch cannot carry the actor across many
        // tiles at once.
        if (Time.deltaTime > 0.2f)
        {
            return;
        }

        if (dead_)
        {
            return;
        }

        FigureOutNextTile();

        if (!nextTile_.HasValue)
        {
            return;
        }

        float step = Time.deltaTime * speed_;
        Vector2 pos = trans_.localPosition;
        Vector2 delta = nextTilePos_ - pos;

        // Spends the frame's distance across tile centres, and any remainder carries on toward the
        // next tile. For example, a step of 0.5 with 0.3 left arrives, runs OnReachNextTile, then
        // moves 0.2 toward the newly chosen tile.
        while (true)
        {
            if (step * step < delta.sqrMagnitude)
            {
                pos += delta.normalized * step;
                break;
            }

            step -= delta.magnitude;
            pos = nextTilePos_;
            OnReachNextTile();
            FigureOutNextTile();

            if (!nextTile_.HasValue)
            {
                break;
            }

            delta = nextTilePos_ - pos;
        }

        trans_.localPosition = pos;
    }

    void OnReachNextTile()
    {
        Tile lastTile = tile_;
        tile_ = nextTile_.Value;
        nextTile_ = null;

        TileData tData = stage_.data.GetTile(tile_);

        // 是否烧焦其他路径
        if (tData.passenger != 0)
        {
            // A passenger mark means a path lies here. It can be this actor's own path, which then
            // burns with this actor recorded as killer, so BurnDead credits nobody.
            ActorController.Inst().GetActor(tData.passenger).BurnPath(tile_, ID);
        }

        // 是否已经不在路径上
        if (tData.owner == ID)
        {
            // Back on its own land: clearing pathBurning_ first stops any burn sweeps, Devour
            // encloses area if the path is intact, and the path is cleared either way.
            if (path_.Count > 0)
            {
                pathBurning_ = false;
                Devour();
                ClearPath();
            }
            return;
        }
        tData.passenger = ID;

        // 记录单次进入领域时的必经之路点
        if (path_.Count == 0)
        {
            // The tile left on the first step out, normally a realm tile; Devour routes back to it
            // along the border.
            startTile_ = lastTile;
            pathBurning_ = false;
        }

        // 标记当前路径
        path_.Add(tile_);
        SgTile sgt = stage_.GetPathTile(tile_);

        sgt.SetAsPathFor(avatar_, dir_, dirNext_);
    }
    #endregion

    #region death
    /// <summary>
    /// A second call is a no-op because of dead_. RealmAlive and RankAlive are captured before the
    /// realm is cleared, and the ranking is then told the size is 0. The main player is never
    /// reborn from here; PlayerDead is broadcast instead.
    /// </summary>
    public void Die(bool rebirth = true)
    {
        if (dead_)
        {
            return;
        }
        dead_ = true;
        realmAlive_ = realm_.Count;
        rankAlive_ = rank_;

        ClearRealm();
        ClearPath();
        stage_.CreateActorDieFx(this);
        avatar_.OnActorDie();

        if (crown_ != null)
        {
            Destroy(crown_);
            crown_ = null;
        }

        ActorController.Inst().OnActorRealmChange(this, 0, -1);

        if (ID == OID.MainPlayer)
        {
            SgFocus.Inst().WetherFocusInOut(0, -1);
            Messenger.Broadcast("PlayerDead");
        }
        else if (rebirth)
        {
            StartCoroutine(Rebirth());
        }

        if (OnActorDie != null)
        {
            OnActorDie();
        }
    }

    void Burning()
    {
        if (dead_ || bodyBurning_)
        {
            return;
        }
        bodyBurning_ = true;
        StartCoroutine(BurnDead());
    }

    System.Collections.IEnumerator BurnDead()
    {
        yield return new WaitForSeconds(0.2f);

        bodyBurning_ = false;
        // A burning actor standing on its own land survives; one killed meanwhile credits no kill.
        if (!dead_ && stage_.data.GetTile(tile_).owner != ID)
        {
            Die();
            if (killer_ != 0 && killer_ != ID)
            {
                ActorController.Inst().GetActor(killer_).OnKilledActor(this);
            }
        }
    }

    #endregion

    #region kill
    void OnKilledActor(Actor actor)
    {
        amountKilled_++;

        if (ID == OID.MainPlayer && ActorController.OnPlayerKilling != null)
        {
            ActorController.OnPlayerKilling(actor, amountKilled_);
        }
    }
    #endregion

    #region path
    void ClearPath()
    {
        if (path_.Count == 0)
        {
            return;
        }

        stage_.ClearActorPath(path_, ID);

        path_.Clear();
    }

    /// <summary>
    /// Burns outward from the crossed tile in two sweeps: forward from it to the newest tile, and
    /// backward from the one before it to the first. A tile that is not on this path starts
    /// nothing.
    /// </summary>
    void BurnPath(Tile t, int killer)
    {
        int i = path_.IndexOf(t);
        if (i == -1)
        {
            return;
        }

        pathBurning_ = true;
        killer_ = killer;

        StartCoroutine(doBurnPath(i, 1));
        StartCoroutine(doBurnPath(i - 1, -1));

    }

    /// <summary>
    /// Clears passenger marks at BurnSpeed tiles per second, yielding after each batch and carrying
    /// the leftover fraction forward. At 60 fps, 200 * 0.0167 ≈ 3.33 burns 3 tiles and carries
    /// 0.33; the next frame gets 3.67, burns 3 and carries 0.67. Below one tile per frame it burns
    /// one tile and drops the fraction.
    /// </summary>
    System.Collections.IEnumerator doBurnPath(int start, int dir)
    {
        int batchIndex = 0;
        int batchCount = 0;
        float batchDelta = 0;

        // The forward bound is reread on every pass, so tiles added during the burn are still
        // reached; the sweep stops once pathBurning_ is cleared or the actor dies.
        for (int i = start; (dir > 0 && i < path_.Count) || (dir < 0 && i > -1); i += dir)
        {
            if (!pathBurning_ || dead_)
            {
                break;
            }

            if (batchIndex >= batchCount)
            {
                batchIndex = 0;
                float ts = BurnSpeed * Time.deltaTime + (batchDelta);
                if (ts < 1)
                {
                    batchCount = 1;
                    batchDelta = 0;
                }
                else
                {
                    batchCount = (int)ts;
                    batchDelta = ts - batchCount;
                }
            }

            Tile t = path_[i];

            TileData tData = stage_.data.GetTile(t);
            if (tData.passenger == ID)
            {
                tData.passenger = 0;
                stage_.GetPathTile(t).FxBurn();
            }

            if (i == path_.Count - 1)
            {
                Burning();
            }

            if (++batchIndex >= batchCount)
            {
                yield return null;
            }
        }
    }

    #endregion

    /// <summary>
    /// Encloses area only if every path tile still carries this actor's passenger mark, so no part
    /// has burnt, and only if BorderWalker finds a border route from the current tile back to
    /// startTile_.
    /// </summary>
    void Devour()
    {
        foreach (var t in path_)
        {
            if (stage_.data.GetTile(t).passenger != ID)
            {
                return;
            }
        }

        if (!walker_.Execute(tile_, startTile_))
        {
            return;
        }

        // The route is appended to path_ itself, so ClearPath, which runs right after Devour,
        // passes path and route to the stage together.
        path_.AddRange(walker_.GetPath());

        stage_.FillNewRealm(path_, this);
    }

    void ClearRealm()
    {
        foreach (var td in realm_)
        {
            td.owner = 0;
            stage_.GetTile(td.tile).FxFadeOut();
        }
        realm_.Clear();
    }
}

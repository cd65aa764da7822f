using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The round's map: Width x Height tiles inside a wall, the actors on it and the land they own.
/// Ground and trail tiles are made from TilePrefab the first time they are asked for.
/// </summary>
public class Stage : MonoBehaviour
{
    static Stage inst_;

    public GameObject ActorPrefab;
    public GameObject TilePrefab;
    public GameObject DieFxPrefab;
    public PanelGameOver GameOver;

    public SgTerrainData data;
    public bool Paused;
    public AssetBundle AvatarBundle;
    public Color[] ActorColors;

    // 32-pixel tiles at 100 pixels a unit.
    const float TileSize = 0.32f;
    const int ActorCount = 15;

    SgTile[] tiles_;
    SgTile[] pathTiles_;
    int[] blocks_;

    public static Stage Inst
    {
        get { return inst_; }
    }

    public int Width
    {
        get { return 80; }
    }

    public int Height
    {
        get { return 80; }
    }

    /// <summary>
    /// The tiles inside the wall; the player who owns them all has won.
    /// </summary>
    public int TileArea
    {
        get { return (Width - 2) * (Height - 2); }
    }

    void Awake()
    {
        inst_ = this;
        data = new SgTerrainData(Width, Height);
        tiles_ = new SgTile[Width * Height];
        pathTiles_ = new SgTile[Width * Height];
        AvatarBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/avatars");
        ActorColors = ActorColor.GetColors();

        // Each actor's first birth takes a 20x20 block of its own, dealt out at random.
        blocks_ = new int[16];
        for (int i = 0; i < blocks_.Length; ++i)
        {
            blocks_[i] = i;
        }
        Util.DisorderArray(blocks_, 0);

        Messenger.AddListener("PlayerDead", OnPlayerDead);
    }

    void Start()
    {
        int count = GuideController.Inst.Running ? GuideController.Inst.ActorCount : ActorCount;
        NameController.Init(count);

        for (int id = 1; id <= count; ++id)
        {
            GameObject go = Instantiate(ActorPrefab, transform);
            go.GetComponent<Actor>().ID = id;
            if (id == OID.MainPlayer)
            {
                go.AddComponent<Player>();
            }
            else
            {
                go.AddComponent<RobotAI>();
            }
        }

        ActorController.OnPlayerKilling += SoundManager.Inst.PlayKill;
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("PlayerDead", OnPlayerDead);
        ActorController.Clean();
        NameController.Clean();
    }

    void OnPlayerDead()
    {
        GameOver.Open();
    }

    public IEnumerator OnGuideOver()
    {
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene((int)SceneIndex.Game, LoadSceneMode.Single);
    }

    #region tiles
    public Vector2 GetTilePosition(int x, int y)
    {
        return new Vector2(x * TileSize, y * TileSize);
    }

    public Vector2 GetTilePosition(Tile t)
    {
        return GetTilePosition(t.x, t.y);
    }

    public SgTile GetTile(Tile t)
    {
        return GetSgTile(tiles_, t, 0);
    }

    public SgTile GetPathTile(Tile t)
    {
        // Trails lie in front of the ground.
        return GetSgTile(pathTiles_, t, -0.1f);
    }

    SgTile GetSgTile(SgTile[] arr, Tile t, float z)
    {
        int id = SgTerrainData.GetTileID(t);
        if (arr[id] == null)
        {
            GameObject go = Instantiate(TilePrefab, transform);
            Vector2 pos = GetTilePosition(t);
            go.transform.localPosition = new Vector3(pos.x, pos.y, z);
            arr[id] = go.GetComponent<SgTile>();
        }
        return arr[id];
    }
    #endregion

    #region realm
    /// <summary>
    /// Gives the actor its birth area and returns the tile it is born on, or null when no free
    /// place was found.
    /// </summary>
    public Tile? CreateBirthArea(Actor actor, bool must)
    {
        Tile center;
        IEnumerable<Tile> area;

        if (GuideController.Inst.Running)
        {
            center = GuideController.Inst.GetActorBirthTile(actor.ID);
            area = data.CreateSquare(center.x - 1, center.y - 1, 3, 3);
        }
        else if (must)
        {
            int block = blocks_[actor.ID - 1];
            center = data.GetBlockBirthTile(block).Value;
            area = data.GetRandomBirthArea(block);
        }
        else
        {
            Tile? t = data.FindBirthTile(false, actor.ID == OID.MainPlayer);
            if (!t.HasValue)
            {
                return null;
            }
            center = t.Value;
            area = data.CreateSquare(center.x - 1, center.y - 1, 3, 3);
        }

        foreach (var t in area)
        {
            TileData td = data.GetTile(t);
            td.owner = actor.ID;
            actor.AddToRealm(td);
        }

        return center;
    }

    /// <summary>
    /// A tile whose tile below is not the actor's shows the ground's bottom edge.
    /// </summary>
    public void ResetTileBorderTypes(List<TileData> realm, Actor actor)
    {
        foreach (var td in realm)
        {
            bool bottom = data.GetTile(td.tile.x, td.tile.y - 1).owner != actor.ID;
            GetTile(td.tile).SetGround(bottom ? actor.Avatar.SpGroundBot : actor.Avatar.SpGround, actor.Avatar.ColorGround);
        }
    }

    public void CreateActorDieFx(Actor actor)
    {
        GameObject fx = Instantiate(DieFxPrefab, transform);
        fx.transform.localPosition = actor.transform.localPosition;
    }

    public void ClearActorPath(List<Tile> path, int ID)
    {
        foreach (var t in path)
        {
            TileData td = data.GetTile(t);
            // Tiles already burnt, or walked home over, are not this actor's trail any more.
            if (td.passenger == ID)
            {
                td.passenger = 0;
                GetPathTile(t).Hide();
            }
        }
    }

    /// <summary>
    /// The path is a closed loop: the trail plus the border walk home. The loop and all it encloses
    /// become the actor's. Enclosed is what a flood from outside the loop's bounding box cannot
    /// reach through tiles that are neither on the loop nor the actor's.
    /// </summary>
    public void FillNewRealm(List<Tile> path, Actor actor)
    {
        bool[] blocked = new bool[Width * Height];
        int minX = Width, minY = Height, maxX = -1, maxY = -1;
        foreach (var t in path)
        {
            blocked[SgTerrainData.GetTileID(t)] = true;
            minX = Mathf.Min(minX, t.x);
            minY = Mathf.Min(minY, t.y);
            maxX = Mathf.Max(maxX, t.x);
            maxY = Mathf.Max(maxY, t.y);
        }

        // The flood runs in the bounding box and the ring around it, starting from the ring.
        bool[] reached = new bool[Width * Height];
        Queue<Tile> open = new Queue<Tile>();
        System.Action<int, int> reach = (x, y) =>
        {
            if (x < minX - 1 || x > maxX + 1 || y < minY - 1 || y > maxY + 1)
            {
                return;
            }
            TileData td = data.GetTile(x, y);
            if (reached[td.ID] || blocked[td.ID] || td.owner == actor.ID)
            {
                return;
            }
            reached[td.ID] = true;
            open.Enqueue(new Tile(x, y));
        };
        for (int x = minX - 1; x <= maxX + 1; ++x)
        {
            reach(x, minY - 1);
            reach(x, maxY + 1);
        }
        for (int y = minY; y <= maxY; ++y)
        {
            reach(minX - 1, y);
            reach(maxX + 1, y);
        }
        while (open.Count > 0)
        {
            Tile t = open.Dequeue();
            reach(t.x + 1, t.y);
            reach(t.x - 1, t.y);
            reach(t.x, t.y + 1);
            reach(t.x, t.y - 1);
        }

        List<Actor> losers = new List<Actor>();
        int nMinX = Width, nMinY = Height, nMaxX = -1, nMaxY = -1;
        for (int y = minY; y <= maxY; ++y)
        {
            for (int x = minX; x <= maxX; ++x)
            {
                TileData td = data.GetTile(x, y);
                if (reached[td.ID] || td.owner == actor.ID)
                {
                    continue;
                }

                if (td.owner != 0)
                {
                    Actor loser = ActorController.Inst().GetActor(td.owner);
                    loser.RemoveFromRealm(td);
                    if (!losers.Contains(loser))
                    {
                        losers.Add(loser);
                    }
                }

                td.owner = actor.ID;
                actor.AddToRealm(td);
                nMinX = Mathf.Min(nMinX, x);
                nMinY = Mathf.Min(nMinY, y);
                nMaxX = Mathf.Max(nMaxX, x);
                nMaxY = Mathf.Max(nMaxY, y);
            }
        }

        foreach (var loser in losers)
        {
            loser.OnAgressedBy(actor);
        }
        actor.OnAgress(nMinX, nMinY, nMaxX, nMaxY);

        ResetTileBorderTypes(actor.GetRealm(), actor);
        foreach (var loser in losers)
        {
            ResetTileBorderTypes(loser.GetRealm(), loser);
        }
    }
    #endregion
}

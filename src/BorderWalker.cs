/*
 * Finds a route between two tiles of one actor's realm by depth-first search. The search steps
 * only onto that actor's tiles that lie on the realm edge, meaning at least one of their eight
 * neighbours is not owned by the actor. Each call biases the direction order toward the target.
 * Tiles are collected in open while the recursion unwinds and then reversed, so GetPath runs from
 * start to target. open and closed are reused, so a caller must copy the path before the next
 * Execute.
 */
using System.Collections.Generic;
using UnityEngine;

public class BorderWalker
{
    int actor;
    SgTerrainData data;
    Tile end;
    Tile[] dirs;
    List<Tile> open;
    HashSet<int> closed;

    public BorderWalker(SgTerrainData d, int actor)
    {
        this.actor = actor;
        data = d;
        closed = new HashSet<int>();
        open = new List<Tile>();
        dirs = new Tile[4];
    }

    bool IsBorder(Tile t)
    {
        if (data.GetTile(t.x + 1, t.y).owner != actor) return true;
        if (data.GetTile(t.x, t.y + 1).owner != actor) return true;
        if (data.GetTile(t.x - 1, t.y).owner != actor) return true;
        if (data.GetTile(t.x, t.y - 1).owner != actor) return true;
        if (data.GetTile(t.x - 1, t.y - 1).owner != actor) return true;
        if (data.GetTile(t.x + 1, t.y + 1).owner != actor) return true;
        if (data.GetTile(t.x - 1, t.y + 1).owner != actor) return true;
        if (data.GetTile(t.x + 1, t.y - 1).owner != actor) return true;
        return false;
    }

    /// <summary>
    /// Tries directions toward the target first. From (2,2) to (5,7) the order is +x, +y, -x, -y;
    /// in the same column it is toward in y, away in y, then -x and +x.
    /// </summary>
    public bool Execute(Tile from, Tile to)
    {
        // step 1: choose the move direction
        end = to;
        closed.Clear();
        open.Clear();

        if (from.x == to.x)
        {
            dirs[0] = new Tile(0, (from.y < to.y ? 1 : -1));
            dirs[1] = new Tile(0, (from.y < to.y ? -1 : 1));
            dirs[2] = new Tile(-1, 0);
            dirs[3] = new Tile(1, 0);
        }
        else if (from.y == to.y)
        {
            dirs[0] = new Tile((from.x < to.x ? 1 : -1), 0);
            dirs[1] = new Tile((from.x < to.x ? -1 : 1), 0);
            dirs[2] = new Tile(0, -1);
            dirs[3] = new Tile(0, 1);
        }
        else
        {
            dirs[0] = new Tile((from.x < to.x ? 1 : -1), 0);
            dirs[2] = new Tile((from.x < to.x ? -1 : 1), 0);
            dirs[1] = new Tile(0, (from.y < to.y ? 1 : -1));
            dirs[3] = new Tile(0, (from.y < to.y ? -1 : 1));
        }

        // step 2: walk around border
        bool ret = Walk(from);
        open.Reverse();

        return ret;
    }

    public List<Tile> GetPath()
    {
        return open;
    }

    /// <summary>
    /// Marks the tile visited, recurses into each unvisited border neighbour in dirs order, and
    /// adds itself after a successful child, so open fills from the target backward. Recursion
    /// depth can reach the route length.
    /// </summary>
    bool Walk(Tile from)
    {
        closed.Add(SgTerrainData.GetTileID(from));
        if (from.Equals(end))
        {
            open.Add(end);
            return true;
        }

        foreach (Tile t in dirs)
        {
            Tile next = from + t;
            var tData = data.GetTile(next);
            if (tData.owner == actor)
            {
                if (closed.Contains(tData.ID))
                {
                    continue;
                }
                if (!IsBorder(next))
                {
                    continue;
                }
                if (Walk(next))
                {
                    open.Add(from);
                    return true;
                }
            }
        }
        return false;
    }

}

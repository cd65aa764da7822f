/*
 * Stores the board as a grid of TileData, one per cell, indexed by y then x; each cell holds an
 * owner, a passenger and a wall flag, and the outer ring of cells are walls. Tile is the
 * coordinate value type, and its arithmetic builds direction offsets. Width and Height are static,
 * so GetTileID and IsTileLegal use the size of the most recently built grid. The class also picks
 * spawn points, either as a random free 7 by 7 window or as a random union of fixed rectangles
 * inside a 20-tile block.
 */
using System.Collections.Generic;

public struct Tile {
	public int x, y;

	public Tile(int x, int y) { this.x = x; this.y = y; }

	public void Set(int x, int y) { this.x = x; this.y = y; }

	public override string ToString() { return "(" + x + "," + y + ")"; }

	public bool Equals(Tile t) { return x == t.x && y == t.y; }

	public static Tile operator +(Tile t1, Tile t2) {
		return new Tile(t1.x + t2.x, t1.y + t2.y);
	}

	public static Tile operator -(Tile t1, Tile t2) {
		return new Tile(t1.x - t2.x, t1.y - t2.y);
	}

	public static Tile operator *(Tile t1, int arg) {
		return new Tile(t1.x * arg, t1.y * arg);
	}
}

public class TileData {
	public int owner, passenger;
	public Tile tile;
	public int ID;
	public bool isWall;

	public TileData(Tile t) {
		tile = t;
		ID = SgTerrainData.GetTileID(t);
	}

	public TileData(int tx, int ty) {
		tile.x = tx;
		tile.y = ty;
		ID = SgTerrainData.GetTileID(tile);
		isWall = (tx == SgTerrainData.Width - 1 || tx == 0
			|| ty == SgTerrainData.Height - 1 || ty == 0);
	}
}

public class SgTerrainData {

	List<TileData[]> data_;
	public static int Width, Height;

	int BlockLength = 4, BlockSize = 20;

	public SgTerrainData(int w, int h) {
		Width = w;
		Height = h;

		data_ = new List<TileData[]>();
		for (int i = 0; i < h; i++) {
			TileData[] arr = new TileData[w];
			data_.Add(arr);

			for (int j = 0; j < w; j++) {
				arr[j] = new TileData(j, i);
			}
		}
	}

	public static int GetTileID(Tile tile) {
		// Row-major ID; for example, (3,2) on a board 10 wide is 23.
		return tile.y * Width + tile.x;
	}

	public TileData GetTile(Tile t) {
		return data_[t.y][t.x];
	}

	public TileData GetTile(int x, int y) {
		return data_[y][x];
	}

	/// <summary>
	/// Samples a 7 by 7 window with its corner from 1 to Width-8 (and Height-8), accepts it only if
	/// no cell has an owner or a passenger, and returns its centre. With must set it retries
	/// without limit; otherwise the player gets 18 tries and other actors 3, then null.
	/// </summary>
	public Tile? FindBirthTile(bool must, bool player) {
		int limit = player ? 18 : 3;
		int size = 7;

		while (must || limit-- > 0) {
			bool valid = true;

			int x = UnityEngine.Random.Range(1, Width - size);
			int y = UnityEngine.Random.Range(1, Height - size);

			// Check if the birth area is free, no player around
			for (int i = y; i < y + size; i++) {
				for (int j = x; j < x + size; j++) {
					if (data_[i][j].owner > 0 || data_[i][j].passenger > 0) {
						valid = false;
						break;
					}
				}
			}

			if (valid) {
				return new Tile(x + 3, y + 3);
			}
		}

		return null;
	}

	/// <summary>
	/// True only for cells strictly inside the wall ring.
	/// </summary>
	public static bool IsTileLegal(Tile t) {
		return t.x > 0 && t.x < Width - 1
			&& t.y > 0 && t.y < Height - 1;
	}


	/// <summary>
	/// Returns w*h tiles row by row, starting at corner (x,y).
	/// </summary>
	public Tile[] CreateSquare(int x, int y, int w, int h) {
		Tile[] ret = new Tile[w * h];
		for (int i = 0; i < h; i++) {
			for (int j = 0; j < w; j++) {
				ret[i * w + j] = new Tile(j + x, i + y);
			}
		}

		return ret;
	}

	Tile[] CreateRandomSquare(int i) {
		switch (i) {
		case 0:
			return CreateSquare(9, 9, 3, 3);
		case 1:
			return CreateSquare(9, 12, 3, 7);
		case 2:
			return CreateSquare(9, 12, 9, 3);
		case 3:
			return CreateSquare(9, 12, 6, 7);
		case 4:
			return CreateSquare(12, 9, 7, 3);
		case 5:
			return CreateSquare(12, 6, 3, 9);
		case 6:
			return CreateSquare(10, 5, 7, 7);
		case 7:
			return CreateSquare(7, 1, 5, 8);
		case 8:
			return CreateSquare(1, 5, 9, 4);
		case 9:
			return CreateSquare(4, 9, 5, 8);
		default:
			return null;
		}
	}

	public Tile? GetBlockBirthTile(int block) {
		// Blocks are numbered row by row, four per row; for example, block 5 is row 1, column 1,
		// with origin (20,20) and centre (30,30).
		int i = (block / BlockLength), j = (block % BlockLength);
		int tx = j * BlockSize, ty = i * BlockSize;

		return new Tile(tx + BlockSize / 2, ty + BlockSize / 2);
	}

	public List<Tile> GetRandomBirthArea(int block) {
		int i = (block / BlockLength), j = (block % BlockLength);
		int tx = j * BlockSize, ty = i * BlockSize;
		// Cells are marked in block-local coordinates and indexed [y, x]; every rectangle from
		// CreateRandomSquare fits inside 20 by 20.
		bool[,] taken = new bool[BlockSize, BlockSize];

		System.Action<Tile[]> area = (t1) => {
			for (int k = 0; k < t1.Length; k++) {
				taken[t1[k].y, t1[k].x] = true;
			}
		};

		int[] avaliables = {1, 2, 3, 4, 5, 6, 7, 8, 9};
		Util.DisorderArray<int>(avaliables, 0);

		// Marks rectangles for the first 1 to 9 entries after Util.DisorderArray, and rectangle 0
		// is always added as well.
		int len = UnityEngine.Random.Range(0, avaliables.Length);
		for (int k = 0; k <= len; k++) {
			area(CreateRandomSquare(avaliables[k]));
		}
		area(CreateRandomSquare(0));

		// Adds the block origin to each marked cell, in order of y, then x.
		List<Tile> ret = new List<Tile>();
		for (i = 0; i < BlockSize; i++) {
			for (j = 0; j < BlockSize; j++) {
				if (taken[i, j]) {
					ret.Add(new Tile(j + tx, i + ty));
				}
			}
		}

		return ret;
	}

}

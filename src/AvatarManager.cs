/*
 * Loads the avatar catalogue from the "avatar" JSON text resource on first access to Inst, with
 * one AvatarItemData per entry of its "list" array. RandomAvatar draws indices from this list.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AvatarManager {

	private static AvatarManager inst_;

	public class AvatarItemData {
		public int ID;
        public Color AColor;
		public int Face;
		public int Path;
		public int Turn;

		public string AssetPath;
		public int Price;
		public bool Own;
	}

	private List<AvatarItemData> data_;

    public AvatarManager() {

        data_ = new List<AvatarItemData>();

        JsonData jd = LitJson.JsonMapper.ToObject((Resources.Load("avatar") as TextAsset).text);

		int id = 0;
		foreach (JsonData item in jd["list"]) {
			AvatarItemData aid = new AvatarItemData();
			// IDs follow list order from 0.
			aid.ID = (id++);
            aid.AColor = ActorColor.ParseColor((string)item["color"]);
			aid.Face = (item.Keys.Contains("face") ? (int)item["face"] : 1);
			aid.Path = (item.Keys.Contains("path") ? (int)item["path"] : 0);
			aid.Turn = (item.Keys.Contains("turn") ? (int)item["turn"] : 0);
			// ID is padded to two digits, and the suffix is 1 only for Face 4, so ID 3 with Face 4
			// gives 03 and face-1.
			aid.AssetPath = string.Format("assets/textures/stage/avatars/{0:D2}/face-{1:D}.png", aid.ID, (aid.Face == 4 ? 1 : 0));
			data_.Add(aid);
		}
    }

    // Accessors
    public static AvatarManager Inst
    {
        get
        {
            if (inst_ == null)
            {
                inst_ = new AvatarManager();
            }
            return inst_;
        }
    }

	public List<AvatarItemData> Items {
		get { return data_; }
	}

	// Methods
	public void RandomInit() {
	}

	public int RandomAvatar() {
		if (Random.value < 0.3f) {
			// About 30% of calls return 1 to Count - 1, since the upper bound is exclusive; the
			// rest return 0.
			return Random.Range(1, data_.Count);
		}
		return 0;
	}
}

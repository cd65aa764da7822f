/*
 * Builds the look of one actor from an avatar entry. Face, path and turn sprites are loaded from
 * the stage's asset bundle by numbered file names, with counts taken from AvatarManager item data;
 * avatar 00 supplies the path, ground and turn sprites when an entry has none. The constructor
 * also fixes the actor, power and ground colours; after that the instance only switches the given
 * renderer between visible, hidden and the face for a heading.
 */
using UnityEngine;

public class ActorAvatar
{
    public Sprite[] SpFaces;
    public Sprite[] SpPaths;
    public Sprite[] SpTurns;
    public Sprite SpGround;
    public Sprite SpGroundBot;
    public Color ColorGround;
    public Color ColorActor;
    public Color ColorPower;


    Color actorColor_;
    SpriteRenderer renderer_;
    AvatarManager.AvatarItemData data_;

    /// <summary>
    /// actor indexes Stage.ActorColors, while ID selects the avatar entry; {0:D2} pads ID to two
    /// digits, so avatar 7 reads from folder 07.
    /// </summary>
    public ActorAvatar(int actor, int ID, SpriteRenderer renderer)
    {
        AssetBundle bundle = Stage.Inst.AvatarBundle;

        actorColor_ = Stage.Inst.ActorColors[actor];

        renderer_ = renderer;

        data_ = AvatarManager.Inst.Items[ID];

        SpFaces = new Sprite[data_.Face];
        for (int i = 0; i < data_.Face; ++i)
        {
            SpFaces[i] = bundle.LoadAsset<Sprite>(string.Format("assets/textures/stage/avatars/{0:D2}/face-{1:D}.png", ID, i));
        }

        bool useDef = false; 
        if (data_.Path > 0)
        {
            SpPaths = new Sprite[data_.Path];
            for (int i = 0; i < data_.Path; ++i)
            {
                SpPaths[i] = bundle.LoadAsset<Sprite>(string.Format("assets/textures/stage/avatars/{0:D2}/path-{1:D}.png", ID, i));
            }

            SpGround = bundle.LoadAsset<Sprite>(string.Format("assets/textures/stage/avatars/{0:D2}/ground.png", ID));
            SpGroundBot = bundle.LoadAsset<Sprite>(string.Format("assets/textures/stage/avatars/{0:D2}/ground-bot.png", ID));
        }
        else
        {
            SpPaths = new Sprite[] { bundle.LoadAsset<Sprite>("assets/textures/stage/avatars/00/path-0.png") };
            SpGround = bundle.LoadAsset<Sprite>("assets/textures/stage/avatars/00/ground.png");
            SpGroundBot = bundle.LoadAsset<Sprite>("assets/textures/stage/avatars/00/ground-bot.png");

            useDef = true;
        }

        if (data_.Turn > 0)
        {
            SpTurns = new Sprite[data_.Turn];
            for (int i = 0; i < data_.Turn; ++i)
            {
                SpTurns[i] = bundle.LoadAsset<Sprite>(string.Format("assets/textures/stage/avatars/{0:D2}/turn-{1:D}.png", ID, i));
            }
        }
        else
        {
            SpTurns = new Sprite[1];
            SpTurns[0] = bundle.LoadAsset<Sprite>("assets/textures/stage/avatars/00/turn-0.png");
        }


        // Avatar 0 tints everything with the actor's stage colour. Other avatars draw the actor
        // untinted, use the entry's AColor for power, and tint the ground with AColor only when
        // the default path sprites were loaded.
        ColorActor = ID == 0 ? actorColor_ : Color.white;
        ColorPower = ID == 0 ? actorColor_ : data_.AColor;
        ColorGround = ID == 0 ? actorColor_ : (useDef ? data_.AColor : Color.white);
    }

    public void OnActorBirth()
    {
        renderer_.color = ColorActor;
        UpdateDir(0);
    }

    public void OnActorDie()
    {
        renderer_.color = Color.clear;
    }

    public void UpdateDir(int dir)
    {
        if (SpFaces != null)
        {
            // Headings beyond the available faces fall back to face 0, and the sprite is assigned
            // only when it changes.
            var next = dir < SpFaces.Length ? SpFaces[dir] : SpFaces[0];
            if (next != renderer_.sprite)
            {
                renderer_.sprite = next;
            }
        }

    }
}

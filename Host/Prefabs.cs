/*
 * Builds the game's prefab assets in code, from scene-independent objects to pooled gameplay
 * pieces. Register is the single entry point. It fills the static GameObject fields and saves each
 * object through Prefab, sometimes under a path such as "backgrounds/EasyBG". Scenes.Register
 * calls it before any scene builder runs, because those builders read these fields (the splash
 * reads Chartboost, and the game's Library reads the rest). Each builder follows the same steps:
 * create an object with Go, fetch its components with Get, wire child objects and art loaded by
 * Art, then hand the root to Prefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The prefab assets: those Resources.Load finds by path, and those the scenes' fields point at (pools, Library).
/// </summary>
static class Prefabs
{
    /// <summary>
    /// Register assigns all of these, and Scenes reads them only after Register has run. Objects
    /// needs Death, Boulder, Electricity, LaserEnemy, Ring, Capsule and DangerArea to be set before
    /// it builds ObjectsPool.
    /// </summary>
    public static GameObject Chartboost, NodesPool, ObjectsPool, Death, Boulder, Electricity, LaserEnemy, Ring, Capsule,
        DangerArea, RandomLaser, SideRay, LaserShot;

    /// <summary>
    /// Each name becomes its own Background prefab. The prefab is saved under "backgrounds/" plus
    /// the name and takes its shading texture from "shading/" plus the same name, so both assets
    /// must exist for every entry.
    /// </summary>
    public static readonly string[] Backgrounds = { "TutorialBG", "EasyBG", "MediumBG", "HardBG", "NightmareBG", "DoomBG",
        "FeverBG", "BoulderCadeBG", "NoFlipBG", "LOFBG", "SilhouetteBG", "NoMistakesBG", "ManyJumpsBG", "DontTouchGroundBG",
        "MoonOfDeathBG", "ZenBG", "TimeHackerBG", "RainbowBG", "WobbleBG" };

    /// <summary>
    /// These are the radii of the pooled round nodes. Nodes builds Node25, Node40, Node60, Node100
    /// and Node160, and each one's collider radius equals its number.
    /// </summary>
    static readonly int[] RoundSizes = { 25, 40, 60, 100, 160 };

    /// <summary>
    /// Yields name+i for every i from `from` to `to` inclusive, with count to-from+1. For example,
    /// ("Explosion ", 3, 5) gives "Explosion 3", "Explosion 4" and "Explosion 5". The number is
    /// appended as is, so a prefix with no trailing space gives names like "RockCollide1". When to
    /// equals from-1 the result is empty; a smaller `to` makes the count negative and
    /// Enumerable.Range throws.
    /// </summary>
    static IEnumerable<string> Family(string name, int from, int to) { return Enumerable.Range(from, to - from + 1).Select(i => name + i); }

    public static void Register()
    {
        Chartboost = Prefab(Go("Chartboost", null, typeof(ChartboostSDK.Chartboost)));
        Audio();
        Fade();
        Tutorial();
        BeatFriend();
        // Every background gets exactly one Light, its own shading texture and a gray gradient
        // before it is saved.
        foreach (string bg in Backgrounds)
        {
            Background b = Get<Background>(Go(bg, null, typeof(Background)));
            b.Lights = new[] { Add<Light>("Light", b.transform) };
            b.Shading = Art<Texture2D>("shading/" + bg);
            b.BGGradientColor = Color.gray;
            Prefab(b.gameObject, "backgrounds/" + bg);
        }
        Nodes();
        Objects();
    }

    static void Audio()
    {
        // The order of the array is the order of concatenation: 3+5+4+6+2+4+6+3+4+4 family clips,
        // then the 11 single names, 52 clips in all. Each clip loads from "sounds/" plus its name.
        string[] clips = Family("pickup_", 1, 3).Concat(Family("Land ", 1, 5)).Concat(Family("Land softish ", 1, 4))
            .Concat(Family("Jump ", 1, 6)).Concat(Family("no_more_jumps", 1, 2)).Concat(Family("RockCollide", 1, 4))
            .Concat(Family("Node Glitch ", 1, 6)).Concat(Family("Explosion ", 3, 5)).Concat(Family("small_laser_A_", 1, 4))
            .Concat(Family("small_laser_B_", 1, 4)).Concat(new[] { "Flow", "Death", "PewLaser", "new record", "countup",
            "new level", "Menu Back", "Menu Click Accept", "Menu Access Denied", "Swipe Left", "Swipe Right" }).ToArray();
        AudioManager a = Get<AudioManager>(Go("AudioManager", null, typeof(AudioManager)));
        a.NonLoopingClips = clips.Select(c => Art<AudioClip>("sounds/" + c)).ToArray();
        // The three looping clips are kept in a separate array from the 52 one-shot clips.
        a.LoopingClips = new[] { "DeathPoolloop", "Big Lazor loop", "ElectricCubeLoop" }.Select(c => Art<AudioClip>("sounds/" + c)).ToArray();
        // The manager carries one child AudioSource, named "Source".
        Go("Source", a.transform, typeof(AudioSource));
        Prefab(a.gameObject, "AudioManager");
    }

    static void Fade()
    {
        FadeManager f = Get<FadeManager>(Ui("FadeManager", null, typeof(Canvas), typeof(GraphicRaycaster), typeof(FadeManager)));
        f.fadePlane = Add<Image>("Fade", f.transform);
        f.TipText = Txt(f.transform, "Tip");
        // The loading-done button calls f.ButtonPressed. It and the loading text start switched
        // off, while the fade image and tip text start active.
        f.LoadingDoneButton = Off(Btn(f.transform, "LoadingDone", "loading_done", f, "ButtonPressed").gameObject);
        f.LoadingIcon = Off(Txt(f.transform, "Loading", "loading").gameObject);
        Prefab(f.gameObject, "FadeManager");
    }

    static void Tutorial()
    {
        TutorialCanvas t = Get<TutorialCanvas>(Ui("TutorialCanvas", null, typeof(Canvas), typeof(TutorialCanvas)));
        t.SkipButton = Btn(t.transform, "Skip", "skip", t, "LoadNext").gameObject;
        t.InvalidButtonPressText = Off(Txt(t.transform, "InvalidKey", "invalid_key").gameObject);
        // Mobile and PC panels are built by the same Panel helper, so they have the same layout
        // and differ only in name.
        t.MobilePanel = Panel("Mobile", t.transform);
        t.PcPanel = Panel("PC", t.transform);
        Prefab(t.gameObject, "TutorialCanvas");
    }

    static TutorialPlatformPanel Panel(string name, Transform parent)
    {
        TutorialPlatformPanel p = Add<TutorialPlatformPanel>(name, parent);
        p.TipsText = Txt(p.transform, "Tip");
        // Each panel has exactly one jump glow and one flip glow, kept in lists. FadedColor is
        // white at 30% alpha.
        p.JumpGlows = new List<Graphic> { Add<Image>("JumpGlow", p.transform) };
        p.FlipGlows = new List<Graphic> { Add<Image>("FlipGlow", p.transform) };
        p.FadedColor = new Color(1, 1, 1, 0.3f);
        return p;
    }

    static void BeatFriend()
    {
        BeatFriendPopup p = Get<BeatFriendPopup>(Ui("BeatFriendPopup", null, typeof(Canvas), typeof(Animator), typeof(BeatFriendPopup)));
        p.HeaderText = Txt(p.transform, "Header");
        p.DescriptionText = Txt(p.transform, "Description");
        // The close button has two handlers: it calls p.Close and also deactivates the popup's own
        // GameObject.
        On(Btn(p.transform, "Close", "close", p, "Close"), p.gameObject, "SetActive", false);
        Prefab(p.gameObject, "BeatFriendPopup");
    }

    /// <summary>A node: a circle collider of radius Size (scale 1) on a kinematic body, with a blank mesh.</summary>
    public static Node Node(string name, int size, Transform parent = null)
    {
        GameObject go = Go(name, parent, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(MeshFilter), typeof(Renderer),
            typeof(VertexJitter), typeof(Node));
        // The body is kinematic, so physics never moves a node.
        Get<Rigidbody2D>(go).isKinematic = true;
        // The radius is the size unscaled, so Node("Node60", 60) gets a 60-unit circle.
        Get<CircleCollider2D>(go).radius = size;
        Get<MeshFilter>(go).mesh = Art<Mesh>("meshes/node");
        // An empty child named "Mesh" is added under the node.
        Go("Mesh", go.transform);
        Node n = Get<Node>(go);
        n.Size = size;
        // RandomListeners always starts as an empty list.
        n.RandomListeners = new List<RandomListener>();
        return n;
    }

    static void Nodes()
    {
        // The round-size nodes come first in the pool's prefab array, followed by the unique nodes
        // in enum order.
        List<Transform> nodes = RoundSizes.Select(s => Prefab(Node("Node" + s, s).gameObject).transform).ToList();
        foreach (UniqueNodeID id in Enum.GetValues(typeof(UniqueNodeID)))
        {
            // None and Count produce no node. Every other id becomes a radius-60 node named after
            // the id and flagged unique.
            if (id == UniqueNodeID.None || id == UniqueNodeID.Count) continue;
            Node n = Node(id.ToString(), 60);
            n.isUnique = true;
            n.UniqueIdentifier = id;
            nodes.Add(Prefab(n.gameObject).transform);
        }
        NodesPool = Pool("Nodes", nodes);
    }

    static GameObject Pool(string name, List<Transform> prefabs)
    {
        // The pool's poolName is always the same as its GameObject name ("Nodes" or "Objects").
        SpawnPool p = Get<SpawnPool>(Go(name, null, typeof(SpawnPool)));
        p.poolName = name;
        p.prefabs = prefabs.ToArray();
        return Prefab(p.gameObject);
    }

    static GameObject Dangerous(GameObject go)
    {
        // Dangerous adds the Rigidbody2D and CircleCollider2D that callers then fetch with Get, so
        // it must wrap the object before those Get calls. Boulder keeps a non-kinematic body,
        // while NodeRing and DangerArea are switched to kinematic.
        go.tag = "Dangerous";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>();
        return go;
    }

    static void Objects()
    {
        Death = Prefab(Go("DeathPiece", null, typeof(Rigidbody2D), typeof(Renderer)));

        Boulder b = Get<Boulder>(Dangerous(Go("Boulder", null, typeof(TrailRenderer), typeof(Boulder))));
        b.trail = Get<TrailRenderer>(b.gameObject);
        // The boulder's hit circle has radius 6, and its visible rock is a child holding a link
        // back to the boulder.
        Get<CircleCollider2D>(b.gameObject).radius = 6;
        BoulderVisibleRelay r = Get<BoulderVisibleRelay>(Go("Rock", b.transform, typeof(Renderer), typeof(BoulderVisibleRelay)));
        r.boulder = b;
        r.ViewModeMaterial = Art<Material>("materials/ghost_boulder");
        Boulder = Prefab(b.gameObject);

        Electricity e = Get<Electricity>(Go("Electricity", null, typeof(LineRenderer), typeof(Electricity)));
        e.lineRenderer = Get<LineRenderer>(e.gameObject);
        Electricity = Prefab(e.gameObject);

        // The LaserEnemy prefab is the bare parent object. The LaserEnemy component lives on its
        // child "Laser".
        GameObject enemy = Go("LaserEnemy", null);
        LaserEnemy l = Get<LaserEnemy>(Go("Laser", enemy.transform, typeof(LineRenderer), typeof(ParticleSystem), typeof(LaserEnemy)));
        l.lineRenderer = Get<LineRenderer>(l.gameObject);
        l.particles = Get<ParticleSystem>(l.gameObject);
        l.Light = Go("Light", l.transform, typeof(Light));
        // Shift binds tighter than OR, so the mask is the bit of the "Bounds" layer plus bit 0,
        // Unity's Default layer.
        l.BoundsMask = 1 << LayerMask.NameToLayer("Bounds") | 1;
        LaserEnemy = Prefab(enemy);

        NodeRingObject ring = Get<NodeRingObject>(Dangerous(Go("NodeRing", null, typeof(NodeRingObject))));
        Get<Rigidbody2D>(ring.gameObject).isKinematic = true;
        ring.meshTransform = Go("Mesh", ring.transform, typeof(Renderer)).transform;
        Ring = Prefab(ring.gameObject);

        Capsule = Prefab(Go("TimeCapsule", null, typeof(Renderer), typeof(TimeCapsule)));
        // DangerArea is kinematic with radius 20. The field keeps the object passed to Prefab.
        DangerArea = Dangerous(Go("DangerArea", null));
        Get<Rigidbody2D>(DangerArea).isKinematic = true;
        Get<CircleCollider2D>(DangerArea).radius = 20;
        Prefab(DangerArea);
        // The pool holds these seven objects. RandomLaser, SideRay and LaserShot are built after
        // it, so they are not in the pool and are reached only through their own fields.
        ObjectsPool = Pool("Objects", new[] { Death, Boulder, Electricity, LaserEnemy, Ring, Capsule, DangerArea }.Select(g => g.transform).ToList());

        RandomLaser rl = Get<RandomLaser>(Go("RandomLaser", null, typeof(LineRenderer), typeof(RandomLaser)));
        rl.lineRenderer = Get<LineRenderer>(rl.gameObject);
        RandomLaser = Prefab(rl.gameObject);

        SideRay s = Get<SideRay>(Go("SideRay", null, typeof(LineRenderer), typeof(AudioSource), typeof(SideRay)));
        s.lineRenderer = Get<LineRenderer>(s.gameObject);
        s.speed = 45;
        s.lights = new[] { Add<Light>("Light", s.transform) };
        s.FakeLight = Go("FakeLight", s.transform, typeof(Renderer));
        SideRay = Prefab(s.gameObject);

        LaserShot = Prefab(Go("LaserShot", null, typeof(Renderer)));
    }
}

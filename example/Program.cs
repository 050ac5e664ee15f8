/*
 * A console driver that builds the Spiral game scene from code and plays it through text commands.
 * Start registers Build under the scene name Spiral, loads that scene and steps the engine once.
 * Build creates every object, wires components by field name and fills the static fields that Do
 * and Screen read. Main then reads one command per line and hands it to Do, which acts and steps
 * the engine. After each command it prints the one-line summary that Screen builds.
 */
using System;
using System.Linq;
using TalroDor.ab;
using TalroDor.Spiral;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// This is the vertical drop of one full turn of track. MakeTrack spaces its floors by
    /// PlyHeight / Floors, and Ahead uses the same ratio to turn heights into floor counts.
    /// </summary>
    const float PlyHeight = 3.83f;
    const int Floors = 12;

    /// <summary>
    /// These are set only by Build, so Do and Screen need Build to have run first.
    /// </summary>
    public static Character ball;
    public static Controller controller;
    public static Text scoreText;
    public static Text gaugeText;
    public static Camera view;
    public static StartGamePopup startPopup;
    public static ContinuePopup continuePopup;
    public static RestartPopup restartPopup;
    public static Button restartButton;
    public static OpenMoreGames moreGames;

    public static void Main()
    {
        Start();
        string line;
        // The loop ends when stdin closes and ReadLine gives null. A blank line still goes through
        // Do, which then only steps once.
        while ((line = Console.ReadLine()) != null)
        {
            Do(line.Trim());
            Console.WriteLine(Screen());
        }
    }

    public static void Start()
    {
        Engine.Register("Spiral", Build);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Spiral");
        Engine.Step();
    }

    /// <summary>
    /// Dispatches on the first word. A popup command acts only while that popup is active. For an
    /// inactive popup or an unknown word nothing happens, but the engine is still stepped once at
    /// the end.
    /// </summary>
    public static void Do(string command)
    {
        string[] words = command.Split(' ');
        if (words[0] == "wait")
        {
            // The count goes straight to Engine.Step, and this branch returns early, so it skips
            // the single step that other commands end with. A missing count throws
            // IndexOutOfRangeException, and a non-numeric one throws FormatException.
            Engine.Step(int.Parse(words[1]));
            return;
        }
        if (words[0] == "tap")
        {
            Engine.Tap();
        }
        else if (words[0] == "play" && startPopup.gameObject.activeSelf)
        {
            startPopup.OnPlayButtonPressed();
        }
        else if (words[0] == "sound" && startPopup.gameObject.activeSelf)
        {
            startPopup.OnSoundButtonPressed();
        }
        else if (words[0] == "ad" && continuePopup.gameObject.activeSelf)
        {
            continuePopup.OnAdRewardButtonPressed();
        }
        else if (words[0] == "restart" && continuePopup.gameObject.activeSelf && restartButton.interactable)
        {
            continuePopup.OnRestartButtonPressed();
        }
        else if (words[0] == "restart" && restartPopup.gameObject.activeSelf)
        {
            restartPopup.EndPopup();
        }
        else if (words[0] == "more")
        {
            moreGames.OnClicked();
        }
        Engine.Step();
    }

    /// <summary>
    /// Fields are joined with " | ": the ball height to two decimals, names of active Popups, every
    /// active Text, names of sprites on active Images, the stored level, and the nearest obstacle
    /// below. FindObjectsOfType skips inactive objects, so hidden popups and unused spikes or holes
    /// are left out.
    /// </summary>
    public static string Screen()
    {
        (Obstacle next, float floors) = Ahead();
        return "height " + ball.transform.position.y.ToString("0.00")
            + " | popup " + string.Join(",", Object.FindObjectsOfType<Popup>().Select(p => p.gameObject.name))
            + " | texts " + string.Join(", ", Object.FindObjectsOfType<Text>().Select(t => t.text))
            + string.Concat(Object.FindObjectsOfType<Image>().Where(i => i.sprite != null).Select(i => " | " + i.sprite.name))
            + " | level " + PlayerPrefs.GetInt(Consts.PLAYERPREF_CURRENT_LEVEL)
            + (next == null ? "" : " | next " + next.obstacleType + " in " + floors.ToString("0.0") + " floors");
    }

    /// <summary>
    /// Subtracts the 0.38 that Build adds to the start above the track end, so heights are measured
    /// from floor level. Each obstacle's parent floor becomes a count of floors below; for example,
    /// a floor 1.915 lower gives 1.915 * 12 / 3.83 = 6.0. Obstacles above are dropped and the
    /// smallest distance wins. With none left, FirstOrDefault gives (null, 0), which Screen shows
    /// as no next.
    /// </summary>
    public static (Obstacle, float) Ahead()
    {
        float height = ball.transform.position.y - 0.38f;
        return Object.FindObjectsOfType<Obstacle>()
            .Select(o => (o, (height - o.transform.parent.position.y) * Floors / PlyHeight))
            .Where(a => a.Item2 >= 0f).OrderBy(a => a.Item2).FirstOrDefault();
    }

    /// <summary>
    /// Creates a named object with the given tag and parent at zero local position. Activation is
    /// set last, so callers can create hidden objects such as popups and obstacles.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// fields are name/value pairs applied in order through Engine.Set, e.g. ("radius", 0.35f,
    /// "center", v). An odd count throws at fields[i + 1], and a non-string name throws on the
    /// cast.
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            Engine.Set(c, (string)fields[i], fields[i + 1]);
        }
        return c;
    }

    static T Child<T>(string name, Transform parent, params object[] fields) where T : Component, new()
    {
        return Add<T>(Make(name, parent), fields);
    }

    /// <summary>
    /// The obstacle tag makes GameManager route the ball's triggers here to OnObstacle. The
    /// collider sits height above the floor origin. The object is hidden by default, so
    /// TrackFloor.SetObstacle decides which obstacle shows.
    /// </summary>
    static GameObject MakeObstacle(string name, Transform parent, FloorObstacleType type, float radius, float height, bool active = false)
    {
        GameObject go = Make(name, parent, Consts.TAG_OBSTACLE, active);
        Add<Obstacle>(go, "obstacleType", type);
        Add<Collider>(go, "radius", radius, "center", new Vector3(0f, height, 0f));
        return go;
    }

    static Track MakeTrack()
    {
        GameObject track = Make("track");
        Add<PooledObject>(track);
        var floors = new System.Collections.Generic.List<TrackFloor>();
        for (int i = 0; i < Floors; i++)
        {
            // Floors go round a circle of radius 3, 30 degrees apart, each one PlyHeight / 12
            // lower, so one track is one full turn. For example, i = 3 gives angle π/2 and about
            // (0, -0.9575, 3). The last floor, i = 11, is the lowest, and GetEndPosition returns
            // it.
            double angle = i * 2 * Math.PI / Floors;
            GameObject floor = Make("floor", track.transform);
            floor.transform.localPosition = new Vector3(3f * (float)Math.Cos(angle), -PlyHeight * i / Floors, 3f * (float)Math.Sin(angle));
            floors.Add(Add<TrackFloor>(floor, "piece", Child<MeshRenderer>("piece", floor.transform),
                "spikes", MakeObstacle("spikes", floor.transform, FloorObstacleType.Spikes, 0.35f, 0.2f),
                "hole", MakeObstacle("hole", floor.transform, FloorObstacleType.Hole, 0.35f, 0.2f)));
        }
        return Add<Track>(track, "floors", floors);
    }

    /// <summary>
    /// Marks the component's object as a prefab through Engine and returns the component, so it can
    /// be used inline as a field value.
    /// </summary>
    static T Prefab<T>(T c) where T : Component
    {
        Engine.Prefab(c.gameObject);
        return c;
    }

    static void Build()
    {
        // The default track is a live object. A second track built the same way becomes the prefab
        // for the track pool.
        Track defaultTrack = MakeTrack();
        // The wall template gets PooledObject because ObjectPool.GetObject reads that component to
        // record the owning pool.
        GameObject wall = MakeObstacle("wall", null, FloorObstacleType.Wall, 0.8f, 0.8f, true);
        Add<PooledObject>(wall);
        Engine.Prefab(wall);
        GameObject levelEnd = Make("levelEnd", null, Consts.TAG_LEVELEND);
        Add<Collider>(levelEnd);

        GameObject pools = Make("pools");
        Add<GamePools>(pools, "trackPool", Child<ObjectPool>("trackPool", pools.transform, "prefab", Prefab(MakeTrack()).gameObject),
            "obstacleMovePool", Child<ObjectPool>("wallPool", pools.transform, "prefab", wall));

        // The ball starts 0.38 above the lowest floor of the default track, and Ahead subtracts
        // the same 0.38.
        Vector3 start = defaultTrack.GetEndPosition() + new Vector3(0f, 0.38f, -0.1568625f);
        GameObject backgrounds = Make("background");
        MeshRenderer current = Child<MeshRenderer>("current", backgrounds.transform);
        MeshRenderer next = Child<MeshRenderer>("next", backgrounds.transform);
        foreach (MeshRenderer section in new[] { current, next })
        {
            Add<Collider>(section.gameObject, "radius", 10f);
        }
        current.gameObject.tag = Consts.TAG_BACKGROUND_CURRENT;
        next.gameObject.tag = Consts.TAG_BACKGROUND_NEXT;
        current.transform.position = new Vector3(0f, start.y, 0f);
        // The next section starts 20 below the current one, the same spacing as
        // BackgroundManager's default height, which it keeps when it leapfrogs them.
        next.transform.position = new Vector3(0f, start.y - 20f, 0f);
        BackgroundManager background = Add<BackgroundManager>(backgrounds, "sections", new[] { current, next });
        // The levelEnd object, with its particle system, is marked a prefab and passed to
        // LevelManager as levelReward.
        Add<LevelManager>(Make("level"), "backgroundManager", background, "defaultTrack", defaultTrack,
            "gamePools", pools.GetComponent<GamePools>(), "levelReward", Prefab(Add<ParticleSystem>(levelEnd)));

        ball = Add<Character>(Make("ball"), "endScale", new Vector3(1f, 1f, 1f));
        ball.transform.position = start;
        GameObject body = Make("controller", ball.transform);
        Add<MeshRenderer>(body);
        Add<Collider>(body, "radius", 0.25f);
        GameObject explosion = Make("explosion");
        Add<ParticleSystem>(explosion);
        Engine.Prefab(explosion);
        Program.controller = Add<Controller>(body, "explosionPrefab", explosion, "meshRenderer", body.GetComponent<MeshRenderer>(),
            "bootCap", Child<ParticleSystem>("bootCap", body.transform), "startInside", Child<ParticleSystem>("startInside", body.transform),
            "startOutSide", Child<ParticleSystem>("startOutSide", body.transform), "bootCapBomb", Child<ParticleSystem>("bootCapBomb", body.transform),
            "trail", Child<ParticleSystem>("trail", body.transform));
        // The ball and its controller refer to each other, so the ball's controller field is set
        // only once the controller exists.
        Engine.Set(ball, "controller", Program.controller);

        view = Add<Camera>(Make("camera"));
        // The camera starts 1 above and 10 behind the ball, and CameraFollow is given the ball's
        // transform to follow.
        view.transform.position = start + new Vector3(0f, 1f, -10f);
        Add<CameraFollow>(view.gameObject, "transformToFollow", ball.transform);

        GameObject sound = Make("sound");
        Add<SoundManager>(sound, "onJumpSource", Child<AudioSource>("jump", sound.transform),
            "explosionSource", Child<AudioSource>("explosion", sound.transform), "onScoreSource", Child<AudioSource>("score", sound.transform));
        Add<ParticleManager>(Make("particles"), "boomPrefab", Prefab(Add<ParticleSystem>(Make("boom"))));
        Add<Timer>(Make("timer"));
        Add<AdManager>(Make("ads"));

        scoreText = Child<Text>("score", null, "text", "0");
        GameObject popup = Make("start");
        startPopup = Add<StartGamePopup>(popup, "clickText", Child<Text>("tap", popup.transform, "text", "TAP TO PLAY"),
            "soundImage", Child<Image>("soundIcon", popup.transform), "soundOn", new Sprite { name = "sound on" }, "sound", new Sprite { name = "sound off" });
        // Only the start popup is active at first. The continue and restart popups start hidden,
        // so Do's popup commands reach only the start popup until GameManager shows another.
        popup = Make("continue", null, "Untagged", false);
        restartButton = Child<Button>("restart", popup.transform);
        continuePopup = Add<ContinuePopup>(popup, "bestScoreText", Child<Text>("best", popup.transform),
            "describeText", Child<Text>("describe", popup.transform, "text", "CONTINUE?"), "FillImage", Child<Image>("fill", popup.transform),
            "continueButton", Make("continueButton").AddComponent<RectTransform>(), "maskImage", Make("mask", popup.transform), "restartButton", restartButton);
        popup = Make("restart", null, "Untagged", false);
        restartPopup = Add<RestartPopup>(popup, "describeText", Child<Text>("describe", popup.transform, "text", "TAP TO RESTART"),
            "bestScoreTxt", Child<Text>("best", popup.transform));

        GameObject marks = Make("marks");
        // gaugeText is assigned inside the field list and is the Text that MarkTextManager writes
        // percentages into.
        MarkManager markManager = Add<MarkManager>(marks, "markRectTransform", marks.AddComponent<RectTransform>(),
            "noniusRT", Make("nonius").AddComponent<RectTransform>(), "markText", Child<MarkTextManager>("gauge", marks.transform, "text", gaugeText = Child<Text>("percent", marks.transform, "text", "0%")));
        moreGames = Add<OpenMoreGames>(Make("more"));
        // GameManager is added last, after every object it is given exists.
        Add<GameManager>(Make("game"), "character", ball, "controller", Program.controller, "continuePopup", continuePopup,
            "restartPopup", restartPopup, "markManager", markManager, "scoreText", scoreText);
    }
}

// Plays Unity's part: builds the objects a scene would hold, with their serialized fields set as the scene
// sets them (blank placeholder sprites and clips), runs their lifecycle through the stand-in in stubs/, and
// then does what a player would. Usage: dotnet run --project example -- [save-folder]
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the objects the scene builds so that Main and the tests can read what the scripts did to
/// them.
/// </summary>
public class Scene
{
    public GameObject rateButton, loadingScreen, finger;
    public GameObject[] tutorial;
    public Text playerName, prize, cost, goals, wins;
    public Image top, progress;
    public Transform[] jornadas;
    public DataSaver saver;
    public GameSystem gameSystem;
    public OpenSobreScript sobre;
    public TournamentController tournament;
    public PanelNextMatch panel;
    public ParticlePool particles;
    public ParticleSystem[] sparks;
    public OpenUrl link;

    public static GameObject Obj(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    // Adds a component with its serialized fields, given as name and value pairs.
    public static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        // Fields come in name and value pairs, so an odd count throws IndexOutOfRangeException on
        // the last name, and a name that is not a string fails the cast.
        for (int i = 0; i < fields.Length; i += 2) Host.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    /// <summary>
    /// A sprite carrying only a name, so the output shows which sprite a script assigned.
    /// </summary>
    static Sprite Blank(string name) { return new Sprite { name = name }; }

    /// <summary>
    /// Callers run Host.Step(0) after this before reading any state the scripts set at start-up.
    /// </summary>
    public static Scene Load()
    {
        Scene s = new Scene();
        Host.Load(() =>
        {
            GameObject topBar = Obj("Canvas-TopBar");
            s.playerName = Add<Text>(Obj("PlayerName", topBar));
            s.rateButton = Obj("RateButton", topBar);
            Add<TopBarScript>(topBar, "playerName", s.playerName);
            Add<RateUIManager>(topBar, "rateButton", s.rateButton);

            GameObject main = Obj("Canvas-Main");
            s.loadingScreen = Obj("LoadingScreen", main);
            s.gameSystem = Add<GameSystem>(main, "loadingScreen", s.loadingScreen);

            Add<MultiplayerParams>(Obj("MultiplayerParams"));
            GameObject sfx = Obj("SFX");
            // Clip 0 plays for PACKOPEN and clip 1 for PACKANIMATION.
            Add<SFX>(sfx, "source", Add<AudioSource>(sfx), "clips", new[] { new AudioClip { name = "pack-open" }, new AudioClip { name = "pack-animation" } });
            s.saver = Add<DataSaver>(Obj("DataSaver"));

            GameObject tutorial = Obj("Tutorial");
            s.tutorial = new[] { Obj("Tutorial-OpenPack", tutorial), Obj("Tutorial-Collection", tutorial) };
            // Exactly one tutorial step must start active, because Main picks the shown step with
            // Single.
            s.tutorial[1].SetActive(false);
            TutorialSetups tutScript = Add<TutorialSetups>(tutorial, "steps", s.tutorial);

            GameObject pack = Obj("Sobre");
            s.top = Add<Image>(Obj("SobreTop", pack));
            Add<Animation>(s.top.gameObject);
            s.finger = Obj("TutFinger", pack);
            // Four tops: the pack shows sobre-top-0 before any tap and sobre-top-3 after three
            // taps.
            s.sobre = Add<OpenSobreScript>(pack, "TopStepsSprites", Enumerable.Range(0, 4).Select(i => Blank("sobre-top-" + i)).ToArray(),
                "TopPart", s.top, "TutFinger", Add<Image>(s.finger), "TopBarAnimator", Add<Animator>(topBar), "tutScript", tutScript);

            GameObject card = Obj("OnlineMode");
            s.prize = Add<Text>(Obj("Prize", card));
            s.cost = Add<Text>(Obj("Cost", card));
            s.goals = Add<Text>(Obj("Goals", card));
            s.wins = Add<Text>(Obj("Wins", card));
            s.progress = Add<Image>(Obj("Progress", card));
            // reqVictories must not be 0, since OnlineSetup divides by it on start-up and throws
            // DivideByZeroException otherwise.
            Add<OnlineSetup>(card, "modeNumber", 1, "cost", 500, "prize", 1500, "goals", 3, "reqVictories", 3,
                "prizeText", s.prize, "costText", s.cost, "goalsText", s.goals, "reqVictoriesText", s.wins, "progressFiller", s.progress);

            // Eight groups of four chapas: group A holds chapas 0 to 3, B 4 to 7 and so on.
            DataMundial mundial = new DataMundial();
            // Group g holds keys 4g to 4g+3, so B holds 4 to 7. Each key is also an index into
            // ChapasArray, so key 5 shows chapa-5.
            TeamInfo[][] groups = Enumerable.Range(0, 8).Select(g => Enumerable.Range(4 * g, 4).Select(k => new TeamInfo { key = k }).ToArray()).ToArray();
            mundial.A = groups[0]; mundial.B = groups[1]; mundial.C = groups[2]; mundial.D = groups[3];
            mundial.E = groups[4]; mundial.F = groups[5]; mundial.G = groups[6]; mundial.H = groups[7];
            // Entry i reads "i/8-i%8", so entry 6 is "0-6" and entry 9 is "1-1".
            mundial.PlayerGroupResults = Enumerable.Range(0, 48).Select(i => i / 8 + "-" + i % 8).ToArray();
            Add<GameManager>(Obj("GameManager"), "dataMundial", mundial);
            s.tournament = Add<TournamentController>(Obj("Tournament"), "jornada", 1, "ChapasControl",
                new ChapasControl { ChapasArray = Enumerable.Range(0, 32).Select(i => new Chapa { _Design = new ChapaDesign { sprite = Blank("chapa-" + i) } }).ToArray() });

            // Each round: a title, then chapa, label, chapa for the first pairing and the same for the second.
            GameObject panel = Obj("PanelNextMatch");
            // The panel reads slots by child index, so the creation order matters: 0 is the title,
            // 2 and 5 are the Text labels, and 1, 3, 4 and 6 are the chapa images.
            s.jornadas = Enumerable.Range(1, 3).Select(r =>
            {
                GameObject round = Obj("Jornada" + r, panel);
                Add<Text>(Obj("Title", round)).text = "Round " + r;
                for (int i = 1; i < 7; i++)
                {
                    GameObject child = Obj("Slot" + i, round);
                    if (i == 2 || i == 5) Add<Text>(child);
                    else Add<Image>(child);
                }
                return round.transform;
            }).ToArray();
            s.panel = Add<PanelNextMatch>(panel, "jornada1", s.jornadas[0], "jornada2", s.jornadas[1], "jornada3", s.jornadas[2],
                "tC", s.tournament, "scrollPartidos", Add<ScrollRect>(panel));

            GameObject pool = Obj("Particles");
            // Two sparks make a pool of two. A third spark asked for while both are busy is
            // dropped.
            s.sparks = new[] { Add<ParticleSystem>(Obj("Spark0", pool)), Add<ParticleSystem>(Obj("Spark1", pool)) };
            s.particles = Add<ParticlePool>(pool, "sparks", s.sparks, "victory", Add<ParticleSystem>(Obj("Victory", pool)));

            s.link = Add<OpenUrl>(Obj("Link"), "url", "https://example.org/");
        });
        return s;
    }

    static void Main(string[] args)
    {
        // This must be set before Load, because start-up reads and writes the save in this folder.
        if (args.Length > 0) Application.persistentDataPath = args[0];
        Console.WriteLine("Save folder: " + Application.persistentDataPath);
        Scene s = Load();
        Host.Step(0);
        PlayerData player = MultiplayerParams.Instance.localPlayer;
        Console.WriteLine("[start] top bar: " + s.playerName.text + ", coins: " + player.GetPlayerCoins() + ", rate button shown: " + s.rateButton.activeInHierarchy
            + ", loading screen shown: " + s.loadingScreen.activeInHierarchy + ", first session: " + MultiplayerParams.Instance.IsFirstSession());
        Console.WriteLine("[online mode] prize " + s.prize.text + ", cost " + s.cost.text + ", " + s.goals.text + ", wins " + s.wins.text + ", fill " + s.progress.fillAmount);
        // This stands for Tapdaq's config callback arriving, which makes Tapdaq load its more-apps
        // placement.
        Tapdaq.TDCallbacks.ConfigArrives();

        // Taps have to come in order 0, 1, 2, because a tap out of order leaves the pack as it is.
        for (int step = 0; step < 3; step++)
        {
            s.sobre.StepUp(step);
            Console.WriteLine("[tap " + step + "] pack top: " + s.top.sprite.name + ", finger shown: " + s.finger.activeInHierarchy
                + ", tutorial step shown: " + s.tutorial.Single(t => t.activeInHierarchy).name);
        }

        // The round must be set before ActuPanel, which reads it to fill past results and to place
        // the scroll.
        s.tournament.jornada = 2;
        s.panel.ActuPanel(Singleton<GameManager>.Instance.dataMundial.B);
        Console.WriteLine("[group B, round 2] scroll: " + s.panel.scrollPartidos.horizontalNormalizedPosition);
        foreach (Transform round in s.jornadas)
        {
            Console.WriteLine("  " + round.GetChild(0).GetComponent<Text>().text + ": "
                + round.GetChild(1).GetComponent<Image>().sprite.name + " " + round.GetChild(2).GetComponent<Text>().text + " " + round.GetChild(3).GetComponent<Image>().sprite.name + ", "
                + round.GetChild(4).GetComponent<Image>().sprite.name + " " + round.GetChild(5).GetComponent<Text>().text + " " + round.GetChild(6).GetComponent<Image>().sprite.name);
        }

        // These two sparks fill both slots of the pool.
        s.particles.ActivateSpark(new Vector3(1, 2, 0));
        s.particles.ActivateSpark(new Vector3(-1, 0, 0));
        s.particles.Victory();
        // This lets the sparks and the victory effect run.
        Host.Step(0.1f);
        s.link.Open();
        s.saver.SavePlayerData();
    }
}

/*
 * Drives the game's startup scene through xUnit facts and checks results through scene objects,
 * files in the save folder and lines written to the console. The constructor clears the shared
 * host, points the persistent data path at a new temporary folder, turns interstitial fill off and
 * redirects Console into a buffer, and Dispose undoes the redirect and clears the host again.
 * Start loads the scene and runs one zero-length step so that startup work has finished before any
 * assertion. Many assertions count how many log lines contain a fragment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using SaveGameFree;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep static singletons: one test at a time, each from an empty scene and a fresh save folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    /// <summary>
    /// Collects everything written to Console during one test, and Count reads it back.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Kept so that Dispose can put back the real writer after SetOut replaces it.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public GameTests()
    {
        Host.Clear();
        // A Guid-named folder for each test keeps one test's fixed-name save files out of the next
        // test.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "chapas-tests", Guid.NewGuid().ToString());
        Directory.CreateDirectory(Application.persistentDataPath);
        // Fill is off by default, and tests that need an interstitial to load set it themselves.
        InterstitialAd.fill = false;
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Host.Clear();
    }

    /// <summary>
    /// Gives the path the save library uses for a name, so tests can write, check or delete that
    /// file directly.
    /// </summary>
    static string SaveFile(string name) { return Saver.GetFilePath(name, PathType.PersistentDataPath); }

    static Scene Start()
    {
        Scene s = Scene.Load();
        // Without this zero step the scene would be inspected before its loading, saving and ad
        // setup run.
        Host.Step(0);
        return s;
    }

    /// <summary>
    /// Counts matching lines, not occurrences: with the log "a x\nb\nx x" and the fragment "x", the
    /// result is 2.
    /// </summary>
    int Count(string text) { return log.ToString().Split('\n').Count(l => l.Contains(text)); }

    /// <summary>
    /// Read on each use because tests replace localPlayer, and a later Start rebuilds the instance.
    /// </summary>
    static PlayerData Player { get { return MultiplayerParams.Instance.localPlayer; } }

    [Fact]
    public void StartUpWithoutSaveWritesOneAtOnceAndASecondDataSaverDestroysItself()
    {
        Scene s = Start();
        Assert.True(File.Exists(SaveFile("gamesave")));
        Assert.Equal("Player", s.playerName.text);
        Assert.True(s.rateButton.activeInHierarchy);
        Assert.False(s.loadingScreen.activeInHierarchy);
        Assert.True(MultiplayerParams.Instance.IsFirstSession());

        // After the step the second DataSaver compares equal to null, and the first one is still
        // Instance.
        DataSaver second = Scene.Add<DataSaver>(Scene.Obj("DataSaver"));
        Host.Step(0);
        Assert.True(second == null);
        Assert.Same(s.saver, DataSaver.Instance);
        // Both counts stay at 1, so the second saver started no second initialisation and made no
        // second load attempt.
        Assert.Equal(1, Count("MobileAds initialised"));
        Assert.Equal(1, Count("SaveFile not found"));
    }

    [Fact]
    public void StartUpLoadsASaveAndItsRateRecordOrMakesANewRecord()
    {
        // A rate record with rated true hides the rate button and means this is not the first
        // session.
        File.WriteAllText(SaveFile("gamesave"), "{\"playerName\":\"Ana\",\"money\":40,\"rate\":{\"date\":0,\"rated\":true}}");
        Scene s = Start();
        Assert.Equal("Ana", s.playerName.text);
        Assert.Equal(40, Player.GetPlayerCoins());
        Assert.False(s.rateButton.activeInHierarchy);
        Assert.False(MultiplayerParams.Instance.IsFirstSession());

        // Clear followed by Start acts as a relaunch in the same folder. This save has no rate
        // entry, so loading it must create a record with rated false.
        Host.Clear();
        File.WriteAllText(SaveFile("gamesave"), "{\"playerName\":\"Ana\"}");
        s = Start();
        Assert.False(DataSaver.Instance.rate.rated);
        Assert.True(s.rateButton.activeInHierarchy);
    }

    [Fact]
    public void StartUpMigratesTheOldSaveAndDeletesIt()
    {
        // The old format stores chapas as an index-to-count map. Migration turns it into a list up
        // to the highest index, so {"0":2,"3":1} becomes [2,0,0,1].
        File.WriteAllText(SaveFile("GEIMSEIF"), "{\"playerName\":\"Old\",\"money\":7,\"chapas\":{\"0\":2,\"3\":1},\"formations\":[true]}");
        Scene s = Start();
        Assert.False(File.Exists(SaveFile("GEIMSEIF")));
        Assert.Equal("Old", s.playerName.text);
        Player.GetAllChapas(out List<int> chapas);
        Assert.Equal(new[] { 2, 0, 0, 1 }, chapas);
        Assert.True(s.rateButton.activeInHierarchy);
        // The new save is written straight away, so the old file's data outlives the old file.
        Assert.Contains("\"Old\"", File.ReadAllText(SaveFile("gamesave")));
    }

    [Fact]
    public void ASavedPlayerIsLoadedBackByALaterStart()
    {
        Scene s = Start();
        // The values after the two lists come back in order as daily reward 4, last day 17,
        // mission 2, selected chapa 1 and selected formation 3.
        MultiplayerParams.Instance.localPlayer = new PlayerData("Ana", 300, new List<int> { 0, 2 }, new List<bool> { true, false }, 4, 17, 2, 1, 3);
        s.saver.SavePlayerData();

        Host.Clear();
        Start();
        Player.GetAllChapas(out List<int> chapas);
        Player.GetAllFormations(out List<bool> formations);
        Assert.Equal(new object[] { "Ana", 300, 4, 17, 2, 1, 3 }, new object[] { Player.GetPlayerName(), Player.GetPlayerCoins(),
            Player.GetCurrentDailyReward(), Player.GetLastDay(), Player.mission, Player.GetSelectedChapa(), Player.GetSelectedFormation() });
        Assert.Equal(new[] { 0, 2 }, chapas);
        Assert.Equal(new[] { true, false }, formations);
    }

    [Fact]
    public void DeleteSaveDataClearsProgressAndRewritesOnlyAnExistingSave()
    {
        Scene s = Start();
        MultiplayerParams.Instance.localPlayer = new PlayerData("Ana", 300, new List<int> { 1 }, new List<bool>(), 4, 17, 2, 1, 3);
        s.saver.SavePlayerData();
        // The name is kept while money drops to 0 and chapas become empty, and the existing file
        // is rewritten.
        s.saver.DeleteSaveData();
        NewPlayerSaveData saved = Saver.Load<NewPlayerSaveData>("gamesave", PathType.PersistentDataPath);
        Assert.Equal("Ana", saved.playerName);
        Assert.Equal(0, saved.money);
        Assert.Empty(saved.chapas);

        // Once the file is gone, DeleteSaveData must not create a new one.
        File.Delete(SaveFile("gamesave"));
        s.saver.DeleteSaveData();
        Assert.False(File.Exists(SaveFile("gamesave")));
    }

    [Fact]
    public void StartUpInterstitialNeedsThePrefAndFallsBackToHeyzapAfterFourFailures()
    {
        // Without the DataMundial pref, startup requests no interstitial, so no failure is logged.
        Start();
        Assert.Equal(0, Count("HandleOnAdFailedToLoad"));

        Host.Clear();
        PlayerPrefs.SetInt("DataMundial", 1);
        Scene s = Start();
        // With fill off, each request fails. After four failures a fallback fetch runs once, and
        // no ad is marked as being viewed.
        Assert.Equal(4, Count("HandleOnAdFailedToLoad: No fill"));
        Assert.Equal(1, Count("Heyzap fetches an interstitial"));
        Assert.False(s.gameSystem._viewingAd);
    }

    [Fact]
    public void ALoadedInterstitialIsShownThenTapdaqLoadsTheStartPlacement()
    {
        PlayerPrefs.SetInt("DataMundial", 1);
        // With fill on, the interstitial loads and is shown at once, and the start placement is
        // then loaded.
        InterstitialAd.fill = true;
        Scene s = Start();
        Assert.True(s.gameSystem._viewingAd);
        Assert.Equal(1, Count("Tapdaq loads interstitial start"));

        // Firing the config callback leads to exactly one more-apps load.
        Tapdaq.TDCallbacks.ConfigArrives();
        Assert.Equal(1, Count("Tapdaq loads more apps"));
    }

    [Fact]
    public void OnlineModeCardShowsItsNumbersAndThrowsWithoutRequiredVictories()
    {
        Scene s = Start();
        // N0 uses the current culture's group separator, so the expected strings are formatted the
        // same way. No wins yet gives 0/3 and a fill of 0.
        Assert.Equal(new[] { 1500.ToString("N0"), 500.ToString("N0"), "3 Goals", "0/3" }, new[] { s.prize.text, s.cost.text, s.goals.text, s.wins.text });
        Assert.Equal(0, s.progress.fillAmount);

        Text text = Scene.Add<Text>(Scene.Obj("Text"));
        // A bare card given only its four text fields throws DivideByZeroException on its first
        // step.
        Scene.Add<OnlineSetup>(Scene.Obj("Card"), "prizeText", text, "costText", text, "goalsText", text, "reqVictoriesText", text);
        Assert.Throws<DivideByZeroException>(() => Host.Step(0));
    }

    [Fact]
    public void PackOpensOnTapsInOrderAndAdvancesTheTutorialInTheFirstSessionOnly()
    {
        Scene s = Start();
        // Steps 1 and 2 come before step 0 here, so they leave frame 0 in place, and only the
        // expected next step advances the pack.
        s.sobre.StepUp(1);
        s.sobre.StepUp(2);
        Assert.Equal("sobre-top-0", s.top.sprite.name);
        for (int step = 0; step < 3; step++) s.sobre.StepUp(step);
        // Repeating the last step after the pack is open changes nothing and plays no fourth
        // sound.
        s.sobre.StepUp(2);
        Assert.Equal("sobre-top-3", s.top.sprite.name);
        Assert.Equal(3, Count("SFX plays pack-open"));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Count("pack-animation"), Count("SobreTop animation plays"), Count("Canvas-TopBar animator trigger Sobre") });
        Assert.False(s.finger.activeInHierarchy);
        Assert.True(s.tutorial[1].activeInHierarchy);

        // Toggling the pack off and on resets it to frame 0 and shows the finger again.
        s.sobre.gameObject.SetActive(false);
        s.sobre.gameObject.SetActive(true);
        Assert.Equal("sobre-top-0", s.top.sprite.name);
        Assert.True(s.finger.activeInHierarchy);

        Host.Clear();
        s = Start();
        // The save written by the first start makes this a later session, so opening the pack
        // shows tutorial[0] instead of tutorial[1].
        for (int step = 0; step < 3; step++) s.sobre.StepUp(step);
        Assert.True(s.tutorial[0].activeInHierarchy);
    }

    [Fact]
    public void UntappedPackOpensItselfAfterSixSeconds()
    {
        Scene s = Start();
        // At 5.9 s the pack has not moved. The next 0.5 s passes six seconds, and the pack opens
        // fully and hides the finger.
        Host.Step(5.9f);
        Assert.Equal("sobre-top-0", s.top.sprite.name);
        Host.Step(0.5f);
        Assert.Equal("sobre-top-3", s.top.sprite.name);
        Assert.False(s.finger.activeInHierarchy);
    }

    [Fact]
    public void OpenHandsTheUrlToThePlatform()
    {
        Start().link.Open();
        Assert.Equal(1, Count("OpenURL: https://example.org/"));
    }

    [Fact]
    public void NextMatchPanelShowsTheGroupsPairingsAndItsOwnResultsForPassedRounds()
    {
        Scene s = Start();
        DataMundial mundial = Singleton<GameManager>.Instance.dataMundial;
        // Each round row holds children in threes from index 1: index 2 of each three (child % 3
        // == 2) is a result Text, and the others are Images named after chapas.
        string Slot(int round, int child) => child % 3 == 2 ? s.jornadas[round].GetChild(child).GetComponent<Text>().text : s.jornadas[round].GetChild(child).GetComponent<Image>().sprite.name;

        s.panel.ActuPanel(mundial.B);
        Assert.Equal(0, s.panel.scrollPartidos.horizontalNormalizedPosition);
        // Round 0 pairs 4 with 5 and 6 with 7. Rounds 1 and 2 rotate the pairs to 4-6/5-7 and then
        // 4-7/5-6.
        Assert.Equal(new[] { "chapa-4", "VS.", "chapa-5", "chapa-6", "VS.", "chapa-7" }, Enumerable.Range(1, 6).Select(c => Slot(0, c)));
        Assert.Equal(new[] { "chapa-4", "chapa-6", "chapa-5", "chapa-7" }, new[] { 1, 3, 4, 6 }.Select(c => Slot(1, c)));
        Assert.Equal(new[] { "chapa-4", "chapa-7", "chapa-5", "chapa-6" }, new[] { 1, 3, 4, 6 }.Select(c => Slot(2, c)));

        // At jornada 3 all three rounds have passed, so the scroll moves to its end and the result
        // slots are filled in.
        s.tournament.jornada = 3;
        s.panel.ActuPanel(mundial.B);
        Assert.Equal(1, s.panel.scrollPartidos.horizontalNormalizedPosition);
        // The shown results start at offset 6 in PlayerGroupResults. Only four are used, and the
        // last round's two slots still read "VS.".
        Assert.Equal(mundial.PlayerGroupResults.Skip(6).Take(4).Append("VS.").Append("VS."),
            new[] { Slot(0, 2), Slot(0, 5), Slot(1, 2), Slot(1, 5), Slot(2, 2), Slot(2, 5) });
    }

    [Fact]
    public void SparksAreDroppedWhenAllAreBusyAndTheOneFreedIsReused()
    {
        Scene s = Start();
        Vector3 a = new Vector3(1, 0, 0), b = new Vector3(2, 0, 0), c = new Vector3(3, 0, 0);
        // The pool holds two sparks. When both are busy, a call is ignored, so c is dropped.
        s.particles.ActivateSpark(a);
        Host.Step(0.05f);
        s.particles.ActivateSpark(b);
        s.particles.ActivateSpark(c);
        Assert.Equal(new[] { a, b }, s.sparks.Select(p => p.transform.position));

        // By now a's spark has freed while b's is still busy, so c reuses the first slot, making
        // three "plays at" lines in all.
        Host.Step(0.05f);
        s.particles.ActivateSpark(c);
        Assert.Equal(new[] { c, b }, s.sparks.Select(p => p.transform.position));
        Assert.Equal(3, Count("plays at"));

        s.particles.Victory();
        Assert.True(s.particles.victory.isPlaying);
    }
}

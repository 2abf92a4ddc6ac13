/*
 * Keeps one persistent object that loads the player's progress at startup, writes it back on
 * request and drives a startup interstitial ad. Awake sets up the singleton, the ad SDKs and the
 * Saver callbacks. Start then does one of three things: it migrates a file in the old
 * PlayerSaveData format, loads the current NewPlayerSaveData file, or writes a first save. Only
 * after that does it refresh the top bar and hide the loading screen. Saving copies the player
 * into playerSaveData, whose setters read MultiplayerParams and DataSaver.Instance.rate.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using SaveGameFree;
using UnityEngine;
using System;
using System.IO;

public class DataSaver : MonoBehaviour
{
	
	/// <summary>
	/// Buffer that SavePlayerData fills and hands to Saver.Save; Start creates it before any save,
	/// since SavePlayerData writes into it without a null check.
	/// </summary>
	public NewPlayerSaveData playerSaveData;
    private static DataSaver _instance;

    public static DataSaver Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Save names passed to Saver.GetFilePath and Saver.Load: filename holds the NewPlayerSaveData
    /// format, oldFileName the PlayerSaveData format that Start migrates and deletes.
    /// </summary>
    private string filename = "gamesave", oldFileName = "GEIMSEIF";

	/// <summary>
	/// Set true in Awake and cleared once the interstitial loads or opens.
	/// </summary>
	public bool _mustShowAd;

	/// <summary>
	/// Rate state written into each save through NewPlayerSaveData.SetRate; Start assigns it on
	/// every path before its first SavePlayerData call.
	/// </summary>
	public RateManager rate;

	private InterstitialAd interstitial;

	private int adMobFetchCounter;



    void Awake()
    {
	    // Only the first instance initialises the ad SDKs and subscribes to Saver events; a later
	    // copy destroys its own GameObject, so the kept instance stays the only one.
	    if (_instance == null)
	    {
		    adMobFetchCounter = 0;
		    MobileAds.Initialize ("YOUR_ADMOB_APP_ID");
		    Tapdaq.AdManager.Init();

		    _mustShowAd = true;
		    _instance = this;
		    DontDestroyOnLoad (gameObject);
		    Saver.OnSaved += OnSavedData;
		    Saver.OnLoaded += OnLoadedData;
		    Tapdaq.TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
		    Saver.InitializeDefault();
	    }
	    else if (_instance != this)
	    {
		    Destroy (gameObject);
	    }
    }

	private void OnDisable()
	{
		Saver.OnSaved -= OnSavedData;
		Saver.OnLoaded -= OnLoadedData;
		Tapdaq.TDCallbacks.TapdaqConfigLoaded -= OnTapdaqConfigLoaded;
	}

	private void OnTapdaqConfigLoaded()
	{
		Debug.Log("Tapdaq loaded");
		// More-apps content is loaded only when IsInitialised reports true; otherwise the event is
		// just logged.
		if (Tapdaq.AdManager.IsInitialised ()){
			Tapdaq.AdManager.LoadMoreApps ();
			Debug.Log("Tapdaq Initialized");
		}
		else
			Debug.Log("Tapdaq not initialized");
	}

    void Start()
    {
	    Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 1);

	    playerSaveData = new NewPlayerSaveData();

	    string oldFilePath = Saver.GetFilePath(oldFileName, PathType.PersistentDataPath);
	    // A file under the old name is read into the player once, written to the new save, then
	    // deleted, so the migration runs only on the first launch after it appears. The rate record
	    // starts fresh because the old format has no rate field.
	    if (File.Exists(oldFilePath))
	    {
		    // Load
		    PlayerSaveData oldData = Saver.Load<PlayerSaveData>(oldFileName,PathType.PersistentDataPath);
		    MultiplayerParams.Instance.LoadLocalPlayer(oldData);

		    // Rate must exist before SavePlayerData, because SetRate copies
		    // DataSaver.Instance.rate into the save.
		    rate = new RateManager(DateTime.UtcNow, false, false);
		    SavePlayerData(ref MultiplayerParams.Instance.localPlayer);

		    Debug.Log("Deleting Old DataSave...");
		    File.Delete(oldFilePath);
	    }
	    else
	    {
		    string filePath = Saver.GetFilePath(filename,PathType.PersistentDataPath);

		    if (File.Exists(filePath))
		    {
			    // Load
			    playerSaveData = Saver.Load<NewPlayerSaveData>(filename,PathType.PersistentDataPath);
			    MultiplayerParams.Instance.LoadLocalPlayer(playerSaveData);
			    // Saves written without a rate field load with rate null, so a fresh rate starting
			    // now is used instead.
			    if (playerSaveData.rate != null)
			    {
				    Debug.Log("Rate loaded");
				    rate = playerSaveData.rate.ToRateManager();
			    }
			    else
			    {
				    rate = new RateManager(DateTime.UtcNow, false, false);
			    }

		    }
		    else
		    {
			    Debug.Log("SaveFile not found");

			    rate = new RateManager(DateTime.UtcNow, false, false);

			    // Writes a first save from the local player's current state, so the next launch
			    // takes the load branch.
			    SavePlayerData(ref MultiplayerParams.Instance.localPlayer);
		    }
	    }

	    TopBarScript.instance.UpdatePlayerName();
	    GameObject.Find("Canvas-TopBar").GetComponent<RateUIManager>().SetRate();
	    GameObject.Find("Canvas-Main").GetComponent<GameSystem>().HideLoadingScreen();

		// The interstitial is requested only when the DataMundial key exists in PlayerPrefs;
		// otherwise interstitial stays null and no ad handler is subscribed.
		if (PlayerPrefs.HasKey ("DataMundial")) {
			interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_ID");
			interstitial.OnAdLoaded += HandleOnAdLoaded;
			interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
			interstitial.OnAdOpening += HandleOnAdOpened;
			interstitial.OnAdClosed += HandleOnAdClosed;

			AdRequest request = new AdRequest.Builder().Build();
			interstitial.LoadAd(request);

		}

	    // The loaded copy is no longer needed: SavePlayerData refills every field except
	    // _loggedwithfb from the local player and rate on each save.
	    playerSaveData = new NewPlayerSaveData();
    }

	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		_mustShowAd = false;
		print("HandleAdLoaded event received");
		interstitial.Show();
	}

	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleOnAdFailedToLoad: " + args.Message);

		// The counter starts at 0, so failures one to three each trigger a reload and the fourth
		// gives up. At most four load attempts are made before falling back to a Heyzap
		// interstitial fetch.
		if (adMobFetchCounter < 3) 
		{
			adMobFetchCounter++;
			AdRequest request = new AdRequest.Builder().Build();
			interstitial.LoadAd(request);

		} 
		else
		{
			// Handlers are removed before Destroy so the destroyed ad no longer calls back into
			// this component.
			interstitial.OnAdLoaded -= HandleOnAdLoaded;
			interstitial.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
			interstitial.OnAdOpening -= HandleOnAdOpened;
			interstitial.OnAdClosed -= HandleOnAdClosed;
			interstitial.Destroy ();

			Heyzap.HZInterstitialAd.Fetch ();
		
		}
	}

	public void HandleOnAdOpened(object sender, EventArgs args)
	{
		print("HandleOnAdOpened");
		_mustShowAd = false;
		GameObject.Find("Canvas-Main").GetComponent<GameSystem>()._viewingAd = true;
	}

	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		print("HandleOnAdClosed");
		interstitial.OnAdLoaded -= HandleOnAdLoaded;
		interstitial.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
		interstitial.OnAdOpening -= HandleOnAdOpened;
		interstitial.OnAdClosed -= HandleOnAdClosed;
		interstitial.Destroy ();

		// After the AdMob ad closes, the next interstitial is requested through GameSystem with
		// "start".
		GameObject.Find("Canvas-Main").GetComponent<GameSystem>().LoadTapDaqInterstitial("start");
	}

    void OnSavedData(object obj)
    {
        Debug.Log("Saved successfully: " + obj);
    }

    void OnLoadedData(object obj)
    {
        Debug.Log("Loaded Successfully: " + obj);
    }

    public bool SavePlayerData()
    {
        return SavePlayerData(ref MultiplayerParams.Instance.localPlayer);
    }

    /// <summary>
    /// Name, chapas and formations come from playerData, while money, daily reward, last day and
    /// mission come through the setters from MultiplayerParams.Instance.localPlayer. The selected
    /// chapa and formation go to PlayerPrefs instead of the file. Always returns true.
    /// </summary>
    public bool SavePlayerData(ref PlayerData playerData)
    {
        playerSaveData.SetMoney();
        playerSaveData.playerName = playerData.GetPlayerName();

        List<int> listachapas;
        playerData.GetAllChapas(out listachapas);
        playerSaveData.SetListaChapas(listachapas);

		List<bool> listaFormations;
		playerData.GetAllFormations (out listaFormations);
		playerSaveData.SetListaFormations (listaFormations);

		playerSaveData.SetDailyReward();
		playerSaveData.SetLastDay();

		playerSaveData.SetMissionProgress ();

		playerSaveData.SetRate();

        PlayerPrefs.SetInt("SelectedChapa", playerData.GetSelectedChapa());
		PlayerPrefs.SetInt("SelectedFormation", playerData.GetSelectedFormation());

        Saver.Save(playerSaveData,filename,PathType.PersistentDataPath);
        return true;
    }

    /// <summary>
    /// Progress is cleared in memory first; the file is overwritten with that cleared state only
    /// when a save already exists, so no file is created here.
    /// </summary>
    public void DeleteSaveData()
    {
        MultiplayerParams.Instance.localPlayer.DeleteAllProgress();
        var filePath = Saver.GetFilePath(filename, PathType.PersistentDataPath);
        if (File.Exists(filePath))
        {
            SavePlayerData(ref MultiplayerParams.Instance.localPlayer);
        }
    }
}

/// <summary>
/// Current save format: Saver.Load returns it in Start, and SavePlayerData fills it field by field
/// before each write.
/// </summary>
[Serializable]
public class NewPlayerSaveData
{
    public string playerName = string.Empty;
	public List<int> chapas;
	public List<bool> formations;

	public bool _loggedwithfb;

	public int dailyReward;
	public int lastDay;

    public int mission;
    public int money;

	public SerializableRateManager rate;

    public NewPlayerSaveData()
    {
        chapas = new List<int>();
		formations = new List<bool> ();
	    _loggedwithfb = false;
	    dailyReward = 0;
	    lastDay = 0;
	    mission = money = 0;
    }
    public NewPlayerSaveData(string name)
    {
        playerName = name;
        chapas = new List<int>();
		formations = new List<bool> ();
	    _loggedwithfb = false;
	    dailyReward = mission = money = 0;
    }

    public override string ToString()
    {
        return "Money: " + money;
    }

	public void SetListaChapas(List<int> listachapas)
	{
		this.chapas = new List<int>(listachapas);
	}

	public void SetListaFormations(List<bool> listaFormations)
	{
		this.formations = new List<bool> (listaFormations);
	}

	public void SetDailyReward(){
		dailyReward = MultiplayerParams.Instance.localPlayer.GetCurrentDailyReward ();
	}

	public void SetLastDay(){
		lastDay = MultiplayerParams.Instance.localPlayer.GetLastDay ();
	}

    public void SetMoney()
    {
        money = MultiplayerParams.Instance.localPlayer.GetPlayerCoins();
    }

    public void SetMissionProgress()
    {
        mission = MultiplayerParams.Instance.localPlayer.mission;
    }

	/// <summary>
	/// Reads the singleton's rate, so DataSaver.Instance and its rate must be set before a save.
	/// </summary>
	public void SetRate()
	{
		rate = new SerializableRateManager (DataSaver.Instance.rate);
	}
}

[Serializable]
public class PlayerSaveData
{
    public string playerName = string.Empty;
	public IntIntDictionary chapas;
	public List<bool> formations;

	public bool _loggedwithfb;

	public int dailyReward;
	public int lastDay;
	public List<bool> rewardsAvailable;

    public int mission;
    public int money;


    public PlayerSaveData()
    {
		chapas = new IntIntDictionary();
		formations = new List<bool> ();
	    _loggedwithfb = false;
	    dailyReward = 0;
	    lastDay = 0;
	    mission = money = 0;
		rewardsAvailable = new List<bool> ();
    }
    public PlayerSaveData(string name)
    {
        playerName = name;
		chapas = new IntIntDictionary();
		formations = new List<bool> ();
		rewardsAvailable = new List<bool>();
	    _loggedwithfb = false;
	    dailyReward = mission = money = 0;
    }

    public override string ToString()
    {
        return "Last day: " + lastDay;
    }

	/// <summary>
	/// Keeps only non-zero entries keyed by their list index, e.g. [0, 2, 0, 5] becomes {1: 2, 3:
	/// 5}.
	/// </summary>
	public void SetListaChapas(List<int> listachapas)
	{
		this.chapas = new IntIntDictionary ();
		for (int i = 0; i < listachapas.Count; ++i) 
		{
			if (listachapas [i] != 0) 
			{
				chapas.Add (i,listachapas [i]);
			}
		}
	}

	public void SetListaFormations(List<bool> listaFormations)
	{
		this.formations = new List<bool> (listaFormations);
	}

	public void SetRewardsAvailable(List<bool> rewards)
	{
		this.rewardsAvailable = new List<bool> (rewards);
	}

	public void SetDailyReward(){
		dailyReward = MultiplayerParams.Instance.localPlayer.GetCurrentDailyReward ();
	}

	public void SetLastDay(){
		lastDay = MultiplayerParams.Instance.localPlayer.GetLastDay ();
	}

    public void SetMoney()
    {
        money = MultiplayerParams.Instance.localPlayer.GetPlayerCoins();
    }

    public void SetMissionProgress()
    {
        mission = MultiplayerParams.Instance.localPlayer.mission;
    }
}

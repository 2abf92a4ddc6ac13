using System.Collections.Generic;
using UnityEngine;

public class MultiplayerParams : MonoBehaviour
{
    public static MultiplayerParams Instance;

    public PlayerData localPlayer = new PlayerData();

    // DataSaver loads the local player only when a save exists, so until then this is the first session.
    private bool saveLoaded;

    void Awake()
    {
        Instance = this;
    }

    public bool IsFirstSession()
    {
        return !saveLoaded;
    }

    public void LoadLocalPlayer(NewPlayerSaveData data)
    {
        LoadLocalPlayer(data.playerName, data.money, data.chapas, data.formations, data.dailyReward, data.lastDay, data.mission);
    }

    public void LoadLocalPlayer(PlayerSaveData data)
    {
        // The old save keeps only owned chapas, index to count; the list has a slot for every index.
        List<int> chapas = new List<int>();
        foreach (KeyValuePair<int, int> chapa in data.chapas)
        {
            while (chapas.Count <= chapa.Key)
            {
                chapas.Add(0);
            }
            chapas[chapa.Key] = chapa.Value;
        }
        LoadLocalPlayer(data.playerName, data.money, chapas, data.formations, data.dailyReward, data.lastDay, data.mission);
    }

    private void LoadLocalPlayer(string playerName, int money, List<int> chapas, List<bool> formations, int dailyReward, int lastDay, int mission)
    {
        // SavePlayerData keeps the selected chapa and formation in PlayerPrefs, not in the save file.
        localPlayer = new PlayerData(playerName, money, chapas, formations, dailyReward, lastDay, mission,
            PlayerPrefs.GetInt("SelectedChapa"), PlayerPrefs.GetInt("SelectedFormation"));
        saveLoaded = true;
    }
}

using System.Collections.Generic;

// The local player's progress. DataSaver writes it to the save file and MultiplayerParams loads it back.
public class PlayerData
{
    private string playerName;
    private int coins, dailyReward, lastDay, selectedChapa, selectedFormation;
    // Count of each chapa owned, by chapa index; which formations are unlocked, by formation index.
    private List<int> chapas;
    private List<bool> formations;

    public int mission;

    public PlayerData() : this("Player", 0, new List<int>(), new List<bool>(), 0, 0, 0, 0, 0)
    {
    }

    public PlayerData(string playerName, int coins, List<int> chapas, List<bool> formations, int dailyReward, int lastDay, int mission, int selectedChapa, int selectedFormation)
    {
        this.playerName = playerName;
        this.coins = coins;
        this.chapas = chapas;
        this.formations = formations;
        this.dailyReward = dailyReward;
        this.lastDay = lastDay;
        this.mission = mission;
        this.selectedChapa = selectedChapa;
        this.selectedFormation = selectedFormation;
    }

    public string GetPlayerName() { return playerName; }
    public int GetPlayerCoins() { return coins; }
    public void GetAllChapas(out List<int> chapas) { chapas = this.chapas; }
    public void GetAllFormations(out List<bool> formations) { formations = this.formations; }
    public int GetCurrentDailyReward() { return dailyReward; }
    public int GetLastDay() { return lastDay; }
    public int GetSelectedChapa() { return selectedChapa; }
    public int GetSelectedFormation() { return selectedFormation; }

    // Everything but the name goes back to a new player's values.
    public void DeleteAllProgress()
    {
        coins = dailyReward = lastDay = mission = selectedChapa = selectedFormation = 0;
        chapas = new List<int>();
        formations = new List<bool>();
    }
}

using System;

public class GameManager : Singleton<GameManager>
{
    public DataMundial dataMundial;
}

// The World Cup: groups A to H of four teams, and six result texts a group, A's in slots 0 to 5, B's in 6 to 11
// and so on.
[Serializable]
public class DataMundial
{
    public TeamInfo[] A, B, C, D, E, F, G, H;
    public string[] PlayerGroupResults = new string[48];
}

[Serializable]
public class TeamInfo
{
    // Index of the team's chapa in ChapasControl.ChapasArray.
    public int key;
}

using System;
using UnityEngine;

public class TournamentController : MonoBehaviour
{
    // The current round of the group stage, from 1.
    public int jornada;

    public ChapasControl ChapasControl;
}

[Serializable]
public class ChapasControl
{
    public Chapa[] ChapasArray;
}

[Serializable]
public class Chapa
{
    public ChapaDesign _Design;
}

[Serializable]
public class ChapaDesign
{
    public Sprite sprite;
}

/*
 * Shows the three rounds of a four-team group in a horizontal scroll view. ActuPanel scrolls to
 * the current round from tC.jornada and maps the group to its block of six result indices. It then
 * fills each round's two pairings with team sprites and either "VS." or the stored score. Across
 * the three rounds every team meets every other once: 0–1 and 2–3, then 0–2 and 1–3, then 0–3 and
 * 1–2.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelNextMatch : MonoBehaviour
{
    public Transform jornada1, jornada2, jornada3;

    public TournamentController tC;

    public ScrollRect scrollPartidos;

    /// <summary>
    /// Indices into PlayerGroupResults for the group's six matches, two per round, set by
    /// GetMatches.
    /// </summary>
    private int partido1, partido2, partido3, partido4, partido5, partido6;

    /// <summary>
    /// grupo must hold at least four teams whose key indexes tC.ChapasControl.ChapasArray.
    /// </summary>
    public void ActuPanel(TeamInfo[] grupo)
    {
        // Round 1 or earlier scrolls fully left, round 2 to the middle, anything later fully
        // right.
        if (tC.jornada <= 1)
        {
            scrollPartidos.horizontalNormalizedPosition = 0;
        }
        else if (tC.jornada == 2)
        {
            scrollPartidos.horizontalNormalizedPosition = 0.5f;
        }
        else
        {
            scrollPartidos.horizontalNormalizedPosition = 1;
        }

        GetMatches(grupo);

        ActuJornada1(grupo);
        ActuJornada2(grupo);
        ActuJornada3(grupo);
    }

    /// <summary>
    /// Groups are matched by reference against dataMundial.A to H; group index g gets
    /// PlayerGroupResults entries 6g to 6g+5, e.g. C gets 12 to 17. An array matching none leaves
    /// the previous indices in place.
    /// </summary>
    private void GetMatches(TeamInfo[] grupo)
    {
        if(grupo == Singleton<GameManager>.Instance.dataMundial.A)
        {
            partido1 = 0;
            partido2 = 1;
            partido3 = 2;
            partido4 = 3;
            partido5 = 4;
            partido6 = 5;
        }
        else if (grupo == Singleton<GameManager>.Instance.dataMundial.B)
        {
            partido1 = 6;
            partido2 = 7;
            partido3 = 8;
            partido4 = 9;
            partido5 = 10;
            partido6 = 11;
        }
        else if (grupo == Singleton<GameManager>.Instance.dataMundial.C)
        {
            partido1 = 12;
            partido2 = 13;
            partido3 = 14;
            partido4 = 15;
            partido5 = 16;
            partido6 = 17;
        }
        else if (grupo == Singleton<GameManager>.Instance.dataMundial.D)
        {
            partido1 = 18;
            partido2 = 19;
            partido3 = 20;
            partido4 = 21;
            partido5 = 22;
            partido6 = 23;
        }
        else if (grupo == Singleton<GameManager>.Instance.dataMundial.E)
        {
            partido1 = 24;
            partido2 = 25;
            partido3 = 26;
            partido4 = 27;
            partido5 = 28;
            partido6 = 29;
        }
        else if (grupo == Singleton<GameManager>.Instance.dataMundial.F)
        {
            partido1 = 30;
            partido2 = 31;
            partido3 = 32;
            partido4 = 33;
            partido5 = 34;
            partido6 = 35;
        }
        else if (grupo == Singleton<GameManager>.Instance.dataMundial.G)
        {
            partido1 = 36;
            partido2 = 37;
            partido3 = 38;
            partido4 = 39;
            partido5 = 40;
            partido6 = 41;
        }
        else if (grupo == Singleton<GameManager>.Instance.dataMundial.H)
        {
            partido1 = 42;
            partido2 = 43;
            partido3 = 44;
            partido4 = 45;
            partido5 = 46;
            partido6 = 47;
        }
    }

    /// <summary>
    /// Each round object has children 1 and 3 as the first match's teams with its score in 2, then
    /// 4 and 6 with the score in 5; child 0 is left untouched.
    /// </summary>
    private void ActuJornada1(TeamInfo[] grupo)
    {
        jornada1.GetChild(1).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[0].key]._Design.sprite;
        jornada1.GetChild(3).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[1].key]._Design.sprite;
        jornada1.GetChild(4).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[2].key]._Design.sprite;
        jornada1.GetChild(6).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[3].key]._Design.sprite;

        // A round's scores appear only once tC.jornada has moved past it, e.g. round 1 results
        // need jornada 2 or later.
        if (tC.jornada <= 1)
        {
            jornada1.GetChild(2).GetComponent<Text>().text = "VS.";
            jornada1.GetChild(5).GetComponent<Text>().text = "VS.";
        }
        else
        {
            // partido1 and partido2 hold round 1, partido3 and partido4 round 2, partido5 and
            // partido6 round 3.
            jornada1.GetChild(2).GetComponent<Text>().text = Singleton<GameManager>.Instance.dataMundial.PlayerGroupResults[partido1];
            jornada1.GetChild(5).GetComponent<Text>().text = Singleton<GameManager>.Instance.dataMundial.PlayerGroupResults[partido2];
        }
    }

    private void ActuJornada2(TeamInfo[] grupo)
    {
        jornada2.GetChild(1).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[0].key]._Design.sprite;
        jornada2.GetChild(3).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[2].key]._Design.sprite;
        jornada2.GetChild(4).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[1].key]._Design.sprite;
        jornada2.GetChild(6).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[3].key]._Design.sprite;

        // Round 2 shows scores from jornada 3 onward.
        if (tC.jornada <= 2)
        {
            jornada2.GetChild(2).GetComponent<Text>().text = "VS.";
            jornada2.GetChild(5).GetComponent<Text>().text = "VS.";
        }
        else
        {
            jornada2.GetChild(2).GetComponent<Text>().text = Singleton<GameManager>.Instance.dataMundial.PlayerGroupResults[partido3];
            jornada2.GetChild(5).GetComponent<Text>().text = Singleton<GameManager>.Instance.dataMundial.PlayerGroupResults[partido4];
        }
    }

    private void ActuJornada3(TeamInfo[] grupo)
    {
        jornada3.GetChild(1).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[0].key]._Design.sprite;
        jornada3.GetChild(3).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[3].key]._Design.sprite;
        jornada3.GetChild(4).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[1].key]._Design.sprite;
        jornada3.GetChild(6).GetComponent<Image>().sprite = tC.ChapasControl.ChapasArray[grupo[2].key]._Design.sprite;

        // Round 3 shows scores only when jornada is 4 or more.
        if (tC.jornada <= 3)
        {
            jornada3.GetChild(2).GetComponent<Text>().text = "VS.";
            jornada3.GetChild(5).GetComponent<Text>().text = "VS.";
        }
        else
        {
            jornada3.GetChild(2).GetComponent<Text>().text = Singleton<GameManager>.Instance.dataMundial.PlayerGroupResults[partido5];
            jornada3.GetChild(5).GetComponent<Text>().text = Singleton<GameManager>.Instance.dataMundial.PlayerGroupResults[partido6];
        }
    }
}

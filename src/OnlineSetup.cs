/*
 * Fills one online-mode card's labels from inspector values when the scene starts. Prize and cost
 * get group separators and no decimals, and the card also shows the goal count and win progress,
 * as text and as a fill fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineSetup : MonoBehaviour
{
    [SerializeField]
    private int modeNumber;
    [SerializeField]
    private int cost;
    [SerializeField]
    private int prize;
    [SerializeField]
    private int goals;
    [SerializeField]
    private int reqVictories;

    [SerializeField]
    private Text prizeText;

    [SerializeField]
    private Text costText;

    [SerializeField]
    private Text goalsText;

    [SerializeField]
    private Text reqVictoriesText;

    [SerializeField]
    private Image progressFiller;

    [SerializeField]
    private Image surpriseSobre;

    [SerializeField]
    private SobreOpeningManager sobreManager;

    [SerializeField]
    private VSWindow gameSetup;

    [SerializeField]
    private GameObject[] offers;

    [SerializeField]
    private ScrollSnapRect snapRect;

    private int wins;

    /// <summary>
    /// wins is reset to 0 here, so the card starts at "0/N" with an empty filler.
    /// </summary>
    private void Start()
    {
        prizeText.text = prize.ToString("N0");
        costText.text = cost.ToString("N0");
        goalsText.text = goals + " Goals";
        wins = 0;
        // Wins count modulo reqVictories, e.g. 7 wins with 3 required shows "1/3". A reqVictories
        // of zero throws DivideByZeroException here.
        reqVictoriesText.text = (wins % reqVictories) + "/" + reqVictories;
        // The cast keeps the division in floating point; integer division would give 0 for any
        // partial progress.
        progressFiller.fillAmount = (float)(wins % reqVictories) / reqVictories;
    } 

    public void ClickMode()
    {

    }
}

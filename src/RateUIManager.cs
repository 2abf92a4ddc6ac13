using UnityEngine;

public class RateUIManager : MonoBehaviour
{
    [SerializeField]
    private GameObject rateButton;

    // The rate button stays until the player has rated the game or declined to.
    public void SetRate()
    {
        RateManager rate = DataSaver.Instance.rate;
        rateButton.SetActive(!rate.rated && !rate.declined);
    }
}

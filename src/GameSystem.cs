using UnityEngine;

public class GameSystem : MonoBehaviour
{
    /// <summary>
    /// True once a start-up interstitial has been shown; it stays false when no ad fills.
    /// </summary>
    public bool _viewingAd;

    [SerializeField]
    private GameObject loadingScreen;

    public void HideLoadingScreen()
    {
        loadingScreen.SetActive(false);
    }

    public void LoadTapDaqInterstitial(string tag)
    {
        Tapdaq.AdManager.LoadInterstitial(tag);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class TopBarScript : MonoBehaviour
{
    public static TopBarScript instance;

    [SerializeField]
    private Text playerName;

    void Awake()
    {
        instance = this;
    }

    public void UpdatePlayerName()
    {
        // This needs MultiplayerParams.Instance with localPlayer set. A new save shows "Player".
        playerName.text = MultiplayerParams.Instance.localPlayer.GetPlayerName();
    }
}

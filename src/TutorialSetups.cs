using UnityEngine;

public class TutorialSetups : MonoBehaviour
{
    // One object a tutorial step; only the current one is shown.
    [SerializeField]
    private GameObject[] steps;

    private int currentStep;

    public void AdvanceStep()
    {
        steps[currentStep].SetActive(false);
        currentStep++;
        steps[currentStep].SetActive(true);
    }
}

/*
 * Runs a three-tap pack-opening sequence: each tap on the expected step swaps the top part's
 * sprite. The third tap plays the opening animation and notifies the top bar and, in a first
 * session, the tutorial. OnEnable resets the pack and starts a coroutine that performs the taps
 * itself after six idle seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OpenSobreScript : MonoBehaviour
{
    [SerializeField]
    private int step;
    public Sprite[] TopStepsSprites;

    [SerializeField]
    private Image TopPart;
    [SerializeField]
    private Image TutFinger;

    [SerializeField]
    private Animator TopBarAnimator;

    [SerializeField]
    private TutorialSetups tutScript;

    private Vector3 topStartPos, topStartRot;

    private bool isTransSetup = false;

    private Coroutine autoOpen;

    private void OnEnable()
    {
        // The start pose is cached only on the first enable, so later enables restore it even
        // after the opening animation moved the top part.
        if (!isTransSetup)
        {
            topStartPos = TopPart.transform.localPosition;
            topStartRot = TopPart.transform.localEulerAngles;
            isTransSetup = true;
        }

        step = 0;
        TopPart.transform.localScale = Vector3.one;
        TopPart.sprite = TopStepsSprites[0];
        TopPart.transform.localPosition = topStartPos;
        TopPart.transform.localEulerAngles = topStartRot;

        TutFinger.gameObject.SetActive(true);

        autoOpen = StartCoroutine(AutoOpen());
    }

    public void StepUp(int clickedStep)
    {
        // Taps for any other step are ignored; TopStepsSprites needs at least four entries because
        // steps 0 to 2 read index step + 1.
        if (clickedStep == step)
        {
            SFX.Instance.PlaySound(SFX.SoundType.PACKOPEN);
            TopPart.sprite = TopStepsSprites[step + 1];
            if (step == 2)
            {
                SFX.Instance.PlaySound(SFX.SoundType.PACKANIMATION);
                TopPart.GetComponent<Animation>().Play();
                TopBarAnimator.SetTrigger("Sobre");
                TutFinger.gameObject.SetActive(false);
                // The auto-open started in OnEnable is stopped once the pack is open.
                StopCoroutine(autoOpen);

                if (MultiplayerParams.Instance.IsFirstSession())
                {
                    tutScript.AdvanceStep();
                }
            }
            step++;
        }
    }

    IEnumerator AutoOpen()
    {
        yield return new WaitForSeconds(6f);
        // If the player already tapped, these calls don't match step and do nothing.
        StepUp(0);
        yield return new WaitForSeconds(0.2f);
        StepUp(1);
        yield return new WaitForSeconds(0.2f);
        StepUp(2);
    }
}

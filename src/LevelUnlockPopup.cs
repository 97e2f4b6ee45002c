/*
 * Confirmation dialog for unlocking a gated level. Open compares the star count and gem balance
 * with the requirements, then shows either the ready panel or the missing panel, each with its own
 * background sprite. Confirm and Cancel report true or false through OnConfirmEvent and then hide
 * the dialog.
 */
using UnityEngine;

public class LevelUnlockPopup : MonoBehaviour
{
    public System.Action<bool> OnConfirmEvent;

    public GameObject EverythingReadyUI;
    public GameObject BitsMissingUI;
    public UnlockRequirement StarsRequirement;
    public UnlockRequirement GemsRequirement;
    
    private int NeedGems;
    private bool EnoughStars;

    public void Open(int needStars, int gotStars, int needGems)
    {
        gameObject.SetActive(true);
        StarsRequirement.Set(gotStars, needStars);
        GemsRequirement.Set(SavedGameState.Balance, needGems);
        EnoughStars = gotStars >= needStars;
        NeedGems = needGems;
        if (EnoughStars && SavedGameState.Balance >= needGems)
        {
            gameObject.GetComponent<UISprite>().spriteName = "UnlockGatedLevelPanel2HD";
            OpenReady();
        }
        else
        {
            gameObject.GetComponent<UISprite>().spriteName = "UnlockGatedLevelPanel1HD";
            OpenNotEnoughBits(EnoughStars);
        }
    }
    
    public void Confirm()
    {
        if (OnConfirmEvent != null)
        {
            OnConfirmEvent(true);
        }
        gameObject.SetActive(false);
    }

    public void Cancel()
    {
        if (OnConfirmEvent != null)
        {
            OnConfirmEvent(false);
        }
        gameObject.SetActive(false);
    }

    private void OpenReady()
    {
        EverythingReadyUI.SetActive(true);
        BitsMissingUI.SetActive(false);
        UILabel gemsLabel = EverythingReadyUI.transform.FindChild("Gems").GetComponent<UILabel>();
        // The n0 format adds group separators and drops decimals, so 1234 shows as 1,234 under an
        // English culture.
        gemsLabel.text = NeedGems.ToString("n0");
    }
    
    private void OpenNotEnoughBits(bool enoughStars)
    {
        EverythingReadyUI.SetActive(false);
        BitsMissingUI.SetActive(true);
        UILabel gemsLabel = BitsMissingUI.transform.FindChild("Gems").GetComponent<UILabel>();
        if (enoughStars)
        {
            gemsLabel.text = NeedGems.ToString("n0");
        }
        else
        {
            // Shows the doubled price that LevelMapManager.OnUnlockResponse charges when stars are
            // short: 40 required gems show as 80.
            gemsLabel.text = (NeedGems * 2).ToString("n0");
        }
    }
}

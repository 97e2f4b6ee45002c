using UnityEngine;

public class LiteUnlockPanel : MonoBehaviour
{
    public UILabel PriceLabel;
    public string ProductId = "com.alnero.abysslite.unlock";

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Open()
    {
        // Only opens in the lite edition.
        bool popup = !SavedGameState.FullVersion;
        gameObject.SetActive(popup);
        if(!popup) {
            return;
        }

        // Set price tag from billing system
        PurchasableItem item = Unibiller.GetPurchasableItemById(ProductId);
        // Unibill returns null for an unknown or unavailable product.
        if (item == null) {
            // Product isn't available. There's no point bothering the user about it
            Close();
            return;
        }
        PriceLabel.text = item.localizedPriceString;
    }

    // Call this from the Unlock button
    public void InitiatePurchase()
    {
        PurchasableItem item = Unibiller.GetPurchasableItemById(ProductId);
        if (item != null) {
            Unibiller.initiatePurchase(item);
        }
        else {
            Close();
        }
    }
}

/*
 * Displays one chest reward entry. Its setters write an icon sprite and quantity and rarity texts
 * straight into the assigned UI components, and Show and Hide toggle the widget's game object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow
{
  public class ArenaChestRewardWidget : MonoBehaviour
  {
    #region Components
    public Image icon;
    public TextMeshProUGUI quantityLabel;
    public TextMeshProUGUI rarityLabel;
    #endregion

    public void SetIcon(Sprite sprite)
    {
      icon.sprite = sprite;
    }

    public void SetQuantityLabel(string text)
    {
      quantityLabel.text = text;
    }

    public void SetRarityLabel(string text)
    {
      rarityLabel.text = text;
    }

    public void Show()
    {
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }
  }
}

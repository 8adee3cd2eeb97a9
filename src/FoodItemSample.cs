/*
 * Shows one food item's inventory count in a UI label and can spawn a food model at a set
 * transform.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class FoodItemSample : MonoBehaviour
{
    public Button button;
    public TextMeshProUGUI foodQuantity;
    public Image foodIcon;
    public FoodItem foodItem;
    public Transform foodInstantiatePosition;
    public GameObject foodModel;
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// The label keeps the count from this call; call Setup again to refresh it.
    /// </summary>
    public void Setup(FoodItem newFoodItem)
    {
        foodQuantity.text = newFoodItem.inInventory.ToString();
        foodItem = newFoodItem;
    }

    public void InstantiateFoodItem()
    {
        // Spawns foodModel, not anything taken from foodItem, at the transform's world position
        // and rotation.
        Instantiate(foodModel, foodInstantiatePosition.position, foodInstantiatePosition.rotation);
    }
}

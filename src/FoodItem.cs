[System.Serializable]
public class FoodItem
{
    /// <summary>
    /// How many of this food the player owns.
    /// </summary>
    public int inInventory;
}

namespace DevGameArchitecture
{
    /// <summary>
    /// The weapon shown in a primary or secondary slot; tapping it empties the slot.
    /// </summary>
    [DevClassHeader("Weapon Preview Item Manager", true, "icon_v2", false, "")]
    public class WeaponPreviewItemManager : WeaponSelectionItemManager
    {
    }
}

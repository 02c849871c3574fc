/// <summary>
/// A shop category entry; its itemId is the category id.
/// </summary>
public class CategoryItem : Item
{
}

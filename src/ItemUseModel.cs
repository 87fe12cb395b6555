/// <summary>
/// Plain text fields for the item-use screen: name, description and value.
/// </summary>
public class ItemUseModel: Model
{
    public string item_name;
    public string item_discription;
    public string item_value_text;
}

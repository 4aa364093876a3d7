/// <summary>
/// Four shop item kinds with default numbering, from NewUser 0 to Price 3.
/// </summary>
public enum ShopItemType
{
    NewUser,
    Video,
    Video_Supply,
    Price,
}

// The three inventories an Item belongs to (GameInfo.ItemInfo.itemType).
public enum eItemType
{
	Stance,
	Mystique,
	Artifact,
}

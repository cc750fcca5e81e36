/// <summary>
/// The game's own enums. Values are fixed: they are saved, cast from ids and read from the tables.
/// </summary>
public enum kStageId { guide = 10000, coin = 10001 }

public enum kSupplyId { bomb = 220001, freeze = 220002, shield = 220003, heal = 220004, torpedo = 220005, gun = 220006, coin = 220008 }

public enum kPropId { bomb = 230001, iceBomb = 230002, shield = 230003, healPotion = 230004, torpedo = 230005, gun = 230006 }

public enum kLangId { auto = 0, chn_s, chn_t, en, span, por, fr, ger, it, jp, kr }

public enum kQuality { white = 0, green, blue, purple, orange }

public enum kEquipSlot { head = 0, body, hand, shoe }

public enum kChallengeId { time = 1, noDamage = 2, combo = 3 }

public enum kGameStatus { ready, ongoing, failed, victory }

public enum kPublisher { editor, iOSAppStore, androidTaptap, androidGooglePlay }

public enum kBundleType { commonData }

public enum ShopEquipmentItemStatus { OnSale, OnSaleSelected, SoldOut }

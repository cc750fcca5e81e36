/*
 * Maps an item quality value to a UI resource name. The constructor is private, so every caller
 * shares the one instance returned by sharedInstance().
 */
namespace AssemblyCSharp
{
	public class EquipmentLevelConvertor
	{
		private static EquipmentLevelConvertor instance = new EquipmentLevelConvertor();

		public static EquipmentLevelConvertor sharedInstance()
		{
			return instance;
		}

		private EquipmentLevelConvertor()
		{
		}

		public string parse(kQuality quality)
		{
			switch(quality)
			{
			case kQuality.white: return "UI_ItemLevelGrey";
			case kQuality.green: return "UI_ItemLevelGreen";
			case kQuality.blue: return "UI_ItemLevelBlue";
			case kQuality.purple: return "UI_ItemLevelPurple";
			case kQuality.orange: return "UI_ItemLevelOrange";
			// Any quality without a case, including values outside the enum, yields an empty
			// string rather than throwing.
			default: return string.Empty;
			}
		}
	}
}

/*
 * Starts purchases of stages, skins and coin packs through the shared AndroidPayHelper. Each plain
 * method passes a new empty dictionary to its WithDict counterpart. That counterpart stores the
 * IapController product id for the item under productId and calls pay with the item's name and
 * price.
 */
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class MelvoNexPayAdaptor
	{
		private const string payProductIdKey = "productId";
		private static MelvoNexPayAdaptor instance = new MelvoNexPayAdaptor();
		private AndroidPayHelper androidPayHelper = AndroidPayHelper.sharedHelper();

		private MelvoNexPayAdaptor ()
		{
		}

		public void startPayStage(StageInfo stageInfo){
			startPayStageWithDict (stageInfo, new Dictionary<string,string> ());
		}

		public void startPayStageWithDict(StageInfo stageInfo , Dictionary<string,string> dict){
			// Writes into the caller's dictionary itself, replacing any productId entry it already
			// holds.
			dict [payProductIdKey] = IapController.getProductId (stageInfo.stageId.ToString ());
			androidPayHelper.pay (stageInfo.stageName, stageInfo.unlockRmb, dict);
		}

		public void startPaySkin(SkinInfo skinInfo){
			startPaySkinWithDict (skinInfo, new Dictionary<string,string> ());
		}

		public void startPaySkinWithDict(SkinInfo skinInfo , Dictionary<string,string> dict){
			dict [payProductIdKey] = IapController.getProductId (skinInfo.skinId.ToString ());
			androidPayHelper.pay (skinInfo.skinName, skinInfo.unlockRmb, dict);
		}

		public void startPayCoin(int iapCoinId){
			startPayCoinWithDict (iapCoinId, new Dictionary<string,string> ());
		}

		public void startPayCoinWithDict(int iapCoinId , Dictionary<string,string> dict){
			dict [payProductIdKey] = IapController.getProductId (iapCoinId.ToString ());
			// Name and price come from IapCoinManager, looked up by the same id that produces the
			// product id.
			androidPayHelper.pay (IapCoinManager.sharedManager ().getName (iapCoinId), IapCoinManager.sharedManager ().getRmb (iapCoinId), dict);
		}

		public static MelvoNexPayAdaptor sharedAdaptor(){
			return instance;
		}
	}
}

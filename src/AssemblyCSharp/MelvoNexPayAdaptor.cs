using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class MelvoNexPayAdaptor
	{
		private const string payProductIdKey = "productId";
		private static MelvoNexPayAdaptor instance = new MelvoNexPayAdaptor();
		/// <summary>
		/// Set while the single adaptor is built, so every call goes through AndroidPayHelper's one
		/// shared instance.
		/// </summary>
		private AndroidPayHelper androidPayHelper = AndroidPayHelper.sharedHelper();

		private MelvoNexPayAdaptor ()
		{
		}

		public void startPayStage(StageInfo stageInfo){
		}

		public void startPayStageWithDict(StageInfo stageInfo , Dictionary<string,string> dict){
		}

		public void startPaySkin(SkinInfo skinInfo){
		}

		public void startPaySkinWithDict(SkinInfo skinInfo , Dictionary<string,string> dict){
		}

		public void startPayCoin(int iapCoinId){
		}

		public void startPayCoinWithDict(int iapCoinId , Dictionary<string,string> dict){
		}

		public static MelvoNexPayAdaptor sharedAdaptor(){
			return instance;
		}
	}
}

/*
 * Holds one eagerly created instance, reachable only through sharedHelper; init has an empty body.
 */
using UnityEngine;
using SimpleJSON;

namespace AssemblyCSharp
{
	public class AndroidLoginHelper
	{
		private static AndroidLoginHelper instance = new AndroidLoginHelper ();

		private AndroidLoginHelper ()
		{
		}

		public void init(){
		}

		public static AndroidLoginHelper sharedHelper(){
			return instance;
		}
	}
}

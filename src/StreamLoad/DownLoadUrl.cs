/*
 * Builds the resource server base addresses from the configured local name and test mode.
 */
using UnityEngine;

namespace StreamLoad
{
	public class DownLoadUrl
	{
		private static string curResUrl = "http://203.0.113.10:8081/hosclient";
		
		public static string ResBaseURL
		{
			set
			{
				curResUrl = value +"/hosclient_"+ GameCore.Config.curLocalName;
				
				if (GameCore.Config.ModeDevelop == GameCore.DevelopMode.DM_Product &&
				    GameCore.Config.ModeTest)
				{
					curResUrl += "_test";
				}
				
				if (!curResUrl.StartsWith("http")) {
					curResUrl = "http://" + curResUrl;	
				}
			}
			
			get
			{
				return curResUrl;
			}
		}
	
		public static string BaseURL (ResourceType type)
		{
			switch (type) {
			case ResourceType.RT_ASSETBUNDLE:
				return AssetbundleBaseURL;
			case ResourceType.RT_TEXTURE_PNG:
			case ResourceType.RT_TEXTURE_JPG:
			case ResourceType.RT_TEXT:
			case ResourceType.RT_ZIP:
			default:
				// Every type except asset bundles shares the root, with a trailing slash.
				return ResBaseURL + "/";
			}
		}

		private static string AssetbundleBaseURL {
			get {
				string url = string.Empty;
				url = ResBaseURL + "/android/";			
				return url;
			}
		}
	}
}

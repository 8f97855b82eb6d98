using System.Collections.Generic;

namespace welvabex
{
	public class LyShare
	{
		static List<LyShare_c.CShareResponseCallback> s_cShareResponseCallbacks = new List<LyShare_c.CShareResponseCallback>();

		static public bool isEnableShare()
		{
			return LyShare_c.Welvabex_Share_isEnableShare();
		}
		
		static public bool isSupportShare()
		{
			return LyShare_c.Welvabex_Share_isSupportShare();
		}
		
		static public bool isSupportShare(SharePlatform sharePlatform)
		{
			return LyShare_c.Welvabex_Share_isSupportShare2((int)sharePlatform);
		}
		
		static public void quickShare(ShareResponseCallback shareResponseCallback)
		{
			LyShare_c.CShareResponseCallback needRemoveCallBack = null;
			if (shareResponseCallback != null) {
				needRemoveCallBack = delegate(int result, string reason) {
					ShareResponse share_response = new ShareResponse ();
					share_response.shareResult = (ShareResult)result;
					share_response.reason = reason;
					shareResponseCallback(share_response);
					s_cShareResponseCallbacks.Remove(needRemoveCallBack);
				};
				s_cShareResponseCallbacks.Add (needRemoveCallBack);
			}
			LyShare_c.Welvabex_Share_quickShare(needRemoveCallBack);
		}
	}
}

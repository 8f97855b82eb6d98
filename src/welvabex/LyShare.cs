using System.Collections.Generic;
using AOT;

namespace welvabex
{
	public class LyShare
	{
		static List<ShareResponseCallback> s_shareResponseCallbacks = new List<ShareResponseCallback>();

		// A static method kept in a static field, so that the native side's function pointer stays
		// valid and an ahead-of-time build can call it back.
		static LyShare_c.CShareResponseCallback s_cShareResponseCallback = CShareResponseCallback;

		// The native side answers each share with a callback, in the order they were asked.
		[MonoPInvokeCallback(typeof(LyShare_c.CShareResponseCallback))]
		static void CShareResponseCallback(int result, string reason)
		{
			ShareResponseCallback shareResponseCallback = s_shareResponseCallbacks[0];
			s_shareResponseCallbacks.RemoveAt(0);
			ShareResponse share_response = new ShareResponse ();
			share_response.shareResult = (ShareResult)result;
			share_response.reason = reason;
			shareResponseCallback(share_response);
		}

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
			LyShare_c.CShareResponseCallback cShareResponseCallback = null;
			if (shareResponseCallback != null) {
				cShareResponseCallback = s_cShareResponseCallback;
				s_shareResponseCallbacks.Add (shareResponseCallback);
			}
			LyShare_c.Welvabex_Share_quickShare(cShareResponseCallback);
		}
	}
}

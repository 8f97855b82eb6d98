/*
 * Starts the SDK. LyThread.init runs first so that a main thread and dispatcher exist. Next, the
 * native side receives a callback for requesting app-thread work, and only after that are native
 * init and LyCrash.init called. Each request posts Welvabex_SdkLoader_dispatchAppThread through
 * LyThread, so the work runs on the main thread.
 */
using System.Runtime.InteropServices;
using AOT;

namespace welvabex
{
	public class SdkLoader
	{
		delegate void RequestAppThreadFunc();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_SdkLoader_init")]
		static extern void Welvabex_SdkLoader_init();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_SdkLoader_setRequestAppThreadFunc")]
		static extern void Welvabex_SdkLoader_setRequestAppThreadFunc(RequestAppThreadFunc requestAppThreadFunc);
		
		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_SdkLoader_dispatchAppThread")]
		static extern void Welvabex_SdkLoader_dispatchAppThread();

		[DllImport(LyUtils.WELVABEX_LIB, EntryPoint="Welvabex_SdkLoader_addSearchPath")]
		static extern void Welvabex_SdkLoader_addSearchPath(string path);

		[MonoPInvokeCallback(typeof(RequestAppThreadFunc))]
		static void CRequestAppThreadFunc() {
			LyThread.post(Welvabex_SdkLoader_dispatchAppThread);
		}

		static public void init () {
			LyThread.init ();
			Welvabex_SdkLoader_setRequestAppThreadFunc (CRequestAppThreadFunc);
			Welvabex_SdkLoader_init ();
			LyCrash.init ();
		}
	}
}

/*
 * Holds the native library name used by every import, an identity string delegate kept referenced
 * in a static field for the native string getter, and pointer arithmetic that works in 32- and
 * 64-bit processes.
 */
using System;
using System.Runtime.ConstrainedExecution;

namespace welvabex
{
	public class LyUtils
	{
		public const string WELVABEX_LIB = "welvabex";

		internal delegate string CreateStringDelegate(string str);
		internal static CreateStringDelegate createStringDelegate = new CreateStringDelegate (CreateString);

		private static string CreateString (string cString)
		{
			return cString;
		}

		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
		internal static IntPtr IntPtrOffset (IntPtr pbase, int offset)
		{
			// Branching avoids ToInt32 on a 64-bit pointer. For example, base 0x1000 with offset
			// 16 gives 0x1010.
			if (IntPtr.Size == 4)
				return new IntPtr (pbase.ToInt32 () + offset);
			else
				return new IntPtr (pbase.ToInt64 () + offset);
		}
	}
}

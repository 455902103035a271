using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace iCFXCAGQcK2p8IyoU6
{
	internal partial class snd5hxL6SKiL9H8g8w : LicenseProvider
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static snd5hxL6SKiL9H8g8w()
		{
			VKZomyB4Et = new object();
			SSfoomFuDl = new object();
			hp = new SortedList();
			hq = new SortedList();
			// An empty array rather than null gives the data buffer a length of zero before
			// anything is loaded.
			hr = new byte[0];

			// The key buffers get fixed sizes here: 32 bytes for this one and 16 for the next.
			byte[] longKey = new byte[32];
			fmToLQ5Afi = longKey;

			byte[] shortKey = new byte[16];
			ryKoGEwyWr = shortKey;

			// Text values start empty and their flags start false.
			bUxoxBdhs8 = "";
			hy = null;
			DGDoujYbEI = "";
			qSToF3sCgQ = "";
			hz = "";
			ia = false;
			ib = "";
			ic = false;
			id = "";
			ie = false;
			ig = "";
			ih = false;
			ii = "";
			ij = false;
			ik = "";
			il = false;
		}
	}
}

// Stand-in for ZXing.Net.Mobile's camera scanner (not served here): no camera, the scan sees what
// the text host put in front of it with `scan TEXT`.
using System.Threading.Tasks;

namespace ZXing.Mobile
{
	public class MobileBarcodeScanner
	{
		/// <summary>The QR code in front of the camera; the next scan takes it. None: a cancelled scan.</summary>
		public static string InFrontOfCamera;

		public Task<Result> Scan()
		{
			string text = InFrontOfCamera;
			InFrontOfCamera = null;
			return Task.FromResult(text == null ? null : new Result(text, null, null, BarcodeFormat.QR_CODE));
		}
	}
}

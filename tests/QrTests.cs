/*
 * Exercises the QR login on front_screen by queuing a scan command before each tap of the scan
 * button. Each test then checks which page, dialog or text each scanned code leads to.
 */
using Xunit;

namespace android_activate.Tests
{
	/// <summary>The QR login on front_screen: a scanned code goes through HandleScanResult.</summary>
	public class QrTests
	{
		/// <summary>
		/// This text is printed once for each rejected code, and the bad-codes test counts it.
		/// </summary>
		const string BadQr = "tvMessagetitle TextView \"The QR code does not appear to be a valid Cyvonix QR code!\"";

		[Fact]
		public void QrLogin_OwnHome_ActivatesToThankYou()
		{
			using (var phone = new Phone())
			{
				// The first scan is made offline and must raise the server error dialog. The same
				// code scanned again online leads to the name field and on to the page showing the
				// delivery date.
				string output = phone.Run("network off\nscan HART!OH!5002!1111111\ntap buttonScanCustomView\nok\nnetwork on\n" +
					"scan HART!OH!5002!1111111\ntap buttonScanCustomView\ntype name Bo Jones\ntap ohbuttonKL");
				Assert.Contains("dialog: An error has been enountered contacting Cyvonix Servers", output);
				Assert.Contains("toast: Processing...", output);
				// Item(12) is twelve days from today, written as the weekday, " - " and the date
				// in dd MMM yyyy form.
				Assert.Contains("item 0 \"" + Phone.Item(12) + "\" [selected]", output);
				Assert.Contains("tvNextdel TextView \"" + Phone.Item(12) + "\"", Phone.Last(output));
			}
		}

		[Fact]
		public void QrLogin_BadCodes_ShowTheBadQrText()
		{
			using (var phone = new Phone())
			{
				string output = phone.Run("scan HELLO\ntap buttonScanCustomView\nback\nscan HART!XX!1!2\ntap buttonScanCustomView\nback\n" +
					"scan HART!OH!5001\ntap buttonScanCustomView\nback\nscan HERT!OH!5001!7654321\ntap buttonScanCustomView");
				// Splitting on the text gives one more piece than it has occurrences, so four
				// rejections leave five pieces.
				Assert.Equal(4, output.Split(new[] { BadQr }, 0).Length - 1);
			}
		}

		[Fact]
		public void QrLogin_CareHome_OpensItsActivation_WrongPostcodeOrNoCodeStays()
		{
			using (var phone = new Phone())
			{
				// The first tap has no scan queued. The wrong postcode must give Invalid Login,
				// and ok dismisses that before the second scan.
				string output = phone.Run("tap buttonScanCustomView\nscan HART!RH!CH12345!ZZ1 1ZZ\ntap buttonScanCustomView\nok\n" +
					"scan HART!RH!CH12345!AB1 2CD\ntap buttonScanCustomView");
				Assert.Contains("dialog: Invalid Login!", output);
				Assert.DoesNotContain("screen: error_screen", output);
				Assert.StartsWith("screen: care_home_activate", Phone.Last(output));
				Assert.Contains("tvHome TextView \"Meadow View\"", Phone.Last(output));
			}
		}
	}
}

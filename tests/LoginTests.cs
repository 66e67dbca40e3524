/*
 * Drives the own-home and care-home login pages through Phone. Each test starts a fresh service
 * and app, sends a script of commands, then searches the printed output for dialog titles, field
 * states and the last screen shown. Expected dates are built from today in the same en-GB form the
 * app prints. Phone.Last narrows a check to the final screen and whatever was printed after it.
 */
using System;
using Xunit;

namespace android_activate.Tests
{
	/// <summary>The own-home and care-home login pages (fragments and activity copies), and error_screen's texts.</summary>
	public class LoginTests
	{
		static string Date(int days)
		{
			// The GB culture fixes the "/" separator whatever the machine's culture is, so Date(0)
			// is today as a two-digit day, a two-digit month and a four-digit year.
			return DateTime.Today.AddDays(days).ToString("dd/MM/yyyy", Phone.GB);
		}

		/// <summary>
		/// Each case gets its own Phone: once the page is reached from front_screen by taps, and
		/// once own_home is started directly.
		/// </summary>
		[Theory]
		[InlineData(Phone.ToLoginPages)]
		[InlineData("start own_home")]
		public void OwnHomeLogin_ChecksTheFields_ThenRoutesEachReply(string page)
		{
			using (var phone = new Phone())
			{
				// Too-short and padded IDs and passcodes come first, each answered with ok, then
				// four full logins each left with back. Contains only proves that each text
				// appears somewhere, not in which order.
				string output = phone.Run(page + "\n" +
					"tap ohbuttonKL\nok\ntype ohlogin 123456\ntap ohbuttonKL\nok\ntype ohlogin  1234567 \ntap ohbuttonKL\nok\n" +
					"type ohpasscode 765432\ntap ohbuttonKL\nok\ntype ohpasscode 0000000\ntap ohbuttonKL\nok\n" +
					"type ohlogin 2345678\ntype ohpasscode 2222222\ntap ohbuttonKL\nback\n" +
					"type ohlogin 3456789\ntype ohpasscode 3333333\ntap ohbuttonKL\nback\n" +
					"type ohlogin 4567890\ntype ohpasscode 4444444\ntap ohbuttonKL\nback\n" +
					"type ohlogin 1234567\ntype ohpasscode 7654321\ntap ohbuttonKL");
				Assert.Contains("dialog: Patient ID error", output);
				Assert.Contains("dialog: Patient ID needs either 7 or 8 characters!", output);
				Assert.Contains("dialog: Passcode Error", output);
				Assert.Contains("dialog: Passcode needs 7 characters!", output);
				Assert.Contains("dialog: Invalid Login!", output);
				// Date(7) and Date(3) are computed at assertion time, so both must match the days
				// the service uses relative to the same today.
				Assert.Contains("tvMessagetitle TextView \"Your account is already activated for the " + Date(7) + "\"", output);
				Assert.Contains("textView3 TextView \"Sorry!\" [hidden]", output);
				Assert.Contains("textView3 TextView \"Problem!\"", output);
				Assert.Contains("tvMessagetitle TextView \"The earliest you can activate your account is " + Date(3) + "\"", output);
				Assert.Contains("tvMessagetitle TextView \"Your account is stopped! reason - MOVED AWAY\"", output);
				// Only the final login, the seventh-digit ID with its passcode, is checked to end
				// on smsEmail.
				Assert.StartsWith("screen: smsEmail", Phone.Last(output));
				// Reuses the same Phone, so the first run's service and home folder remain; Close
				// has already cleared the earlier output.
				phone.Open();
				phone.Send(page + "\ntype ohpasscode 7654321");
				// Waits until the passcode field shows the typed value before killing the service,
				// so the login below reaches a service that is down. With no serviceArgs, the
				// service is not restarted.
				phone.StopServiceAfter("ohpasscode EditText \"7654321\"");
				phone.Send("type ohlogin 1234567\ntap ohbuttonKL");
				Assert.Contains("dialog: An error has been enountered contacting Cyvonix Servers", Phone.Last(phone.Close()));
			}
		}

		[Theory]
		[InlineData(Phone.ToLoginPages + "\ntap imgCareHome")]
		[InlineData("start care_home")]
		public void CareHomeLogin_ChecksTheFields_ThenRoutesEachReply(string page)
		{
			using (var phone = new Phone())
			{
				// After the short ID, missing postcode and unknown-postcode attempts, the last
				// login uses a lower-case ID and a postcode without its space, and must end on
				// smsEmail.
				string output = phone.Run(page + "\n" +
					"tap login\nok\ntype ohchid CH1234\ntap login\nok\ntype ohchid CH12345\ntap login\nok\n" +
					"type postcode ZZ9 9ZZ\ntap login\nok\ntype ohchid CH99999\ntap login\nback\n" +
					"type ohchid ch12345\ntype postcode ab12cd\ntap login");
				Assert.Contains("dialog: Care Home ID error", output);
				Assert.Contains("dialog: Care Home ID needs 7 characters!", output);
				Assert.Contains("dialog: Postcode Error", output);
				Assert.Contains("dialog: Invalid Login!", output);
				Assert.Contains("tvMessagetitle TextView \"Your account is stopped! reason - Contract ended\"", output);
				Assert.StartsWith("screen: smsEmail", Phone.Last(output));
			}
		}

		[Fact]
		public void Logins_Offline_ShowTheMessageAndDisableTheButton()
		{
			using (var phone = new Phone())
			{
				// The network goes off before any login tap; tapping the care-home tab afterwards
				// shows that page in the same offline state.
				string output = phone.Run(Phone.ToLoginPages + "\nnetwork off\ntap ohbuttonKL\nok\ntap imgCareHome");
				Assert.Contains("dialog: You appear to have lost internet connectivity", output);
				Assert.Contains("ohbuttonKL Button \"Log in\" [disabled]", output);
				// Last(output) limits these two checks to the care-home page and the dialog
				// printed after it.
				Assert.Contains("login Button \"Log in\" [disabled]", Phone.Last(output));
				Assert.Contains("dialog: You appear to have lost internet connectivity", Phone.Last(output));
			}
		}
	}
}

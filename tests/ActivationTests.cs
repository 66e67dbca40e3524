/*
 * Drives the app end to end through the Phone text host. Each test opens a phone, sends scripts of
 * host commands (type, tap, pick, ok, back, network off) and checks the printed screens, dialogs
 * and widget lines. The login constants and LogInAndValidate bring a fresh device through the
 * login pages and the validation-code step, with the code fetched by phone.Code for the number or
 * address used. Item and Short read a delivery date back out of the output, so later checks match
 * whatever dates were offered on the day. Several tests start a second session with phone.Run or
 * phone.Open to see that validation or activation was kept.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace android_activate.Tests
{
	/// <summary>Device validation, the two activation screens and the thank-you screen.</summary>
	public class ActivationTests
	{
		/// <summary>
		/// The device is not validated yet, so after this script the app asks for a phone number or
		/// e-mail address instead of opening activation.
		/// </summary>
		const string OwnHomeLogin = "type ohlogin 1234567\ntype ohpasscode 7654321\ntap ohbuttonKL";
		/// <summary>
		/// Switches to the care-home page by tapping its image first; the postcode keeps its space,
		/// which the service's Squash removes before comparing.
		/// </summary>
		const string CareHomeLogin = "tap imgCareHome\ntype ohchid CH12345\ntype postcode AB1 2CD\ntap login";

		/// <summary>Logs in from Activity1 on a device that is not validated, and validates it by text message.</summary>
		static void LogInAndValidate(Phone phone, string login)
		{
			phone.Open();
			// phone.Code is called while the second script is being built, so it can only read a
			// code that this first Send has already had sent.
			phone.Send(Phone.ToLoginPages + "\n" + login + "\ntype txtPhone 07700900123\ntap btnSendSms");
			phone.Send("type txtCode " + phone.Code("07700900123") + "\ntap btnSubmitCode");
		}

		/// <summary>The text of item N of the delivery date list shown, e.g. "Monday - 21 Dec 2026".</summary>
		static string Item(string output, int n)
		{
			// Gives "" when no such item is shown, since an unmatched group's Value is empty.
			return Regex.Match(output, "item " + n + " \"([^\"]*)\"").Groups[1].Value;
		}

		/// <summary>That item's date as error_screen and the resident list show it, e.g. "21/12/2026".</summary>
		static string Short(string item)
		{
			// "Monday - 21 Dec 2026" splits on '-' into " 21 Dec 2026", which parses and formats
			// as "21/12/2026".
			return DateTime.ParseExact(item.Split('-')[1].Trim(), "dd MMM yyyy", Phone.GB).ToString("dd/MM/yyyy", Phone.GB);
		}

		[Fact]
		public void Validation_WrongCodeRefused_RightCodeOpensActivation_KeptAcrossRestart()
		{
			using (var phone = new Phone())
			{
				phone.Open();
				// Tapping send with no number gives a dialog that ok dismisses; the wrong code 1
				// gives the second dialog, also dismissed.
				phone.Send(Phone.ToLoginPages + "\n" + OwnHomeLogin + "\ntap btnSendSms\nok\ntype txtPhone 07700900123\ntap btnSendSms\ntype txtCode 1\ntap btnSubmitCode\nok");
				// With the network off, the right code still opens activation, and that screen
				// then shows Activate disabled under the connectivity dialog.
				phone.Send("network off\ntype txtCode " + phone.Code("07700900123") + "\ntap btnSubmitCode");
				string output = phone.Close();
				Assert.Contains("dialog: You need to enter your mobile number!", output);
				Assert.Contains("tvcodevia TextView \"You will receive a code via Text message", output);
				Assert.Contains("dialog: The validation code is not correct, please try again", output);
				Assert.StartsWith("screen: own_home_activate", Phone.Last(output));
				Assert.Contains("ohbuttonKL Button \"Activate\" [disabled]", Phone.Last(output));
				Assert.Contains("dialog: You appear to have lost internet connectivity", Phone.Last(output));
				// A new session logging in with another account lands straight on activation, so
				// the validation survived the restart.
				Assert.StartsWith("screen: own_home_activate", Phone.Last(phone.Run(Phone.ToLoginPages + "\ntype ohlogin 12345678\ntype ohpasscode 1111111\ntap ohbuttonKL")));
			}
		}

		[Fact]
		public void Validation_ByEmail_FromTheCareHomePage_OpensCareHomeActivation()
		{
			using (var phone = new Phone())
			{
				phone.Open();
				phone.Send(Phone.ToLoginPages + "\n" + CareHomeLogin + "\ntap btnSendEmail\nok\ntype txtEmail ann@home.example\ntap btnSendEmail");
				phone.Send("network off\ntype txtCode " + phone.Code("ann@home.example") + "\ntap btnSubmitCode");
				string output = phone.Close();
				Assert.Contains("dialog: You need to enter your email address!", output);
				Assert.Contains("tvcodevia TextView \"You will receive a code via Email", output);
				Assert.StartsWith("screen: care_home_activate", Phone.Last(output));
				Assert.Contains("btnActivate Button \"Activate\" [disabled]", Phone.Last(output));
				Assert.Contains("dialog: You appear to have lost internet connectivity", Phone.Last(output));
			}
		}

		[Fact]
		public void OwnHomeActivation_DatesNameCatalogue_ThankYouWithThePickedDate()
		{
			using (var phone = new Phone())
			{
				LogInAndValidate(phone, OwnHomeLogin);
				// Activate with no name gives a dialog; then item 2 is picked, the name typed, tic
				// tapped and Activate tapped; back and an offline Activate follow.
				phone.Send("tap ohbuttonKL\nok\npick spinner2 2\ntype name Ann Smith\ntap tic\ntap ohbuttonKL\nback\nnetwork off\ntap ohbuttonKL");
				string output = phone.Close();
				Assert.Contains("item 0 \"" + Phone.Item(10) + "\"", output);
				Assert.Contains("dialog: You need to enter your name to activate!", output);
				// The thank-you screen shows the picked item's text.
				Assert.Contains("tvNextdel TextView \"" + Item(output, 2) + "\"", output);
				Assert.Contains("dialog: You appear to have lost internet connectivity", Phone.Last(output));
				Assert.Contains("ohbuttonKL Button \"Activate\" [disabled]", Phone.Last(output));
				string again = phone.Run(Phone.ToLoginPages + "\n" + OwnHomeLogin + "\nback\ntype ohlogin 12345678\ntype ohpasscode 1111111\ntap ohbuttonKL");
				// The date comes back in the dd/MM/yyyy form the service's D writes, so the picked
				// date reached the service.
				Assert.Contains("activated for the " + Short(Item(output, 2)), again);
				Assert.Contains("linearLayout3 LinearLayout [gone]", Phone.Last(again));
				string stopped = Path.Combine(phone.Home, "stopped.json");
				// Copies the seed with client 5002 set to ACCOUNTSTOPPED; the Replace only matches
				// the seed's exact spacing.
				File.WriteAllText(stopped, File.ReadAllText(Phone.Root + "/stubs/server/seed.json").Replace("5002, \"status\": \"NOTACTIVATED\"", "5002, \"status\": \"ACCOUNTSTOPPED\""));
				phone.Open();
				phone.Send(Phone.ToLoginPages + "\ntype ohlogin 12345678\ntype ohpasscode 1111111\ntap ohbuttonKL\ntype name Bo Jones");
				// Runs once the typed name is on screen and gets the stopped seed, so the login
				// used the original data and the Activate tap below meets the stopped account.
				phone.StopServiceAfter("name EditText \"Bo Jones\"", "--SeedFile=\"" + stopped + "\"");
				phone.Send("tap ohbuttonKL");
				string refused = Phone.Last(phone.Close());
				Assert.StartsWith("screen: own_home_activate", refused);
				Assert.Contains("dialog: ERROR : ACCOUNT STOPPED", refused);
			}
		}

		[Fact]
		public void CareHomeActivation_NameAndOneTickRequired_ThankYou_OfflineStops()
		{
			using (var phone = new Phone())
			{
				LogInAndValidate(phone, CareHomeLogin);
				// Each empty Activate gives its own dialog (no name, then no tick); toptext 1 and
				// deldate 1 pick a resident and a date before the real activation.
				phone.Send("tap btnActivate\nok\ntype tbnametext Head Nurse\ntap Selected 0\ntap btnActivate\nok\n" +
					"tap toptext 1\npick deldate 1\ntap btnActivate\nback\nnetwork off\ntap btnActivate");
				string output = phone.Close();
				Assert.Contains("tvHome TextView \"Meadow View\"", output);
				Assert.Contains("toptext TextView \"6001 - Ann Smith\"", output);
				Assert.Contains("dialog: You need to enter your name to activate!", output);
				Assert.Contains("dialog: You need to activate atleast one patient!", output);
				Assert.Contains("tvNextdel TextView \"" + Item(output, 1) + "\"", output);
				string last = Phone.Last(output);
				Assert.Contains("btnActivate Button \"Activate\" [disabled]", last);
				// Counts "dialog: " in the last screen: the only one allowed is the connectivity
				// dialog.
				Assert.Equal(1, last.Split(new[] { "dialog: " }, 0).Length - 1);
				string again = phone.Run(Phone.ToLoginPages + "\n" + CareHomeLogin);
				// Resident 6002 now shows the date picked from deldate and a ticked box, so
				// activateIVRrhN stored both.
				Assert.Contains("toptext TextView \"6002 - Bob Jones\"\n      bottomtext TextView \"" + Short(Item(output, 1)) + "\"\n      Selected CheckBox \"\" [checked]", again);
			}
		}
	}
}

/*
 * Covers the start-up path from front_screen through marketing and instruction_screen to
 * Activity1's tabs, both online and with the network off. It also covers the update notice shown
 * when the service is started with a CurrentVersion argument. Several tests run twice on one
 * Phone, so the second run sees the same home folder and the same service.
 */
using System.IO;
using Xunit;

namespace android_activate.Tests
{
	/// <summary>front_screen, marketing, instruction_screen and Activity1's tabs.</summary>
	public class StartTests
	{
		[Fact]
		public void Start_FirstRunCreatesStorage_LaterRunLoadsIt_ContinueOpensMarketing()
		{
			using (var phone = new Phone())
			{
				// Both runs share Phone.Home, so storage.txt must hold exactly one line after the
				// first run and still one after the second.
				string first = phone.Run("tap btnactivate");
				string storage = Path.Combine(phone.Home, "storage.txt");
				Assert.StartsWith("screen: marketing", Phone.Last(first));
				Assert.Single(File.ReadAllLines(storage));
				Assert.StartsWith("screen: marketing", Phone.Last(phone.Run("tap btnactivate")));
				Assert.Single(File.ReadAllLines(storage));
			}
		}

		[Fact]
		public void Start_OtherVersion_ShowsUpdateNotice()
		{
			// The argument is passed only to the service. The app must answer with the update
			// text, a hidden start link and the update dialog, and stay on front_screen.
			using (var phone = new Phone("--CurrentVersion=8.0"))
			{
				string last = Phone.Last(phone.Run("tap btnactivate"));
				Assert.StartsWith("screen: front_screen", last);
				Assert.Contains("tvlogon TextView \"A new version of this app is available", last);
				Assert.Contains("loclicked TextView \"Tap here to start\" [hidden]", last);
				Assert.Contains("dialog: You need to update the app from Google play to continue!", last);
			}
		}

		[Fact]
		public void Start_Offline_ShowsNoticeAndContinueNeedsInternet()
		{
			using (var phone = new Phone())
			{
				// The network is switched off before front_screen is started again, so the page is
				// printed in its offline state.
				string last = Phone.Last(phone.Run("network off\nstart front_screen\ntap btnactivate"));
				Assert.StartsWith("screen: front_screen", last);
				Assert.Contains("tvlogon TextView \"No internet connection", last);
				// Contains alone would also match the hidden form of this line, so this rules out
				// the message being hidden.
				Assert.DoesNotContain("tvlogon TextView \"No internet connection, please connect to continue.\" [hidden]", last);
				Assert.Contains("privpol1 TextView \"Privacy policy\" [hidden]", last);
				Assert.Contains("dialog: An internet connection is required to continue!", last);
			}
		}

		[Fact]
		public void PrivacyPolicy_OpensTheServicesAddress()
		{
			using (var phone = new Phone())
			{
				// The browser line is read from the whole output, since opening the link need not
				// print a new screen.
				Assert.Contains("browser: https://www.cyvonix.example/privacy", phone.Run("tap privpol1"));
			}
		}

		[Fact]
		public void Marketing_ShowsTheServicesPage_ItsLinksAndProceed()
		{
			using (var phone = new Phone())
			{
				string output = phone.Run("start marketing\nlink 0\nlink 1\nlink 2\nback\ntap proceed");
				Assert.Contains("page \"Welcome to Cyvonix", output);
				// The trailing newline makes this match the bare site address and not a longer
				// path under it.
				Assert.Contains("browser: https://www.cyvonix.example/\n", output);
				Assert.Contains("call: tel:01234567890", output);
				// Splitting on the marker gives one more piece than it has occurrences, so
				// instruction_screen must be printed exactly twice.
				Assert.Equal(2, output.Split(new[] { "screen: instruction_screen" }, 0).Length - 1);
				Assert.StartsWith("screen: instruction_screen", Phone.Last(output));
				// A second run on the same Phone with the network off must show the offline page
				// text instead.
				Assert.Contains("page \"No internet connection - Please check\"", phone.Run("network off\nstart marketing"));
			}
		}

		[Fact]
		public void Instruction_ProceedOpensTheLoginPages_OfflineShowsTheMessage()
		{
			using (var phone = new Phone())
			{
				Assert.StartsWith("screen: Activity1", Phone.Last(phone.Run("start instruction_screen\ntap proceed")));
				// Offline, proceed must leave the app on instruction_screen, with the link hidden
				// and the connectivity dialog shown.
				string offline = Phone.Last(phone.Run("network off\nstart instruction_screen\ntap proceed"));
				Assert.StartsWith("screen: instruction_screen", offline);
				Assert.Contains("clickit TextView \"Click here to proceed\" [hidden]", offline);
				Assert.Contains("dialog: You appear to have lost internet connectivity", offline);
			}
		}

		[Fact]
		public void Activity1_OwnHomeFirst_TabsSwitchPageAndHighlight()
		{
			using (var phone = new Phone())
			{
				string output = phone.Run(Phone.ToLoginPages + "\ntap imgCareHome\ntap imgOwnHome");
				// With N markers the split gives N+1 pieces, so the final three pieces are
				// expected to be the last three screens printed: Activity1 after proceed, the
				// care-home tab, then the own-home tab again.
				string[] screens = output.Split(new[] { "screen: " }, 0);
				Assert.Contains("[image OwnHome_Highlighted_2015]", screens[screens.Length - 3]);
				Assert.Contains("ohlogin EditText", screens[screens.Length - 3]);
				Assert.Contains("[image CareHome_Highlighted_R3_2015]", screens[screens.Length - 2]);
				Assert.Contains("[image OwnHome_UnHighlighted_2015]", screens[screens.Length - 2]);
				Assert.Contains("ohchid EditText", screens[screens.Length - 2]);
				Assert.DoesNotContain("ohlogin EditText", screens[screens.Length - 2]);
				Assert.Contains("ohlogin EditText", screens[screens.Length - 1]);
				Assert.DoesNotContain("ohchid EditText", screens[screens.Length - 1]);
			}
		}
	}
}

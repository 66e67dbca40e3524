/*
 * Builds the web service proxy with Basic credentials for its URL. As a side effect, it refreshes
 * dataStore.credentials from the stored patient ID and passcode.
 */
using System;
using System.Net;

namespace android_activate
{
	public static class lws
	{
		public static androidActivate.androidActivateN loadws() {
			androidActivate.androidActivateN lws = new android_activate.androidActivate.androidActivateN();
			CredentialCache cc = new CredentialCache ();
			NetworkCredential nc = new NetworkCredential ("hws.user", "<service-password>");
			cc.Add(new Uri(lws.Url), "Basic", nc);
			lws.Credentials = cc;

			try{
				// The encrypted "part1~part2" is placed in a '|'-separated list with returnToken's
				// value, and the list is encrypted again. If part1 or part2 is null, Trim throws
				// and credentials become "".
				dataStore.credentials = encrypt.EncryptString("IVR|MOBILE|UNUSED|"+encrypt.EncryptString (dataStore.part1.Trim()+"~"+dataStore.part2.Trim(), dataStore.staticPass.Trim())+"|"+lws.returnToken()+"|UNUSED",dataStore.staticPass).Trim();
			}catch(Exception){
				dataStore.credentials ="";
			}

			return lws;

		}
	}
}

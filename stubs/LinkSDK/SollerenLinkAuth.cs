// Stand-in for the Java side of the Link SDK (the vendor's sign-in and billing, not rebuilt): sign-in. This install has
// one Link auth token, made at its first request and kept in LinkAuth.txt beside the PlayerPrefs (its first line; the
// second is the token last backed up). Backing up keeps the token; restoring makes the backed-up token this install's.
// Each answer goes at once to the listener the call passes (its method by name).
using System;
using System.IO;
using com.solleren.link.common;
using UnityEngine;

namespace com.solleren.link.auth
{
	public static class SollerenLinkAuth
	{
		static string Store { get { return Path.Combine(Application.persistentDataPath, "LinkAuth.txt"); } }

		/// <summary>The kept token (0) or the backed-up one (1), null when there is none.</summary>
		static string Kept(int line)
		{
			string[] lines = File.Exists(Store) ? File.ReadAllLines(Store) : new string[0];
			return line < lines.Length && lines[line] != string.Empty ? lines[line] : null;
		}

		static void Keep(string token, string backup)
		{
			File.WriteAllLines(Store, new[] { token ?? string.Empty, backup ?? string.Empty });
		}

		public static void initialize(object activity) { }

		public static string getLinkAuthToken(object activity)
		{
			return Kept(0);
		}

		public static void requestLinkAuthToken(object activity, Func<string, object[], object> listener)
		{
			string token = Kept(0);
			if (token == null)
				Keep(token = Guid.NewGuid().ToString("N"), Kept(1));
			listener("onSuccess", new object[] { token });
		}

		public static void setLinkAuthToken(object activity, string token)
		{
			Keep(token, Kept(1));
		}

		public static void backupLinkAccount(object activity, Func<string, object[], object> listener)
		{
			Keep(Kept(0), Kept(0));
			listener("onEndUi", new object[0]);
		}

		public static void restoreLinkAccount(object activity, Func<string, object[], object> listener)
		{
			string backup = Kept(1);
			if (backup != null)
				Keep(backup, backup);
			listener("onEndUi", new object[] { backup != null ? SollerenLinkResult.SUCCESS : SollerenLinkResult.ERROR_LINKUSER_NOT_FOUND, backup });
		}

		/// <summary>No e-mail address is registered with the account.</summary>
		public static void isEmailRegistered(object activity, Func<string, object[], object> listener)
		{
			listener("onSuccess", new object[] { string.Empty });
		}

		public static void deleteAccount(object activity, Func<string, object[], object> listener)
		{
			File.Delete(Store);
			listener("onSuccess", new object[0]);
		}
	}
}

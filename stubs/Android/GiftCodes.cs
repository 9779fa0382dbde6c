// Stand-in for the gift-code server behind the Java activity's verifyGiftCode: a small table of codes and the reply JSON.
using System;
using System.Collections.Generic;

namespace Android
{
	public static class GiftCodes
	{
		private class Code
		{
			public int Coins;
			public bool Expired;
		}

		// Codes are matched without regard to case.
		private static readonly Dictionary<string, Code> table = new Dictionary<string, Code>(StringComparer.OrdinalIgnoreCase)
		{
			{ "WELCOME100", new Code { Coins = 100 } },
			{ "GIFT500", new Code { Coins = 500 } },
			{ "OLDGIFT", new Code { Coins = 200, Expired = true } },
		};

		/// <summary>
		/// The reply JSON: {"code":0,"msg":"...","data":{"params":{"diamond":N}}} on success; 101 no code,
		/// 201 unknown code, 302 expired, 303 already used (GiftCodeManager counts 303 as invalid).
		/// A good code is marked used in usedCodes.
		/// </summary>
		public static string Check(string code, HashSet<string> usedCodes)
		{
			code = code == null ? string.Empty : code.Trim();
			Code entry;
			if (code.Length == 0)
			{
				return Reply(101, "Please enter a gift code.");
			}
			if (!table.TryGetValue(code, out entry))
			{
				return Reply(201, "Invalid gift code.");
			}
			if (entry.Expired)
			{
				return Reply(302, "This gift code has expired.");
			}
			if (usedCodes.Contains(code))
			{
				return Reply(303, "This gift code has already been used.");
			}
			usedCodes.Add(code);
			return "{\"code\":0,\"msg\":\"ok\",\"data\":{\"params\":{\"diamond\":" + entry.Coins + "}}}";
		}

		private static string Reply(int code, string msg)
		{
			return "{\"code\":" + code + ",\"msg\":\"" + msg + "\"}";
		}
	}
}

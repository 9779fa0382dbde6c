// Stand-in for the gift-code server behind the Java activity's verifyGiftCode: a small table of codes, the used ones kept in a file, and the reply JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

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
		/// A good code is marked used in the file "used_gift_codes" in the data folder, one a line, so it
		/// stays used on a later launch, as the server remembers it.
		/// </summary>
		public static string Check(string code)
		{
			string usedFile = Path.Combine(Application.persistentDataPath, "used_gift_codes");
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
			if (File.Exists(usedFile) && File.ReadAllLines(usedFile).Contains(code, StringComparer.OrdinalIgnoreCase))
			{
				return Reply(303, "This gift code has already been used.");
			}
			File.AppendAllText(usedFile, code + "\n");
			return "{\"code\":0,\"msg\":\"ok\",\"data\":{\"params\":{\"diamond\":" + entry.Coins + "}}}";
		}

		private static string Reply(int code, string msg)
		{
			return "{\"code\":" + code + ",\"msg\":\"" + msg + "\"}";
		}
	}
}

/*
 * Holds a fixed table of 64 challenge strings and 64 response strings, paired by position, and
 * checks a challenge or a response phrase against them. Every phrase is reversed at the class
 * boundary. Incoming text goes through flip before it is compared with the tables, and
 * ChallengePhrase and ResponsePhrase reverse the stored entry on the way out. One constructor
 * rebuilds the object from a challenge phrase to find its index, and another accepts a response
 * only if it matches the entry at a given index. The static constructor fills both tables once,
 * before any instance reads them.
 */
using System;
using System.Text;

namespace DraroRo.AgentCenter {
	/// <summary>
	/// Challenge/Response command exchange auth data
	/// </summary>
	internal class Challenge {
		/// <summary>
		/// Size of both tables. Valid indexes run from 0 to 63, and NumChallenges exposes this
		/// value.
		/// </summary>
		private const int ChallengeCount = 64;
		/// <summary>
		/// Shared by all instances and filled once in the static constructor. Each entry is stored
		/// reversed relative to the phrase a caller sees through ChallengePhrase.
		/// </summary>
		private static string[] challenges_;
		/// <summary>
		/// Responses paired with challenges_ by index, stored reversed in the same way.
		/// </summary>
		private static string[] responses_;
		/// <summary>
		/// Position in both tables. Every constructor either leaves it in 0..63 or throws, so the
		/// phrase properties can index the arrays directly.
		/// </summary>
		private int index_;
		/// <summary>
		/// Construct a new object
		/// </summary>
		public Challenge() {
			Random r = new Random();
			// Next(ChallengeCount) returns a value from 0 to 63 inclusive, so no range check is
			// needed here.
			index_ = r.Next(ChallengeCount);
		}
		/// <summary>
		/// Construct a new object
		/// </summary>
		public Challenge(int index) {
			// Rejects indexes outside 0..63 so that the phrase properties never index past either
			// table.
			if(index < 0 || index >= ChallengeCount) throw new ApplicationException("Challenge Constructor index invalid.");
			index_ = index;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public Challenge(string challenge) {
			// The incoming phrase is reversed so it can equal the stored form; the text of
			// challenges_[0] read backwards matches entry 0. A null phrase throws from flip before
			// any lookup.
			challenge = flip(challenge);
			index_ = -1;
			// Linear scan with ordinal string equality. The first match wins, so duplicate table
			// entries would always resolve to the lower index.
			for(int i=0; i<ChallengeCount; ++i) if(challenge == challenges_[i]) {
 				index_ = i;
				break;
			}
			// index_ is still -1 only when no entry matched, so every unknown phrase ends in this
			// exception.
			if(index_ < 0) throw new ApplicationException("Challenge invalid.");
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public Challenge(int index, string response) {
			// The response is reversed before comparison, as in the challenge-phrase constructor.
			// A null response throws here, before the index is checked.
			response = flip(response);
			if(index < 0 || index >= ChallengeCount) throw new ApplicationException("Challenge Constructor challenge index invalid.");
			index_ = index;
			// Success leaves the object holding the index. Any mismatch, including a correct
			// response sent for a different index, falls through to the exception.
			if(response == responses_[index]) return;
			throw new ApplicationException("Response invalid.");
		}
		/// <summary>
		/// Number of challenges
		/// </summary>
		public int NumChallenges { get { return ChallengeCount; } }
		/// <summary>
		/// Challenge index - read only
		/// </summary>
		public int Index { get { return index_; } }
		/// <summary>
		/// Challenge phrase - read only
		/// </summary>
		public string ChallengePhrase { get { return flip(challenges_[index_]); } }
		/// <summary>
		/// Response phrase
		/// </summary>
		public string ResponsePhrase { get { return flip(responses_[index_]); } }
		/// <summary>
		/// Flips a string around
		/// </summary>
		/// <param name="s">The string</param>
		/// <returns>the flipped string</returns>
		private string flip(string s) {
			// Appends characters from last to first, so "abc" becomes "cba". Applying flip twice
			// returns the input, which is how the properties undo the reversal done on input.
			StringBuilder sb = new StringBuilder();
			for(int i = s.Length - 1; i >= 0; --i) sb.Append(s[i]);
			return sb.ToString();
		}
		/// <summary>
		/// Runs once, before the first instance is created or any static member is used, so every
		/// constructor can read both tables. challenges_[i] pairs with responses_[i].
		/// </summary>
		static Challenge() {
			challenges_ = new string[ChallengeCount];
			challenges_[0] = "YYtvijLKpBZXtjhFPJdbuHVdnLSQtPBf";
			challenges_[1] = "zHIGnVmmCZObAswBpUscHmZSELjuOthG";
			challenges_[2] = "XoJbVluvMhcCdqpGBwYgUIBYrrmwHjqD";
			challenges_[3] = "FFkovhpbCogaPIVGOsiWrjykjFgQwrWm";
			challenges_[4] = "DwmHnrRXmdttVHZpYyQqmScMMBXdoiQl";
			challenges_[5] = "myanpOHRbmgTIBXWiqvxbAwvLxvzHwgH";
			challenges_[6] = "VrZGMjyRzcUInukYoknaBuRPTFxEchUK";
			challenges_[7] = "JwDqBoVPNqNEXitbtesQCcCKtiEGCyWG";
			challenges_[8] = "ExPhJpqTujvbtHUQZnPSAKdYGDDCHByA";
			challenges_[9] = "MhzUiKwWPLpLcMOQnPrPtNjAaldBOimr";
			challenges_[10] = "EUkCcnGvqrfhSOEuGDaWeeHkhslkRjEX";
			challenges_[11] = "JLahIcGlmineMsNcLqykTYgOpbeHSXSf";
			challenges_[12] = "HkRltlOqUjImAReDtUDSOHHIXXyRzXKg";
			challenges_[13] = "iUIUqYTLlmvNiVtDjjzIeUtNgNpfMGZj";
			challenges_[14] = "SijgSazhaFhXbVnDJKqvjQapmTdoOkHd";
			challenges_[15] = "graRUteHEUUSktQwszLAFOntTkFJmQFj";
			challenges_[16] = "FtSmTjfPtXvecJYikvjezTEgZuesFPcR";
			challenges_[17] = "zrwxTEpzHXSzhXKEdZRxloAGqXRnGxOh";
			challenges_[18] = "LXgcrdLfSDCTzscytDttSVzNGfARBChE";
			challenges_[19] = "MYHXEWvanZVhdeCiLtxNjMwyWTxuoNUk";
			challenges_[20] = "FzTGKLvDKZtYkPiLhGGuSzxJTOcxcFhi";
			challenges_[21] = "HvorvMZEEGAgxtcSuxUfyishsbzVwCNz";
			challenges_[22] = "hxWyQVYkTqNmiXhYNvImmutbJursnMLN";
			challenges_[23] = "VaHJyellvsWYjEZWTKHlBEdpgdeDHNOH";
			challenges_[24] = "lMXUSuqBEIKKsgqCfYZJqpwJTJKZEyra";
			challenges_[25] = "ZdQYoYZgBSpxUjBSkCpcrcuwDLpePBDd";
			challenges_[26] = "HOfIKiisGLkTrULCadmQrTrFxhYgVmBd";
			challenges_[27] = "KLJHWjUSIBhkEjfguSHtaTTYmIiOPSEI";
			challenges_[28] = "XsZqZCTElvRZJCPElWBfyjXdJodEcNyJ";
			challenges_[29] = "mbTIzsnxrkfxROonyfZgZaZNAmMadfYv";
			challenges_[30] = "XKcjwHdtJDoPCSAyIvlrVzVdOnbkbHiL";
			challenges_[31] = "pRikcosBuBWSSGVqqjipabYMnkRQUIFK";
			challenges_[32] = "NwgTEPSYEJClWNtXwjbeLKFdXOdNajFy";
			challenges_[33] = "bsluPErPKPjJyLWpuqjNtUPvlHQYTHBA";
			challenges_[34] = "apClBlSNCoeNfiPJPOPeCPhvClGZmIdX";
			challenges_[35] = "vdgFYFitGrntScyuwQCShYNSttANsiVw";
			challenges_[36] = "UNMXrVNjtHLjacMHuvBXLczVWawiLtwy";
			challenges_[37] = "GChBVeyClzxhVgEYjgniehdvItbVkNlq";
			challenges_[38] = "oUQVEDXJFIYIMxYtOvlxOFoeFABEldwA";
			challenges_[39] = "beBfuGhczsbrAXbrTeylrYqsaNfBrsdZ";
			challenges_[40] = "cKxKYKbbCIxlAntbAEpMjNOzkEOLEEJU";
			challenges_[41] = "LBfkBxSGebafdwjTfFZbiNueiovSJIEf";
			challenges_[42] = "ltNaFRyNDrdPaodfLxtwcXcaFUSFWytO";
			challenges_[43] = "mZYxOCtjFbigymhGhRipuEwBycTslVSp";
			challenges_[44] = "KZUjLqhoannPdXKHhqzqWhNszUYMETcO";
			challenges_[45] = "TdpaLFgRYVYLTYlvoZdQUFjqdEtTvjMJ";
			challenges_[46] = "TVYsauKjDAInVKGAPqgIEKeSBSVQkwzc";
			challenges_[47] = "gJlKikzkdQCcQbBttgkHhMKjwYjDtMvd";
			challenges_[48] = "osUpJfTKxDhtapDiKzlOGzJHeGhUnUMK";
			challenges_[49] = "eepbdyLVyqwqqPUjzSkPYZYSTqdjSSSo";
			challenges_[50] = "zxEBVEGODDkjKIGEIZzmGFcsdPAtChlt";
			challenges_[51] = "oprtmfCPBoftcjSnXvUjfhWOphuuqitL";
			challenges_[52] = "rwEFYBDJufuckCziaFDZDEjzAnTognuU";
			challenges_[53] = "FSrYggeBskMNJHCYscIChhucitjlhWNc";
			challenges_[54] = "OOSbGmnfvLTzVHWrgSStDFpwnXTayCfc";
			challenges_[55] = "NwnjCUGCVblInXBPSpkOlpjvvFkmBMLQ";
			challenges_[56] = "zfFDRQktuZmGVeJTPewXLiKeAcPywDsP";
			challenges_[57] = "dQzOYagGXqohfJtGRkQXnrEDhGxlmzee";
			challenges_[58] = "toIWKulGrbmBxfyIaufvSaNoZNDsBaKb";
			challenges_[59] = "ViYgkkvwVleeuAfHfytUGoPcIcAMiedg";
			challenges_[60] = "CzjCrDuktsuhWrmQvqmJcGmrXHNsWpDS";
			challenges_[61] = "AhUUxxDCUNKMIQbifjbCByjQHddoqKIC";
			challenges_[62] = "wrPLROvfgUIIssmqclDJPrNjoRYeDDaj";
			challenges_[63] = "ZdtjijiOttNJHUQNxoetohTpaSKZWcnW";

			// Entry i, once reversed, is the only response the (index, response) constructor
			// accepts for index i.
			responses_ = new string[ChallengeCount];
			responses_[0] = "rDgfNArFzoEBeLYSIBZcNGUHzFgGVyVv";
			responses_[1] = "UzPeIJmiGaiNpaMyecRqTTpmSlFQrGib";
			responses_[2] = "WbcWPgWtQfycrWfhQPZoPZOIWWAzyMwP";
			responses_[3] = "dBmovlkuPeGnVpudCqXdDDOCXPRfFgpn";
			responses_[4] = "cFSUdjFBbJsCgPaBBRMxZlsQkhYuPrJi";
			responses_[5] = "kRBqBbdHEbNwWhmOYuwlloLkXThvRsXk";
			responses_[6] = "xndwrLxcTJGiGLJJzquoCOzBadaVBUst";
			responses_[7] = "ldttbKTOTskbqyPaXaPOLFmwlnJTiuCU";
			responses_[8] = "PrvYoTWPeJsprHWWZuoJhaUnMnncvqrg";
			responses_[9] = "XqxWJBlODAJZIGwuEsMsNZISTbkJgdhU";
			responses_[10] = "ddhcxangXlDLyhyrCNqNAdsWUJFCuETD";
			responses_[11] = "kkVxxUptlqbRshKZxYMbSxfUYobKMbVZ";
			responses_[12] = "tfEqhRyxIBzHgbbvBSTNLdcqkkwKerDg";
			responses_[13] = "EZlzbwLaTTYXdPFPYxjwiEUTBAsAZHOg";
			responses_[14] = "sVhOXkKpuPtgegYSsWUremddACSOqbOP";
			responses_[15] = "UgMRzhthfTvHHhkSxLTDcXmtCTBdDhjx";
			responses_[16] = "qJpKMcxMPHZJjphZXUYANmHbuoZiNWzI";
			responses_[17] = "lccArAHEkrLvHBqOUfADHajoRRGamZwL";
			responses_[18] = "FanfGRHEJjFIznuAbzMhLjswLuPodIrV";
			responses_[19] = "uwqjxNpTFZDtRUYVFrfHuTXrvgudokLe";
			responses_[20] = "bYEriWqsbBPXxuKtoRmdtTIUOwKMyQOA";
			responses_[21] = "AXKTKUATlknYFdNwVYUDKOVHdljMptnk";
			responses_[22] = "tYzLEvHbcluQhFDlobubyDYXyysjeZsL";
			responses_[23] = "aACsbeMBwVDnaXANkwxJOIdrvJVZcXdB";
			responses_[24] = "sOwMKIrdFblMBGcuWtwndnFIqzTUjJmu";
			responses_[25] = "cKISYHBPnnFziXxQSuIROsIBDnvaQgYB";
			responses_[26] = "igUAOFkxnaAzHZmVYlPzzRuOgGOkNNZH";
			responses_[27] = "XguxeWtXgXSlWiuFmeNqxqHfRsyYUftK";
			responses_[28] = "qUSzYVLMHJGFCuflpcJxbMslaAmXNQnP";
			responses_[29] = "GCOJUtiEWAIoObwViZEndgxNSNXGFlwY";
			responses_[30] = "fAzrePebTTzfrsafgFoodqHrbpeHkTOK";
			responses_[31] = "SwxLYyJeMZQBrxJWSGFdzLYukiQIINWh";
			responses_[32] = "leZjmPKlgPlXJpZlRlGdvlFLbqxtniQB";
			responses_[33] = "gztApinRXqQqMZUNgsrkgNuYQSaoKsYi";
			responses_[34] = "xwfBALuuAiveRToFeoTJoeYcqTTgAQtC";
			responses_[35] = "hzqbbqDZrPWLFPBJYFLOulNnatgnUDPh";
			responses_[36] = "vVluZxgMKuEmGXqWDsQxPFniNimYLbJh";
			responses_[37] = "hiFCjbybhznAJdcjnvssHzoSfNiqJOsD";
			responses_[38] = "rVNNIznYJeozLtVXYTTOiAagXTNSUkeC";
			responses_[39] = "KmWaMXAMtZubabkcNpSxUfZPVsrzkuBD";
			responses_[40] = "vlJNcgAbmpiZhfrscTILQcVfJGABFnSp";
			responses_[41] = "LmrxTQVpFyxDsNhgvbXHqBfcLThaYmUK";
			responses_[42] = "jbKZzMvBTWSDeUNgeACiQMaTeCsOCMAs";
			responses_[43] = "RdsllahIuNJigxzowSONmOshlduecTdi";
			responses_[44] = "sIbYbcRTDYIoVnYzlTbGCkaTxDErCNEc";
			responses_[45] = "KDcUjwssozcfwylozZlDcDMwWfBtMgUs";
			responses_[46] = "QHfuDZipiqgZVvkkGiDSmtbQlORQwipo";
			responses_[47] = "JwyIIrWXkARDPuJVsXTHmLxDltiGBmDh";
			responses_[48] = "KHtkHDGUEKvUPvCIPAjlsTVmkLCxSLFT";
			responses_[49] = "EeRpeMBYseGWTrSFCqIRxkqNOwRjhUsI";
			responses_[50] = "uVItVrKWXIafUjEhdidKpxNZUIKHjDyq";
			responses_[51] = "wrkRouPKgXcUurlhLQwEHfdsMVehsndx";
			responses_[52] = "unbjQWhbisNjFieVCNVPooobkbtsYWBK";
			responses_[53] = "CzxqLZolgztDGXtBWDFIkrkeCOZcxbhz";
			responses_[54] = "OkAUsTbJRfHpQRSxjpbucgnHXkditEfU";
			responses_[55] = "xBKtiUvcLCwXtgeAgIQnNwhrtusqvGbE";
			responses_[56] = "ZZcjgXVZLMTOEzBnxeDHvFlJvVaazwHB";
			responses_[57] = "aWOnQehmtAkzCVuepeZNBnZDOEmPXqJa";
			responses_[58] = "vMfJkkvtpndVQqAGZdlkEzfwJeyEcLIC";
			responses_[59] = "DLWSUCvTqMOrbzPGZytbUJrfubBDdnRY";
			responses_[60] = "qbUrrTTOYDROfHUzrkbPiZvhQUqkxHAo";
			responses_[61] = "uGfxbHRppXnJwhkLeMyHqZBiBgfuJOBW";
			responses_[62] = "htvBMQZgbJlyVThfsRStGsRXRteXeFul";
			responses_[63] = "lHtrYWMftJsYTTBUbDoEmKwPRlRiOpoR";
		}
 	}
}

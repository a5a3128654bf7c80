namespace BankDocFirm
{
	using System;
	using System.Collections;

	/// <summary>
	/// Says the whole part of an amount in Bulgarian words, followed by the currency word.
	/// For example, 1234.56 gives "хиляда двеста тридесет и четири лева"; the callers add the cents.
	/// </summary>
	public class NumberToWords
	{
		private static string[] Units = {"", "един", "два", "три", "четири", "пет", "шест", "седем", "осем", "девет"};
		private static string[] UnitsFeminine = {"", "една", "две", "три", "четири", "пет", "шест", "седем", "осем", "девет"};
		private static string[] Teens = {"десет", "единадесет", "дванадесет", "тринадесет", "четиринадесет",
			"петнадесет", "шестнадесет", "седемнадесет", "осемнадесет", "деветнадесет"};
		private static string[] Tens = {"", "", "двадесет", "тридесет", "четиридесет", "петдесет",
			"шестдесет", "седемдесет", "осемдесет", "деветдесет"};
		private static string[] Hundreds = {"", "сто", "двеста", "триста", "четиристотин", "петстотин",
			"шестстотин", "седемстотин", "осемстотин", "деветстотин"};
		/// <summary>
		/// Group names by power of a thousand: for a group of 1, and for any other group.
		/// </summary>
		private static string[] ScaleOne = {"", "хиляда", "един милион", "един милиард"};
		private static string[] ScaleMany = {"", "хиляди", "милиона", "милиарда"};

		/// <summary>
		/// The words of a group of three digits (1 to 999). Thousands take the feminine one and two.
		/// </summary>
		private static ArrayList SayGroup(int n, bool feminine)
		{
			ArrayList words = new ArrayList();
			if (n / 100 > 0)
				words.Add(Hundreds[n / 100]);
			n %= 100;
			if (n >= 10 && n < 20)
				words.Add(Teens[n - 10]);
			else
			{
				if (n / 10 > 0)
					words.Add(Tens[n / 10]);
				if (n % 10 > 0)
					words.Add(feminine ? UnitsFeminine[n % 10] : Units[n % 10]);
			}
			return words;
		}

		/// <summary>
		/// Joins the words of a group, with "и" before the last word: "сто двадесет и три".
		/// </summary>
		private static string JoinGroup(ArrayList words)
		{
			string text = "";
			for (int i = 0; i < words.Count; i++)
			{
				if (i > 0)
					text += (i == words.Count - 1) ? " и " : " ";
				text += words[i];
			}
			return text;
		}

		/// <summary>
		/// Returns the whole part of amount (up to 999 999 999 999) in words with "лев"/"лева",
		/// or "" when the whole part is 0.
		/// </summary>
		public static string SayNumber(decimal amount)
		{
			long n = (long)decimal.Truncate(amount);
			string result = "";
			long scale = 1000000000;
			for (int g = 3; g >= 0; g--, scale /= 1000)
			{
				int part = (int)(n / scale % 1000);
				if (part == 0)
					continue;
				ArrayList words = SayGroup(part, g == 1);
				string text;
				if (part == 1 && g > 0)
					text = ScaleOne[g];
				else
					text = JoinGroup(words) + (g > 0 ? " " + ScaleMany[g] : "");
				// "и" joins the last group to the ones before it only when that group is one word:
				// "хиляда и един", but "хиляда сто и двадесет".
				if (result != "" && n % scale == 0 && words.Count == 1)
					result += " и ";
				else if (result != "")
					result += " ";
				result += text;
			}
			if (result == "")
				return "";
			return result + (n == 1 ? " лев" : " лева");
		}
	}
}

// Stand-in for the runtime library's utilities (GeneXus.Utils), written from the module's callers.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.RegularExpressions;
using GeneXus.Application;

namespace GeneXus.Utils
{
	public static class StringUtil
	{
		public static string Trim(string s) { return (s ?? "").Trim(); }
		public static string RTrim(string s) { return (s ?? "").TrimEnd(); }
		public static string Lower(string s) { return (s ?? "").ToLowerInvariant(); }
		public static int Len(string s) { return (s ?? "").Length; }
		public static string BoolToStr(bool b) { return b ? "true" : "false"; }

		/// <summary>Compares as fixed-width text compares: trailing blanks do not count.</summary>
		public static int StrCmp(string a, string b)
		{
			return string.CompareOrdinal(RTrim(a), RTrim(b));
		}

		/// <summary>The number right-aligned in a field of the given length.</summary>
		public static string Str(decimal value, int length, int decimals)
		{
			return Math.Round(value, decimals, MidpointRounding.AwayFromZero).ToString("F" + decimals, CultureInfo.InvariantCulture).PadLeft(length);
		}

		public static string PadL(string s, int length, string fill)
		{
			s = s ?? "";
			while (s.Length < length)
				s = fill + s;
			return s;
		}

		/// <summary>Part of a string from a 1-based position.</summary>
		public static string Substring(string s, int start, int length)
		{
			s = s ?? "";
			int from = Math.Max(start, 1) - 1;
			if (from >= s.Length || length <= 0)
				return "";
			return s.Substring(from, Math.Min(length, s.Length - from));
		}

		/// <summary>The 1-based position of a text from a 1-based start, 0 when absent.</summary>
		public static int StringSearch(string s, string text, int start)
		{
			s = s ?? "";
			if (start < 1 || start > s.Length + 1)
				return 0;
			return s.IndexOf(text ?? "", start - 1, StringComparison.Ordinal) + 1;
		}

		public static bool StartsWith(string s, string prefix)
		{
			return (s ?? "").StartsWith(prefix ?? "", StringComparison.Ordinal);
		}

		/// <summary>Puts the arguments in place of %1 to %9.</summary>
		public static string Format(string format, params string[] args)
		{
			return Regex.Replace(format ?? "", "%([1-9])", m =>
			{
				int i = m.Groups[1].Value[0] - '1';
				return i < args.Length ? args[i] ?? "" : "";
			});
		}
	}

	public static class DateTimeUtil
	{
		public static DateTime Now(IGxContext context)
		{
			DateTime now = DateTime.Now;
			return now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond));
		}

		public static DateTime Today(IGxContext context) { return DateTime.Today; }

		public static DateTime TAdd(DateTime d, int seconds) { return d == DateTime.MinValue ? d : d.AddSeconds(seconds); }

		public static DateTime DAdd(DateTime d, int days) { return d == DateTime.MinValue ? d : d.AddDays(days); }
	}

	public static class NumberUtil
	{
		/// <summary>
		/// decimalPoint is ignored in this stub, so only '.' is read as the decimal separator,
		/// whereas the runtime reads decimals at the separator it is given.
		/// </summary>
		public static decimal Val(string s, string decimalPoint)
		{
			Match m = Regex.Match((s ?? "").Trim(), @"^[-+]?\d*(\.\d+)?");
			return decimal.TryParse(m.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : 0;
		}
	}

	public static class GXUtil
	{
		/// <summary>
		/// The stub only prints the source and exception to standard error, while the runtime
		/// writes them to its configured log.
		/// </summary>
		public static void SaveToEventLog(string source, Exception e)
		{
			Console.Error.WriteLine(source + ": " + e);
		}
	}

	public static class GxRegex
	{
		public static GxSimpleCollection<string> Split(string input, string pattern)
		{
			GxSimpleCollection<string> parts = new GxSimpleCollection<string>();
			foreach (string part in Regex.Split(input ?? "", pattern))
				parts.Add(part, 0);
			return parts;
		}
	}

	/// <summary>Named string caches kept in process memory.</summary>
	public class CacheAPI
	{
		static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> caches = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
		ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

		public CacheAPI()
		{
		}

		public static CacheAPI Open(string name)
		{
			return new CacheAPI { values = caches.GetOrAdd(name, _ => new ConcurrentDictionary<string, string>()) };
		}

		public string Get(string key)
		{
			return values.TryGetValue(key, out string value) ? value : "";
		}

		public void Set(string key, string value)
		{
			values[key] = value ?? "";
		}

		public static void ClearAll()
		{
			caches.Clear();
		}
	}
}

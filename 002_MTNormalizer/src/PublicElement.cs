/*
 * Static, application-wide settings: the settings file path, the language read from it, service
 * URLs, a key string and lookup tables keyed by culture codes such as "zh-CN". Static field
 * initializers run in the order written, so every field above General_Languages is set before its
 * MultiLanguage.GetString calls run. The settable properties are shared by the whole process.
 * HelpText, AuthUser and MachineTrans are small holders used beside it.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MT_Normalizer
{
	public static class PublicElement
	{
		/// <summary>
		/// Built once when the class is first used, so the file always sits beside the running
		/// executable.
		/// </summary>
		public static readonly string settingfile = Path.GetDirectoryName(Application.ExecutablePath) + "\\settingfile.ini";

		/// <summary>
		/// The language saved in settingfile, read before the lists below take their texts in it.
		/// </summary>
		public static string CurrentLanguage { get; set; } = File.Exists(settingfile) ? Common.getSettingDefaultLanguage(settingfile) : null;

		public static readonly int originalformwidth = 826;

		public static readonly string Functionurl = "http://try.product.example/free-tools.html";

		/// <summary>
		/// AppSettings returns null for a missing key, so ?? falls back to the literal only when
		/// the config has no Homepageurl entry.
		/// </summary>
		public static readonly string Homepageurl = ConfigurationManager.AppSettings["Homepageurl"] ?? "http://try.product.example/mt-normalizer.html";

		public static string Corporateurl { get; set; } = "http://www.product.example/";

		public static readonly string MT_Url = "http://mt-mtloader.product.example/MT.aspx";

		public static readonly string aeskey = "AES_KEY_PLACEHOLDER";

		/// <summary>
		/// Maps an app culture code to a short service code, e.g. "ko-KR" gives "kor". The "" entry
		/// makes a lookup of an empty code return "" instead of throwing KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<string, string> Baidu_MT_Languages = new Dictionary<string, string>
		{
			{ "zh-CN", "zh" },
			{ "en-US", "en" },
			{ "af-ZA", "af" },
			{ "sq-AL", "sq" },
			{ "ar-DZ", "ar" },
			{ "et-EE", "et" },
			{ "fi-FI", "fi" },
			{ "fr-FR", "fr" },
			{ "de-DE", "de" },
			{ "ja-JP", "jp" },
			{ "ko-KR", "kor" },
			{ "pl-PL", "pl" },
			{ "pt-BR", "pt" },
			{ "ro-RO", "rom" },
			{ "ru-RU", "ru" },
			{ "es-ES", "spa" },
			{ "sv-SE", "swe" },
			{ "th-TH", "th" },
			{ "vi-VN", "vie" },
			{ "", "" }
		};

		/// <summary>
		/// Same keys as above; most map to themselves, but "zh-CN" gives "zh-Hans" and "en-US"
		/// gives "en-GB".
		/// </summary>
		public static readonly Dictionary<string, string> Trados_Languages = new Dictionary<string, string>
		{
			{ "zh-CN", "zh-Hans" },
			{ "en-US", "en-GB" },
			{ "af-ZA", "af-ZA" },
			{ "sq-AL", "sq-AL" },
			{ "ar-DZ", "ar-DZ" },
			{ "et-EE", "et-EE" },
			{ "fi-FI", "fi-FI" },
			{ "fr-FR", "fr-FR" },
			{ "de-DE", "de-DE" },
			{ "ja-JP", "ja-JP" },
			{ "ko-KR", "ko-KR" },
			{ "ru-RU", "ru-RU" },
			{ "pl-PL", "pl-PL" },
			{ "pt-BR", "pt-BR" },
			{ "ro-RO", "ro-RO" },
			{ "es-ES", "es-ES" },
			{ "sv-SE", "sv-SE" },
			{ "th-TH", "th-TH" },
			{ "vi-VN", "vi-VN" },
			{ "", "" }
		};

		/// <summary>
		/// Holds only two codes; its indexer throws for any other key.
		/// </summary>
		public static readonly Dictionary<string, string> TranSmart_Languages = new Dictionary<string, string>
		{
			{ "pt-BR", "pt-PT" },
			{ "es-ES", "es-ES_tradnl" }
		};

		/// <summary>
		/// Keyed by the translated display text, with the fixed engine name as value, so a shown
		/// name maps back to a stable id.
		/// </summary>
		public static readonly Dictionary<string, string> MT_Engines = new Dictionary<string, string> { 
		{
			MultiLanguage.GetString("Google (Paid)"),
			"Google (Paid)"
		} };

		/// <summary>
		/// Keyed by translated names; if two cultures translated to the same text, Add would throw
		/// during type initialization. Not readonly, so it can be replaced later.
		/// </summary>
		public static Dictionary<string, string> General_Languages = new Dictionary<string, string>
		{
			{
				MultiLanguage.GetString("zh-CN"),
				"zh-CN"
			},
			{
				MultiLanguage.GetString("en-US"),
				"en-US"
			},
			{
				MultiLanguage.GetString("af-ZA"),
				"af-ZA"
			},
			{
				MultiLanguage.GetString("sq-AL"),
				"sq-AL"
			},
			{
				MultiLanguage.GetString("ar-DZ"),
				"ar-DZ"
			},
			{
				MultiLanguage.GetString("et-EE"),
				"et-EE"
			},
			{
				MultiLanguage.GetString("fi-FI"),
				"fi-FI"
			},
			{
				MultiLanguage.GetString("fr-FR"),
				"fr-FR"
			},
			{
				MultiLanguage.GetString("de-DE"),
				"de-DE"
			},
			{
				MultiLanguage.GetString("ja-JP"),
				"ja-JP"
			},
			{
				MultiLanguage.GetString("ko-KR"),
				"ko-KR"
			},
			{
				MultiLanguage.GetString("pl-PL"),
				"pl-PL"
			},
			{
				MultiLanguage.GetString("pt-BR"),
				"pt-BR"
			},
			{
				MultiLanguage.GetString("ro-RO"),
				"ro-RO"
			},
			{
				MultiLanguage.GetString("ru-RU"),
				"ru-RU"
			},
			{
				MultiLanguage.GetString("es-ES"),
				"es-ES"
			},
			{
				MultiLanguage.GetString("th-TH"),
				"th-TH"
			},
			{
				MultiLanguage.GetString("sv-SE"),
				"sv-SE"
			},
			{
				MultiLanguage.GetString("vi-VN"),
				"vi-VN"
			}
		};

		public static string ApplicationUserType { get; set; }

		public static string Errortext { get; set; }

		public static string UUID { get; set; }

		/// <summary>
		/// Texts of the update check: 1 and 2 are captions, 7 and 8 messages.
		/// </summary>
		public static readonly HelpText myHelp = new HelpText();
	}

	public class HelpText
	{
		/// <summary>
		/// Builds the resource key by appending the number, e.g. Text(7) looks up "Help7".
		/// </summary>
		public string Text(int number) => MultiLanguage.GetString("Help" + number);
	}

	public class AuthUser
	{
		public string User_Type { get; set; }

		public string Activate_Status { get; set; }
	}

	public class MachineTrans
	{
		public string Segid { get; set; }

		public string Source { get; set; }

		public string Target { get; set; }
	}
}

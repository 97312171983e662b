// Stand-in for I2 Localization's LocalizationManager, written from the callers: the terms come from
// the TextAsset "I2Languages" (tab-separated: a header "Key<TAB>English<TAB>Russian", then one term a line).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// Languages, the current language and term translations, loaded lazily from the terms file.
	/// The first language of the file is the default current language; the choice is not saved.
	/// </summary>
	public static class LocalizationManager
	{
		/// <summary>
		/// Enabled RegisterGlobalParameters components; they supply the values of {[NAME]} parameters.
		/// </summary>
		public static List<RegisterGlobalParameters> ParamManagers = new List<RegisterGlobalParameters>();

		private static List<string> mLanguages;
		private static Dictionary<string, string[]> mTerms;
		private static string mCurrentLanguage;
		private static readonly Regex ParamRegex = new Regex(@"\{\[(.*?)\]\}");

		static LocalizationManager()
		{
			Engine.Resetting += Reset;
		}

		/// <summary>
		/// Setting a language that does not exist is ignored; a change re-localizes every active
		/// Localize component.
		/// </summary>
		public static string CurrentLanguage
		{
			get
			{
				Load();
				return mCurrentLanguage;
			}
			set
			{
				Load();
				string language = FindLanguage(value, true);
				if (language == null || language == mCurrentLanguage)
					return;
				mCurrentLanguage = language;
				LocalizeAll();
			}
		}

		/// <summary>
		/// A new list of the language names, in the file's column order. Every language is enabled.
		/// </summary>
		public static List<string> GetAllLanguages(bool SkipDisabled = true)
		{
			Load();
			return new List<string>(mLanguages);
		}

		/// <summary>
		/// Exact name match, or, with AllowDiscartingRegion, a match of the names without their
		/// region part ("English (Canada)" matches "English").
		/// </summary>
		public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
		{
			Load();
			return FindLanguage(Language, AllowDiscartingRegion) != null;
		}

		/// <summary>
		/// The term's text in the current language with {[NAME]} replaced by the first non-null value
		/// that a registered parameter manager returns (left as is when none does). string.Empty for an
		/// unknown term.
		/// </summary>
		public static string GetTermTranslation(string Term)
		{
			Load();
			string[] texts;
			if (string.IsNullOrEmpty(Term) || !mTerms.TryGetValue(Term, out texts))
				return string.Empty;
			int index = mLanguages.IndexOf(mCurrentLanguage);
			string text = index >= 0 && index < texts.Length ? texts[index] : null;
			if (string.IsNullOrEmpty(text))
				return string.Empty;
			return ApplyParameters(text);
		}

		/// <summary>
		/// Runs OnLocalize on every enabled Localize component of the active objects.
		/// </summary>
		public static void LocalizeAll()
		{
			foreach (Localize localize in UnityEngine.Object.FindObjectsOfType<Localize>())
			{
				if (localize != null && localize.enabled)
					localize.OnLocalize();
			}
		}

		private static string ApplyParameters(string text)
		{
			if (text.IndexOf("{[", StringComparison.Ordinal) < 0)
				return text;
			return ParamRegex.Replace(text, match => {
				string name = match.Groups[1].Value;
				foreach (RegisterGlobalParameters manager in ParamManagers)
				{
					if (manager == null || !manager.enabled)
						continue;
					string value = manager.GetParameterValue(name);
					if (value != null)
						return value;
				}
				return match.Value;
			});
		}

		private static string FindLanguage(string language, bool allowDiscartingRegion)
		{
			if (string.IsNullOrEmpty(language))
				return null;
			if (mLanguages.Contains(language))
				return language;
			if (!allowDiscartingRegion)
				return null;
			string bare = WithoutRegion(language);
			foreach (string name in mLanguages)
			{
				if (WithoutRegion(name) == bare)
					return name;
			}
			return null;
		}

		private static string WithoutRegion(string language)
		{
			int cut = language.IndexOfAny(new[] { '(', '[' });
			return (cut >= 0 ? language.Substring(0, cut) : language).Trim();
		}

		private static void Load()
		{
			if (mTerms != null)
				return;
			mLanguages = new List<string>();
			mTerms = new Dictionary<string, string[]>();
			TextAsset asset = Resources.Load<TextAsset>("I2Languages");
			if (asset == null || asset.text == null)
			{
				Debug.LogError("I2Languages terms file not found");
			}
			else
			{
				string[] lines = asset.text.Split('\n');
				bool header = true;
				foreach (string rawLine in lines)
				{
					string line = rawLine.TrimEnd('\r');
					if (line.Length == 0)
						continue;
					string[] cells = line.Split('\t');
					if (header)
					{
						header = false;
						for (int i = 1; i < cells.Length; i++)
							mLanguages.Add(cells[i].Trim());
						continue;
					}
					string[] texts = new string[mLanguages.Count];
					for (int i = 0; i < texts.Length; i++)
						texts[i] = i + 1 < cells.Length ? cells[i + 1] : string.Empty;
					mTerms[cells[0].Trim()] = texts;
				}
			}
			mCurrentLanguage = mLanguages.Count > 0 ? mLanguages[0] : string.Empty;
		}

		/// <summary>
		/// Forgets the loaded terms, the current language and the parameter managers (Engine.Resetting).
		/// </summary>
		private static void Reset()
		{
			mLanguages = null;
			mTerms = null;
			mCurrentLanguage = null;
			ParamManagers.Clear();
		}
	}
}

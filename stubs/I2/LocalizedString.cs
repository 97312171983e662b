// Stand-in for I2 Localization's LocalizedString, written from the callers (Example_LocalizedString).
namespace I2.Loc
{
	/// <summary>
	/// A term that turns into its translation wherever a string is expected.
	/// </summary>
	public struct LocalizedString
	{
		public string mTerm;

		public static implicit operator string(LocalizedString s)
		{
			return s.ToString();
		}

		public static implicit operator LocalizedString(string term)
		{
			LocalizedString s = new LocalizedString();
			s.mTerm = term;
			return s;
		}

		/// <summary>
		/// The term's translation in the current language (string.Empty for an unknown term).
		/// </summary>
		public override string ToString()
		{
			return LocalizationManager.GetTermTranslation(mTerm);
		}
	}
}

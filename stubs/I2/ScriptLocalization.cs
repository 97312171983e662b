// Stand-in for I2 Localization's ScriptLocalization, written from the callers (71 Get calls in src).
namespace I2.Loc
{
	/// <summary>
	/// Term lookup used by the game's scripts.
	/// </summary>
	public static class ScriptLocalization
	{
		/// <summary>
		/// The term's text in the current language, with global parameters filled in;
		/// string.Empty for an unknown term, never null.
		/// </summary>
		public static string Get(string Term)
		{
			return LocalizationManager.GetTermTranslation(Term);
		}
	}
}

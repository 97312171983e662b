/*
 * Starts the Samples scene for each test and drives its localization samples with the host's
 * click, call and wait commands. It then reads back label texts, the current language and the
 * shared manager instances. Every language switch is checked on labels, and in places on
 * ScriptLocalization and LocalizedString, so a switch must reach scripts as well as Localize
 * labels.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  /// <summary>
  /// Localization, through the Samples scene: texts from the terms file in the current
  /// language in its Localize labels, the ways to switch the language, LocalizedString, global
  /// parameters, the localize callback, the bundle manager, SimpleButton and the two coroutine managers.
  /// </summary>
  public class LocalizationTests {
    public LocalizationTests() {
      TestHost.Fresh("localization_");
      Host.Start("Samples");
    }

    private static string Current { get { return LocalizationManager.CurrentLanguage; } }
    private static string Text(string label) { return Host.Find(label).GetComponent<UILabel>().text; }

    [Fact]
    public void ClickOnLanguageButton_ShowsTermsFileTextsOfThatLanguage_UnknownNameChangesNothing() {
      Assert.Equal("Wave", Text("WaveLabel"));
      // No button is named Klingon, so this click must leave the English text in place.
      TestHost.Run("click Klingon");
      Assert.Equal("Wave", Text("WaveLabel"));
      TestHost.Run("click Russian");
      Assert.Equal("Волна", Text("WaveLabel"));
      Assert.Equal("Победа", ScriptLocalization.Get("GameScene/gs_victory"));
    }

    [Fact]
    public void LanguagePopup_ListsTheLanguages_ChoosingOneSetsIt() {
      UIPopupList popup = Host.Find("LanguagePopup").GetComponent<UIPopupList>();
      Assert.Equal(new List<string> { "English", "Russian" }, popup.items);
      Assert.Equal("English", popup.value);
      // set_value is the popup's property setter, called by name through the host like any method.
      TestHost.Run("call LanguagePopup set_value Russian");
      Assert.True(Current == "Russian" && Text("WaveLabel") == "Волна");
    }

    [Fact]
    public void ToggleLanguage_OnceEnabled_SwitchesToTheNextLanguageEveryThreeSeconds() {
      TestHost.Run("call LanguageToggle set_enabled true");
      // The toggle's period is three seconds. At 2.8 the language is still English, 0.2 more
      // crosses to Russian, and with two languages the next 3 seconds bring English back.
      TestHost.Run("wait 2.8");
      Assert.Equal("English", Current);
      TestHost.Run("wait 0.2");
      Assert.Equal("Волна", Text("WaveLabel"));
      TestHost.Run("wait 3");
      Assert.Equal("English", Current);
    }

    [Fact]
    public void Tk2dChangeLanguage_SetsALanguageByName_UnknownNameChangesNothing() {
      TestHost.Run("call Tk2dLanguage SetLanguage Russian");
      Assert.Equal("Russian", Current);
      // The French setter and the unknown name Nope must both leave the language on Russian; that
      // is checked only after both calls.
      TestHost.Run("call Tk2dLanguage SetLanguage_French");
      TestHost.Run("call Tk2dLanguage SetLanguage Nope");
      Assert.Equal("Russian", Current);
      TestHost.Run("call Tk2dLanguage SetLanguage_English");
      Assert.Equal("English", Current);
    }

    [Fact]
    public void LocalizedString_TurnsIntoTheTranslationOfItsTerm() {
      Example_LocalizedString example = Host.Find("LocalizedString").GetComponent<Example_LocalizedString>();
      string english = example._MyLocalizedString;
      TestHost.Run("click Russian");
      string russian = example._MyLocalizedString;
      Assert.True(english == "Goodbye" && russian == "Пока");
    }

    [Fact]
    public void GlobalParametersExample_FillsTheParametersWhileEnabled() {
      Assert.Equal("The winner is Robin", Text("WinnerLabel"));
      Assert.Equal("5 players", Text("PlayersLabel"));
      // Once the sample is disabled it no longer fills {[WINNER]}, so the Russian text keeps the
      // raw placeholder.
      TestHost.Run("call GlobalParameters set_enabled false");
      TestHost.Run("click Russian");
      Assert.Equal("Победитель: {[WINNER]}", Text("WinnerLabel"));
    }

    [Fact]
    public void CallbackNotification_PutsTheColourIntoTheTextThroughTheLocalizeCallback() {
      Assert.Equal("Your color is red", Text("ColorLabel"));
      TestHost.Run("click Russian");
      Assert.Equal("Ваш цвет: красный", Text("ColorLabel"));
    }

    [Fact]
    public void RegisterBundlesManager_IsRegisteredOnlyWhileEnabled() {
      // The same list object is checked after each toggle, so the manager must be added and
      // removed in place.
      List<IResourceManager_Bundles> registered = ResourceManager.pInstance.mBundleManagers;
      Assert.Equal(new List<IResourceManager_Bundles> { Host.Find("Bundles").GetComponent<RegisterBundlesManager>() }, registered);
      TestHost.Run("call Bundles set_enabled false");
      Assert.Empty(registered);
      TestHost.Run("call Bundles set_enabled true");
      TestHost.Run("call Core Restart");
      Assert.Equal(new List<IResourceManager_Bundles> { Host.Find("Bundles").GetComponent<RegisterBundlesManager>() }, registered);
    }

    [Fact]
    public void SimpleButton_TurnsAMouseUpIntoAClick() {
      // OnMouseUp is called directly, bypassing the click command, and must still act as a click
      // on the Russian button.
      TestHost.Run("call Russian OnMouseUp");
      Assert.Equal("Russian", Current);
    }

    private static IEnumerator Count(List<float> ticks) {
      // Records Time.time at once and then every second until its coroutine is stopped or its
      // runner goes away.
      while (true) { ticks.Add(Time.time); yield return new WaitForSeconds(1f); }
    }

    [Fact]
    public void CoroutineManagers_RunCoroutines_OnlyI2sSurvivesASceneLoad() {
      I2.CoroutineManager manager = Host.Find("_Coroutiner").GetComponent<I2.CoroutineManager>();
      I2.Loc.CoroutineManager locManager = Host.Find("GoogleTranslation").GetComponent<I2.Loc.CoroutineManager>();
      Assert.True(manager == I2.CoroutineManager.pInstance && locManager == I2.Loc.CoroutineManager.pInstance);
      List<float> ticks = new List<float>();
      I2.CoroutineManager.Start(Count(ticks));
      TestHost.Run("wait 2.5");
      // Ticks at 0, 1 and 2 fall inside the 2.5 seconds waited.
      Assert.Equal(3, ticks.Count);
      TestHost.Run("call Core Restart");
      TestHost.Run("wait 1");
      // A fourth tick after Restart means the I2 runner survived the scene load. The I2.Loc one
      // now compares equal to null, destroyed with the scene.
      Assert.Equal(4, ticks.Count);
      Assert.True(manager == I2.CoroutineManager.pInstance && locManager == null);
    }
  }
}

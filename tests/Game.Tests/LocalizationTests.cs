using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests {
  /// <summary>
  /// Localization (job J25): texts from the terms file in the current language, the ways to switch
  /// the language, LocalizedString, global parameters, the localize callback, bundle managers,
  /// SimpleButton and the two coroutine managers, each through the game's component on an object.
  /// </summary>
  public class LocalizationTests {
    public LocalizationTests() { Engine.Reset(); PlayerPrefs.DeleteAll(); }

    /// <summary>A label localized by its term, as the scenes place them; a given object is left
    /// inactive for the caller to finish.</summary>
    private static UILabel Label(string term, GameObject go = null) {
      bool fresh = go == null;
      go = go ?? new GameObject("label");
      go.SetActive(false);
      UILabel label = go.AddComponent<UILabel>();
      go.AddComponent<Localize>().Term = term;
      if (fresh) go.SetActive(true);
      return label;
    }

    private static GameObject Button(string language) {
      GameObject go = new GameObject("lang_" + language);
      go.AddComponent<dfSetLanguage>().Language = language;
      return go;
    }

    private static string Current { get { return LocalizationManager.CurrentLanguage; } }

    [Fact]
    public void ClickOnLanguageButton_ShowsTermsFileTextsOfThatLanguage_UnknownNameChangesNothing() {
      UILabel label = Label("GameScene/gs_wave");
      Assert.Equal("Wave", label.text);
      Button("Klingon").SendMessage("OnClick"); Assert.Equal("Wave", label.text);
      Button("Russian").SendMessage("OnClick"); Assert.Equal("Волна", label.text);
      Assert.Equal("Победа", ScriptLocalization.Get("GameScene/gs_victory"));
    }

    [Fact]
    public void LanguagePopup_ListsTheLanguages_ChoosingOneSetsIt() {
      GameObject go = new GameObject("popup");
      go.SetActive(false);
      UIPopupList popup = go.AddComponent<UIPopupList>();
      go.AddComponent<LanguagePopup>().Source = go.AddComponent<LanguageSource>();
      go.SetActive(true);
      UILabel label = Label("GameScene/gs_next");
      Engine.Frame();
      Assert.Equal(new List<string> { "English", "Russian" }, popup.items);
      Assert.Equal("English", popup.value);
      popup.value = "Russian";
      Assert.True(Current == "Russian" && label.text == "Следующая");
    }

    [Fact]
    public void ToggleLanguage_SwitchesToTheNextLanguageEveryThreeSeconds() {
      new GameObject("toggle").AddComponent<ToggleLanguage>();
      Engine.Run(2.9f); Assert.Equal("English", Current);
      Engine.Run(0.2f); Assert.Equal("Russian", Current);
      Engine.Run(3f); Assert.Equal("English", Current);
    }

    [Fact]
    public void Tk2dChangeLanguage_SetsALanguageByName_UnknownNameChangesNothing() {
      tk2dChangeLanguage changer = new GameObject("tk2d").AddComponent<tk2dChangeLanguage>();
      changer.SetLanguage("Russian"); Assert.Equal("Russian", Current);
      changer.SetLanguage_French(); changer.SetLanguage("Nope"); Assert.Equal("Russian", Current);
      changer.SetLanguage_English(); Assert.Equal("English", Current);
    }

    [Fact]
    public void LocalizedString_TurnsIntoTheTranslationOfItsTerm() {
      Example_LocalizedString example = new GameObject("example").AddComponent<Example_LocalizedString>();
      Engine.Frame();
      string english = example._MyLocalizedString;
      LocalizationManager.CurrentLanguage = "Russian";
      string russian = example._MyLocalizedString;
      Assert.True(english == "Goodbye" && russian == "Пока");
    }

    [Fact]
    public void GlobalParametersExample_FillsTheParametersWhileEnabled() {
      UILabel label = Label("Example/Winner");
      Assert.Equal("The winner is {[WINNER]}", label.text);
      GameObject parameters = new GameObject("params", typeof(GlobalParametersExample));
      Assert.Equal("The winner is Robin", label.text);
      Assert.Equal("5 players", ScriptLocalization.Get("Example/NumPlayers"));
      parameters.SetActive(false);
      Assert.Equal("The winner is {[WINNER]}", ScriptLocalization.Get("Example/Winner"));
    }

    [Fact]
    public void CallbackNotification_PutsTheColourIntoTheTextThroughTheLocalizeCallback() {
      GameObject go = new GameObject("player_color");
      UILabel label = Label("Example/PlayerColor", go);
      Localize localize = go.GetComponent<Localize>();
      localize.LocalizeCallBack.Target = go.AddComponent<CallbackNotification>();
      localize.LocalizeCallBack.MethodName = "OnModifyLocalization";
      go.SetActive(true);
      Assert.Equal("Your color is red", label.text);
      LocalizationManager.CurrentLanguage = "Russian"; Assert.Equal("Ваш цвет: красный", label.text);
    }

    [Fact]
    public void RegisterBundlesManager_IsRegisteredOnlyWhileEnabled() {
      RegisterBundlesManager manager = new GameObject("bundles").AddComponent<RegisterBundlesManager>();
      List<IResourceManager_Bundles> registered = ResourceManager.pInstance.mBundleManagers;
      Assert.Equal(new List<IResourceManager_Bundles> { manager }, registered);
      manager.enabled = false; Assert.Empty(registered);
      manager.enabled = true; manager.OnEnable(); Assert.Single(registered);
      Object.Destroy(manager.gameObject);
      Engine.Frame(); Assert.Empty(registered);
    }

    [Fact]
    public void SimpleButton_TurnsAMouseUpIntoAClick() {
      Button("Russian").AddComponent<SimpleButton>().SendMessage("OnMouseUp");
      Assert.Equal("Russian", Current);
    }

    private static IEnumerator Count(List<float> ticks) {
      while (true) { ticks.Add(Time.time); yield return new WaitForSeconds(1f); }
    }

    [Fact]
    public void CoroutineManagers_RunCoroutines_OnlyI2sSurvivesASceneLoad() {
      List<float> ticks = new List<float>();
      I2.CoroutineManager.Start(Count(ticks));
      I2.CoroutineManager manager = I2.CoroutineManager.pInstance;
      I2.Loc.CoroutineManager locManager = I2.Loc.CoroutineManager.pInstance;
      Assert.Same(locManager, I2.Loc.CoroutineManager.pInstance);
      Engine.Run(2.5f); Assert.Equal(3, ticks.Count);
      SceneManager.RegisterScene("LocalizationTestsEmpty", 97, () => { });
      SceneManager.LoadScene("LocalizationTestsEmpty");
      Engine.Run(1f); Assert.Equal(4, ticks.Count);
      Assert.True(manager != null && manager == I2.CoroutineManager.pInstance);
      Assert.True(locManager == null);
    }
  }
}

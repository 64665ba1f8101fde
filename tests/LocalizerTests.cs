/*
 * Covers Localizer in two ways. One test builds a language table from text in memory and registers
 * it as a resource. The other clears the singleton and its event by reflection, so that it picks a
 * language again from the save and the device. Each test restores English in finally, so later
 * tests see English labels.
 */
using System.Reflection;
using GameCore.Localization;
using UnityEngine;
using Xunit;

/// <summary>Localizer: the tab-separated tables and the choice of language.</summary>
public class LocalizerTests {

    [Fact]
    public void TableTakesKeyTabValueLinesFirstOneWins() {
        Play.Fresh();
        GameObject go = new GameObject("Test");
        Localization table = go.AddComponent<Localization>();
        table.langCode = "Test";
        // The lines cover a CRLF ending, an escaped \n that becomes a line break, a line with no
        // tab, an empty line, a repeated key and a line with a third column.
        table.excelLocalization = new TextAsset("a\tA\r\nb\tone\\ntwo\nshort\n\ndup\tfirst\ndup\tsecond\nc\tC\tdropped\n");
        // The table is registered at Languages/Test, the path that SetLang("Test") is expected to
        // load.
        Resources.Register("Languages/Test", go);
        try {
            Localizer.instance.SetLang("Test");
            Assert.Equal("A", Localizer.instance.GetText("a"));
            Assert.Equal("one\ntwo", Localizer.instance.GetText("b"));
            Assert.Equal("first", Localizer.instance.GetText("dup"));
            Assert.Equal("C", Localizer.instance.GetText("c"));
            // A key whose line has no tab and a key that is not present both return the key text
            // itself.
            Assert.Equal("short", Localizer.instance.GetText("short"));
            Assert.Equal("unknown", Localizer.instance.GetText("unknown"));
        } finally {
            Localizer.instance.SetLang("English");
        }
    }

    // null: nothing saved yet, so the device's language is tried first.
    [Theory]
    [InlineData(null, SystemLanguage.Russian, "Russian", "Продать")]
    [InlineData(null, SystemLanguage.French, "English", "Sell")]
    [InlineData("Klingon", SystemLanguage.English, "English", "Sell")]
    [InlineData("Russian", SystemLanguage.English, "Russian", "Продать")]
    public void LanguageIsTheSavedOneOrTheDevicesOrEnglish(string saved, SystemLanguage device, string language, string sell) {
        Play.Fresh();
        if (saved != null) {
            PlayerPrefs.SetString("currentLang", saved);
        }
        Application.systemLanguage = device;
        // A new singleton, heard by no label of the scenes that the engine reset ended.
        typeof(Localizer).GetField("OnChangedLanguage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(Localizer).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        try {
            // The chosen language is also written back to currentLang, even when the saved name
            // was unknown.
            Assert.Equal(language, Localizer.instance.Language);
            Assert.Equal(sell, Localizer.instance.GetText("Sell"));
            Assert.Equal(language, PlayerPrefs.GetString("currentLang"));
        } finally {
            Application.systemLanguage = SystemLanguage.English;
            Localizer.instance.SetLang("English");
        }
    }
}

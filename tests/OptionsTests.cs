/*
 * Drives the options panel and the app's pause and resume in Shop1. It covers the sound and
 * reminder toggles, the link and restore buttons, reminders scheduled on leaving and cancelled on
 * return, and switching the labels to Russian. The link and restore buttons are checked through
 * the console text they write, which the first test captures.
 */
using System;
using System.IO;
using Assets.SimpleAndroidNotifications;
using GameCore.Localization;
using UnityEngine;
using Xunit;

public class OptionsTests {

    const string Options = "Main Camera/Canvas/OptionsPanel/";

    [Fact]
    public void OptionsSwitchSoundAndRemindersOffOpenTheLinkAndRestore() {
        MainScript main = Play.Shop();
        // Console output is redirected only for the clicks and is put back in finally, even if a
        // click throws.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try {
            Play.Click("Main Camera/Canvas/OptionsButton");
            Play.Click(Options + "SoundButton");
            Play.Click(Options + "NotificationsButton");
            Play.Click(Options + "LinkButton");
            Play.Click(Options + "RestoreButton");
            Play.Click(Options + "CloseButton");
            // Pausing schedules a reminder, as the next test shows, so with reminders switched off
            // none may appear.
            EngineLoop.Pause(true);
        } finally {
            Console.SetOut(console);
        }

        Assert.False(AudioManager.instance.audioSourceSounds.enabled);
        Assert.False(AudioManager.instance.audioSourceMusic.enabled);
        // Turning sound off also disables a floor's own AudioSource, not only the shared manager's
        // sources.
        Assert.False(main.workshops[0].GetComponent<AudioSource>().enabled);
        Assert.False(Play.Find(Options + "SoundButton/On").activeSelf);
        Assert.False(Play.Find(Options + "NotificationsButton/On").activeSelf);
        Assert.Empty(NotificationManager.Scheduled);
        Assert.Contains("OpenURL https://example.com/more-games", output.ToString());
        Assert.Contains("Restoration process failed", output.ToString());
        Assert.False(Play.Find(Options.TrimEnd('/')).activeSelf);
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void LeavingSchedulesAReminderForWhenTheClosedShopStopsEarningAndComingBackCancelsIt() {
        Play.Shop();
        Play.Type("pause");
        NotificationParams reminder = Assert.Single(NotificationManager.Scheduled);
        // The delay equals the 2 h a closed shop keeps earning when no work-time stat has been
        // bought.
        Assert.Equal(TimeSpan.FromHours(2), reminder.Delay);
        Assert.Equal(Localizer.instance.GetText("notificationTitle"), reminder.Title);
        // The title must not be the key itself, so it came from the language table.
        Assert.NotEqual("notificationTitle", reminder.Title);

        Play.Type("resume");
        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void ChoosingALanguageRewritesTheLabels() {
        Play.Shop();
        string[] labels = { Options + "CloseButton/Text", "Main Camera/Canvas/TopPanel/CharacterButton/Text", "Workshops/Workshop1/Canvas/NameText" };
        string[] keys = { "close", "character_title", "workshop_1" };
        string[] english = Array.ConvertAll(labels, Play.TextAt);
        try {
            Play.Click("Main Camera/Canvas/OptionsButton");
            Play.Click(Options + "Languages/LangButton(Clone)#2");
            Assert.Equal("Russian", PlayerPrefs.GetString("currentLang"));
            // Each label must change from its English text to the entry the Russian table gives
            // for its key.
            for (int i = 0; i < labels.Length; i++) {
                Assert.NotEqual(english[i], Play.TextAt(labels[i]));
                Assert.Equal(Localizer.instance.GetText(keys[i]), Play.TextAt(labels[i]));
            }
        } finally {
            // English is restored for the tests that follow.
            Localizer.instance.SetLang("English");
        }
        Assert.Empty(Play.exceptions);
    }
}

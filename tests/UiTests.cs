/*
 * Checks two UI components: LanguageSelection filling a UIPopupList with the known languages and
 * passing the chosen value to Localization.language, and UIButtonActivate setting its target's
 * active state when it receives an OnClick message.
 */
using UnityEngine;
using Xunit;

public class UiTests
{
    [Fact]
    public void TheLanguagePopupListsTheKnownLanguagesAndSetsTheChosenOne()
    {
        Scene.New();
        UIPopupList popup = Scene.Add<UIPopupList>("Popup");
        popup.gameObject.AddComponent<LanguageSelection>();
        // One frame lets LanguageSelection fill the popup before its items are read.
        PlayerLoop.Frame();

        Assert.Equal(new[] { "English", "Chinese" }, popup.items);
        Assert.Equal(Localization.language, popup.value);
        // Setting the value alone updates Localization.language, with no frame in between.
        popup.value = "Chinese";
        Assert.Equal("Chinese", Localization.language);
    }

    [Fact]
    public void AClickSetsTheTargetsStateAndDoesNothingWithoutATarget()
    {
        Scene.New();
        UIButtonActivate button = Scene.Add<UIButtonActivate>("Button");
        GameObject target = new GameObject("Target");
        button.target = target;
        button.state = false;
        button.gameObject.SendMessage("OnClick");
        Assert.False(target.activeSelf);

        button.state = true;
        button.gameObject.SendMessage("OnClick");
        Assert.True(target.activeSelf);

        // With no target the click changes nothing, so the target keeps the active state from the
        // previous click.
        button.target = null;
        button.state = false;
        button.gameObject.SendMessage("OnClick");
        Assert.True(target.activeSelf);
    }
}

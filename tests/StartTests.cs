/*
 * Checks start-up from the splash scene to the game scene, then what Start Game does. A first
 * launch in the main menu plays casual music and leaves the player disabled. A new player starting
 * the game goes to the tutorial. A second session with TutorialFinished set to 1 starts in the
 * village instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void Job01_SplashFadesToBlackThenLoadsTheGame()
    {
        SceneManager.LoadScene(0);
        PlayerLoop.Step();
        // The waits add up to 2.9 s, 3.8 s and 4.3 s. The fade-in has not begun at 2.9 s and has
        // begun by 3.8 s. The GameManager appears only by 4.3 s, so the fade runs before the next
        // scene's manager exists.
        Do("wait 2.9");
        Assert.False(ScreenFader.Instance.FadingIn);
        Do("wait 0.9");
        Assert.True(ScreenFader.Instance.FadingIn);
        Assert.True(GameManager.Instance == null);
        Do("wait 0.5");
        Assert.True(GameManager.Instance != null);
        Assert.True(Object("FCMBridge").activeInHierarchy);
    }

    [Fact]
    public void Job02_StartGameGivesANewPlayerTheTutorialAndAReturningOneTheVillage()
    {
        LoadGame();
        Assert.True(Object("MainMenuUI").activeSelf);
        Assert.False(Object("InGame").activeSelf);
        Assert.Equal("Music_Casual", Show("Music", "AudioSource.clip"));
        Assert.False(PlayerController.Instance.enabled);

        Do("press Managers StartGame");
        Do("wait 3");
        Assert.False(GameManager.Instance.MainMenuActive);
        Assert.False(Object("MainMenu").activeSelf);
        Assert.True(PlayerController.Instance.enabled);
        Assert.True(Object("CameraRig").activeSelf);
        Assert.True(Object("InGame").activeSelf);
        Assert.True(Object("Area_Tutorial").activeSelf);
        Assert.Equal("Welcome to the tutorial\nfollow the path.", Show("DialogText", "Text.text"));

        // Reset and Register begin a second session inside the same test, so the preference set
        // next is read by a fresh StartGame.
        PlayerLoop.Reset();
        Scenes.Register();
        PlayerPrefs.SetInt("TutorialFinished", 1);
        StartGame();
        Assert.True(Object("Area_Home").activeSelf);
        Assert.False(Object("Area_Tutorial").activeSelf);
    }
}

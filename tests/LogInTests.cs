/*
 * Checks the start of the game from the splash screen through log-in, using Game to start scenes
 * and run scripted waits, clicks, taps, key presses and messenger messages, then asserting on
 * scene names, objects, PlayerPrefs and Connection state. Each test starts its own scene, so the
 * tests do not rely on one another's order.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LogInTests
    {
        [Fact]
        public void SplashRunsItsSequenceThenLoadsLogIn()
        {
            Game.Start();
            // Checkpoints along the splash timeline: messenger init and the moved black object by
            // 3.1 s, a fully opaque frame and the copy object by 8.1 s, the splash audio still
            // playing in Splash at 12.1 s, and LogIn by 16.1 s.
            Game.Do("wait 3.1");
            Assert.True(Game.Logged("[messenger] init"));
            Assert.True(Game.Find("black").transform.position.x > 3);
            Game.Do("wait 5");
            Assert.True(Game.Get<GUITexture>("frame").color.a >= 1);
            Assert.True(Game.Find("copy").activeSelf);
            Game.Do("wait 4");
            Assert.True(Game.Get<AudioSource>("SplashScreen").isPlaying);
            Assert.Equal("Splash", Application.loadedLevelName);
            Game.Do("wait 4");
            Assert.Equal("LogIn", Application.loadedLevelName);
            Game.NoErrors();
            Game.Start();
            // Doubling timeScale on a fresh start is expected to reach LogIn within a 9-second
            // wait.
            Time.timeScale = 2;
            Game.Do("wait 9");
            Assert.Equal("LogIn", Application.loadedLevelName);
        }

        [Fact]
        public void GuestGoesToTheShopThroughTheLoadingScreen()
        {
            Game.Start("LogIn");
            Game.Do("wait 0.1", "click btn_guest");
            Assert.Equal("Shop", Application.loadedLevelName);
            Assert.True(Connection.isGuest);
            // A guest must not leave a saved id behind.
            Assert.False(PlayerPrefs.HasKey("bbmid"));
        }

        [Fact]
        public void RegisterResponseStoresTheIdAndLoadsTheShop()
        {
            Game.Start("LogIn");
            Game.Do("wait 0.1", "message registerResponse?status=ok&bbmId=ABC123", "wait 0.1");
            Assert.Equal("ABC123", PlayerPrefs.GetString("bbmid"));
            Assert.False(Connection.isGuest);
            Assert.Equal("Shop", Application.loadedLevelName);
        }

        [Fact]
        public void LogInButtonRegistersOnAndroidOnlyAndAFailureShowsBack()
        {
            Game.Start("LogIn");
            Game.Do("wait 0.1", "click btn_login");
            // Off Android the button only shows the connecting text and never registers.
            Assert.False(Game.Logged("[messenger] register"));
            Assert.Equal("Connecting To Server", Game.Get<GUIText>("Top Text").text);
            Application.platform = RuntimePlatform.Android;
            Game.Do("tap btn_login");
            Assert.True(Game.Logged("[messenger] register"));
            // On Android the register call is expected to fail at once here, so the failure text
            // replaces the login panel until BackBtn restores it.
            Assert.Equal("Login Failed", Game.Get<GUIText>("Top Text").text);
            Assert.False(Game.Find("login").activeSelf);
            Game.Do("tap BackBtn");
            Assert.True(Game.Find("login").activeSelf);
            Assert.False(Game.Find("Connecting").activeSelf);
            Assert.Equal("LogIn", Application.loadedLevelName);
        }

        [Fact]
        public void MalformedResponseFailsAndOtherMessagesAreBuffered()
        {
            Game.Start("LogIn");
            // A registerResponse with no parameters counts as a failure; a deviceMessage received
            // on this screen is kept in bbmMessageBuffer instead of being acted on.
            Game.Do("wait 0.1", "message registerResponse", "wait 0.1");
            Assert.Equal("Login Failed", Game.Get<GUIText>("Top Text").text);
            Assert.True(Game.Find("BackBtn").activeInHierarchy);
            Game.Do("message deviceMessage?context=x");
            Assert.Equal(new[] { "deviceMessage?context=x" }, Connection.bbmMessageBuffer);
            Assert.Equal("LogIn", Application.loadedLevelName);
        }

        [Fact]
        public void SavedIdGoesStraightToTheShop()
        {
            Game.Start("LogIn");
            // The response carries a bbmId but no status, and that id is still stored for the next
            // start.
            Game.Do("wait 0.1", "message registerResponse?bbmId=PIN9", "wait 0.1");
            // keepPrefs carries the saved id into a fresh Splash start, which is expected to skip
            // LogIn and end in Shop within 14 s.
            Game.Start("Splash", keepPrefs: true);
            Game.Do("wait 14");
            Assert.Equal("Shop", Application.loadedLevelName);
            Assert.Equal("PIN9", Connection.bbmID);
            Assert.False(Connection.isGuest);
        }

        [Fact]
        public void EscapeQuits()
        {
            Game.Start("LogIn");
            Game.Do("wait 0.1", "key Escape");
            Assert.True(Host.QuitRequested);
            Assert.True(Game.Logged("[quit]"));
        }

        [Fact]
        public void LoadingScreenLoadsTheNextScene()
        {
            Game.Start("LogIn");
            // nextScene is set both before and after the LoadingScreen start, and that screen is
            // expected to load the named scene within 0.1 s.
            PlayerData.nextScene = "Game";
            Game.Start("LoadingScreen", keepPrefs: true);
            PlayerData.nextScene = "Game";
            Game.Do("wait 0.1");
            Assert.Equal("Game", Application.loadedLevelName);
        }
    }
}

using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SplashTests : GameTest
    {
        [Fact]
        public void SplashWaitsTwoSecondsFillsTheSliderThenLoadsItsScene()
        {
            bool loaded = false;
            Slider slider = null;
            Host.RegisterScene("MainMenu", 0, () => loaded = true);
            Host.RegisterScene("Splash", -1, () =>
            {
                SplashScript splash = Add<SplashScript>("Splash");
                splash.levelName = "MainMenu";
                splash.loadingSlider = slider = Add<Slider>("Slider");
            });
            Host.LoadScene("Splash");

            Host.Run(2f);
            Assert.Equal(0f, slider.value);
            Host.Run(0.06f);
            Assert.True(slider.value > 0f && slider.value < 0.9f);
            Assert.False(loaded);
            Host.Run(0.2f);
            Assert.Equal(0.9f, slider.value, 3);
            Assert.True(loaded);
            Assert.Empty(Host.exceptions);
        }
    }
}

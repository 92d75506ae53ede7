using FarseerPhysics;
using Microsoft.Xna.Framework;
using Xunit;

namespace Serpentes.Tests;

[Collection("Game")]
public class StartTests(GameFixture game)
{
    [Fact]
    public void StartsFullScreenWithLoadingScreenThenFrameRate()
    {
        game.Do(() =>
        {
            Assert.Equal("Serpentes", game.Game.Window.Title);
            Assert.Equal(1280, game.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(720, game.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.True(game.Game.GraphicsDevice.PresentationParameters.IsFullScreen);
        });
        // Dark red loading screen with the loading image spinning about the screen centre.
        Assert.Equal(new Color(74, 19, 22), game.StartupFrame[5 * 1280 + 5]);
        Assert.Equal(new Color(128, 128, 128), game.StartupFrame[360 * 1280 + 640]);
        // Level 1 loaded in the background; the frame rate is drawn on top, bottom left.
        Assert.True(game.Level.IsReady);
        game.Seconds(1.5);
        Color[] frame = game.Do(game.Capture);
        int white = 0;
        for (int y = 690; y < 712; y++)
            for (int x = 20; x < 120; x++)
                if (frame[y * 1280 + x].R > 200) white++;
        Assert.True(white > 20, "frame-rate text drawn");
    }
}

using System.Diagnostics;
using Xunit;

namespace Serpentes.Tests;

/// <summary>The game ends itself with Environment.Exit, so these run it as a child process.</summary>
[Collection("Game")]
public class ExitTests
{
    private static (int code, string output) RunGame(string mode)
    {
        // The assembly holding GameFixture is run through dotnet; its path is quoted so a path
        // with spaces stays one argument. The working directory is the test output folder, the
        // same one GameFixture switches to.
        var start = new ProcessStartInfo("dotnet", $"\"{typeof(GameFixture).Assembly.Location}\" {mode}")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        using Process process = Process.Start(start);
        var output = new System.Text.StringBuilder();
        // Output lines arrive on another thread, hence the lock. At end of stream e.Data is null,
        // which only appends an empty line.
        process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        // A child that hangs is killed with its whole process tree, and the test fails, instead of
        // blocking the run forever.
        if (!process.WaitForExit(TimeSpan.FromMinutes(4)))
        {
            process.Kill(true);
            Assert.Fail("the game did not end");
        }
        // The parameterless WaitForExit also waits until redirected output has been fully read, so
        // the last lines (such as the Term line) are not lost.
        process.WaitForExit();
        lock (output)
            return (process.ExitCode, output.ToString());
    }

    [Fact]
    public void EscapeEndsTheGameWithExitCode0()
    {
        var (code, output) = RunGame("escape");
        Assert.Equal(0, code);
        Assert.Contains("Wwise: Term", output);
    }

    [Fact]
    public void CreditsScrollThenEndTheGameWithExitCode0()
    {
        var (code, output) = RunGame("credits");
        Assert.Equal(0, code);
        Assert.Contains("credits scrolling", output);
        Assert.Contains("Wwise: Term", output);
    }
}

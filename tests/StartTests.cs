/*
 * Runs the Example program as a separate process with a language and a model. It feeds the program
 * a command script on standard input and checks the printed text.
 */
using System.Diagnostics;
using Xunit;

public class StartTests : Phone
{
    [Fact]
    public void ExampleDownloadsTheModelShowsTheScreenAndEndsWhenTheNativeAppTakesControlBack()
    {
        var start = new ProcessStartInfo("dotnet", $"{System.AppContext.BaseDirectory}Example.dll zh-Hans {Model("robot")}")
        { RedirectStandardInput = true, RedirectStandardOutput = true, Environment = { ["TMPDIR"] = storage } };
        using var run = Process.Start(start);
        // The script includes an unknown command and a message to a missing object, and each must
        // be reported.
        run.StandardInput.Write("send Manager jumpSLAM\nwait 1\nscreen\nfly\nsend Nobody x\nsend DownLoad jumpNative\nscreen\n");
        run.StandardInput.Close();
        var output = run.StandardOutput.ReadToEnd();
        run.WaitForExit();
        Assert.Contains("HelpPanel: at (540, 960, 0) rotation (0, 0, 0) scale (1, 1, 1); image helpInfo-zh-Hans", output);
        Assert.Contains("unknown command: fly", output);
        Assert.Contains("no object Nobody on the screen", output);
        // Nothing follows the handover line, not even output from the final screen command.
        Assert.EndsWith("closeUnity, back to the app\n", output);
        Assert.DoesNotContain("Slider:", output);
    }
}

/*
 * Tests the utility library: a log manager that holds messages logged from worker threads and
 * prints them on a later frame, its rule of one instance across a scene change, stack-trace
 * shortening, splitting a log into title and body, case conversion and null-tolerant string
 * helpers. Console text is captured by Output so each assertion compares one string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using ZaldeLix.Utility;

public class UtilityTests : SceneTest
{
    /// <summary>
    /// Swaps Console.Out for a StringWriter while run executes, and the finally block restores the
    /// old writer even if run throws. Line breaks become "|" so the expected text fits on one line.
    /// </summary>
    static string Output(Action run)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString().Replace(Environment.NewLine, "|");
    }

    [Fact]
    public void ThreadLogIsWrittenByNextUpdate()
    {
        var manager = ThreadSaveLogManager.Instance;
        var thread = new Thread(() => manager.Log("from thread"));
        // Logging on the worker thread prints nothing by itself. The text appears only once
        // Frames(1) runs on the test's thread.
        Assert.Equal("", Output(() =>
        {
            thread.Start();
            thread.Join();
        }));
        Assert.Equal("from thread|", Output(() => Frames(1)));
    }

    [Fact]
    public void SecondLogManagerRemovesItself()
    {
        GameObject first = new GameObject("Log", typeof(ThreadSaveLogManager)), second = new GameObject("Log2", typeof(ThreadSaveLogManager));
        Assert.Equal("Warning: Multiple ThreadSaveLogManagers in scene.|", Output(() => Frames(1)));
        // The second GameObject still exists but has lost its ThreadSaveLogManager component.
        Assert.True(second != null && second.GetComponent<ThreadSaveLogManager>() == null);
        Application.LoadLevel("Next");
        Frames(1);
        // The surviving first manager stays the Instance after level "Next" loads.
        Assert.Same(first.GetComponent<ThreadSaveLogManager>(), ThreadSaveLogManager.Instance);
    }

    [Fact]
    public void MinifyStackTraceShortensUnityLines()
    {
        string trace = "Game.Dog.Bark (Int32 Single) (at Assets/Scripts/Dog.cs:12)\n\n  at System.Foo ()\n";
        // The blank line and the trailing newline are dropped, and only the Unity-style "(at
        // path:line)" line is rewritten.
        Assert.Equal("Game.Dog.Bark(Int32 Single) @Dog.cs#12" + Environment.NewLine + "  at System.Foo ()", DataEncoding.MinifyStackTrace(trace));
        Assert.Null(DataEncoding.MinifyStackTrace(null));
    }

    /// <summary>
    /// When the colon comes late or is missing, the title is a shortened prefix and the body is the
    /// whole log.
    /// </summary>
    [Theory]
    [InlineData(" Error: Object\nat Foo ", "Error", "Object\nat Foo")]
    [InlineData("Assertion failed in the loading of level two: bad", "Assertion failed in the loading", null)]
    [InlineData("abcdefghijklmnopqrstuvwxyzabcdefghijkl: x", "abcdefghijklmnopqrstuvwxyzabcdefgh", null)]
    [InlineData("Short message", "Short message", null)]
    [InlineData(null, null, null)]
    public void SplitLogSplitsTitleAndBody(string log, string title, string body)
    {
        // A null body in the data means the expected body is the unchanged log.
        Assert.Equal(new KeyValuePair<string, string>(title, body ?? log), DataEncoding.SplitLog(log));
    }

    [Theory]
    [InlineData("P", "my_value", "MyValue")]
    [InlineData("C", "My value", "myValue")]
    [InlineData("U", "myValue", "MY_VALUE")]
    [InlineData("L", "MyHTMLValue", "my-htmlvalue")]
    [InlineData("S", "helloWorld", "hello World")]
    [InlineData("P", "abc2def 9x", "Abc2Def9X")]
    [InlineData("U", "__lead", "LEAD")]
    [InlineData("P", null, null)]
    public void FormatsCase(string format, string value, string expected)
    {
        // The format letter picks the extension method. A null value yields null (last row).
        Assert.Equal(expected, format switch
        {
            "P" => value.ToPascalCase(),
            "C" => value.ToCamelCase(),
            "U" => value.ToSeparatedUpper(),
            "L" => value.ToSeparatedLower(),
            _ => value.ToSeparated(),
        });
    }

    [Fact]
    public void NullSafeChecksAndCapitalize()
    {
        string none = null;
        // Safe on null gives nothing without a fallback and the fallback with one, so the sum is
        // "x".
        Assert.Equal("x", none.Safe() + none.Safe("x"));
        Assert.True(none.IsNullOrEmpty() && "".IsNullOrEmpty() && !" ".IsNullOrEmpty());
        Assert.True(none.IsNullOrWhiteSpace() && " \t".IsNullOrWhiteSpace() && !" a".IsNullOrWhiteSpace());
        Assert.True("Apple TV Remote".ContainsNoCase("apple tv") && !none.ContainsNoCase("a"));
        // Leading spaces are kept and the first letter is uppercased, while a leading digit leaves
        // the string unchanged.
        Assert.Equal("  Hello world", StringExtensions.Capitalize("  hello world"));
        Assert.Equal("12", StringExtensions.Capitalize("12"));
        Assert.Null(StringExtensions.Capitalize(null));
    }
}

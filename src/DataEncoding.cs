/*
 * Shortens Unity stack traces and splits log messages into a short name and a body. Both public
 * methods catch any exception and fall back to returning the input unchanged.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public static class DataEncoding
{
	#region Constants

	private const string METHOD = "method";
	private const string PARAMETERS = "parameters";
	private const string PATH = "path";
	private const string LINE_NUMBER = "linenumber";

	/// <summary>
	/// Matches lines of the form "Ns.Class.Method (Type) (at Dir/File.cs:12)", capturing the
	/// method, the parameter list, the path and the line number.
	/// </summary>
	static Regex STACK_TRACE_LINE_MATCHER = new Regex("^(?<method>(\\w+\\.)*\\w+) (?<parameters>\\((\\w+ ?)*\\)) \\(at (?<path>[\\w:\\/\\. ]+):(?<linenumber>\\d+)\\)$");

	private const string STACK_TRACE_LINE_FORMAT = "{0}{1} @{2}#{3}";

    private static char[] PRIMARY_LOG_SPLITTERS = new[] { ':', '.', '\n' };
    private static char[] SECONDARY_LOG_SPLITTERS = new[] { ' ' };

    private const int MAX_NAME_SIZE = 34;

    #endregion
	/// <summary>
	/// Processes the text line by line: empty lines are dropped, and lines the pattern does not
	/// match are kept as they are.
	/// </summary>
	public static string MinifyStackTrace(string stackTrace)
	{
		try
		{
			var res = new System.Text.StringBuilder();
			using (var reader = new StringReader(stackTrace))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if(!string.IsNullOrEmpty(line))
					{
						res.AppendLine(MinifyStackTraceLine(line));
					}
				}
			}
			return res.ToString().Trim();
		} catch(Exception)
		{}
		return stackTrace;
	}

	private static string MinifyStackTraceLine(string line)
	{
		var match = STACK_TRACE_LINE_MATCHER.Match(line.Trim());
		var groups = match.Groups;

		var method = groups[METHOD].Success ? groups[METHOD].Value.Trim() : null;
		var parameters = groups[PARAMETERS].Success ? groups[PARAMETERS].Value.Trim() : null;			
		var path = groups[PATH].Success ? groups[PATH].Value.Trim() : null;			
		var linenumber = groups[LINE_NUMBER].Success ? groups[LINE_NUMBER].Value.Trim() : null;
		
		// The shortened form is used only when all four groups captured text.
		if(!string.IsNullOrEmpty(method) && !string.IsNullOrEmpty(parameters) && !string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(linenumber))
		{
			try
			{
				path = Path.GetFileName(path);
			}catch(Exception)
			{}
			
			return string.Format(STACK_TRACE_LINE_FORMAT, method, parameters, path, linenumber);
		}
		return line;
	}

    /// <summary>
    /// The name is the text before the first ':', '.' or newline, if that character comes after
    /// position 0 and within the first 34 characters. Otherwise, a log shorter than 34 characters
    /// is its own name. A longer log is cut at the last space that comes before position 34, or at
    /// 34 itself if no such space exists. Example: "Player: died" splits into "Player" and "died".
    /// </summary>
    public static KeyValuePair<String, String> SplitLog(String log)
    {
        try
        {
            log = log.Trim();

            var charLog = log.ToCharArray();
            var splitIndex = System.Array.FindIndex(charLog, (char c) => PRIMARY_LOG_SPLITTERS.Contains(c));
            var splitSize = splitIndex;

            if (splitIndex < 1 || splitIndex == log.Length || splitIndex > MAX_NAME_SIZE)
            {
                // With −1, Substring(splitIndex + 1) returns the whole log, so in the fallback the
                // body repeats the full text.
                splitIndex = -1;

                if (log.Length < MAX_NAME_SIZE)
                {
                    splitSize = log.Length;
                }
                else
                {
                    int index = 0;
                    // Keeps the index of the last space found before MAX_NAME_SIZE. The loop stops
                    // when no further space exists or the next one is at 34 or beyond.
                    while (index < MAX_NAME_SIZE && index > -1)
                    {
                        splitSize = index;
                        index = System.Array.FindIndex(charLog, index + 1, (char c) => SECONDARY_LOG_SPLITTERS.Contains(c));
                    }

                    if (splitSize < 1)
                    {
                        splitSize = MAX_NAME_SIZE;
                    }
                }
            }

            return new KeyValuePair<string, string>(log.Substring(0, splitSize).Trim(), log.Substring(splitIndex + 1).Trim());
        }
        catch (Exception)
        {
        }

        // Reached only after an exception. A null log, for example, throws at Trim and comes back
        // as a pair of nulls.
        return new KeyValuePair<string, string>(log, log);
    }
}

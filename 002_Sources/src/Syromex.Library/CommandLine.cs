namespace Syromex.Library;

using System;
using System.Collections.Generic;

public static class CommandLine
{
    /// <summary>
    /// Determines if parameter is existing in command line.
    /// </summary>
    /// <param name="name">Parameter to search for.</param>
    /// <returns>True, if parameter exists.</returns>
    public static bool HasParameter(string name)
    {
        return CommandLine.HasParameter(name, out _);
    }

    /// <summary>
    /// Determines if parameter is existing in command line.
    /// </summary>
    /// <param name="name">Parameter to search for.</param>
    /// <param name="value">Parameter value if exists.</param>
    /// <returns>True, if parameter exists.</returns>
    public static bool HasParameter(string name, out string value)
    {
        return CommandLine.HasParameter(name, ['-', '/'], true, out value);
    }

    /// <summary>
    /// Determines if string argument is existing in string array.
    /// </summary>
    /// <param name="args">Array to search in.</param>
    /// <param name="startIndex">Index from which search begins.</param>
    /// <param name="name">String to search for.</param>
    /// <param name="value">Parameter value if exists.</param>
    /// <returns>True, if string exists.</returns>
    public static bool HasParameter(string[] args, int startIndex, string name, out string value)
    {
        return CommandLine.HasParameter(args, startIndex, name, ['-', '/'], true, out value);
    }

    /// <summary>
    /// Determines if parameter is existing in command line.
    /// </summary>
    /// <param name="name">Parameter to search for.</param>
    /// <param name="prefixes">Possible starting parameter separator characters.</param>
    /// <param name="ignoreCase">If true, the parameter will be case insensitive, otherwise false if important.</param>
    /// <param name="value">Parameter value if exists.</param>
    /// <returns>True, if parameter exists.</returns>
    public static bool HasParameter(string name, char[] prefixes, bool ignoreCase, out string value)
    {
        return CommandLine.HasParameter(Environment.GetCommandLineArgs(), 1, name, prefixes, ignoreCase, out value);
    }

    /// <summary>
    /// Determines if string is existing in string array.
    /// </summary>
    /// <param name="args">Array to search in.</param>
    /// <param name="startIndex">Index from which search begins.</param>
    /// <param name="name">String to search for.</param>
    /// <param name="prefixes">Possible starting parameter separator characters.</param>
    /// <param name="ignoreCase">If true, the string will be case insensitive, otherwise false if important.</param>
    /// <param name="value">Parameter value if exists.</param>
    /// <returns>True, if string exists.</returns>
    public static bool HasParameter(string[] args, int startIndex, string name, char[] prefixes, bool ignoreCase, out string value)
    {
        bool found = false;
        value = string.Empty;

        // Search in all accepted param. start separators.
        List<char> prefixList = new(prefixes);

        // Create string comparison parameter based on the value of case insensitive.
        var idx = StringComparison.CurrentCulture;
        if (ignoreCase) idx = StringComparison.CurrentCultureIgnoreCase;

        // Iterate through all parameters starting from specified index.
        for (int index = startIndex; index < args.Length; index++)
        {
            // Get the parameter.
            string temp = args[index];

            // Check if first char in parameter string exists in the parameter start chars list.
            if (prefixList.IndexOf(temp[0]) >= 0)
            {
                // Remove the first char from param, left trim and right  trim.
                string param2 = temp.Substring(1).Trim();

                // Check if parameter has been found.
                if (param2.StartsWith(name, idx))
                {
                    // Check if parameter has at least the parameter length amount of chars.
                    if (param2.Length >= name.Length)
                    {
                        // Parameter found, get the available value.
                        found = true;

                        // Get the parameter value, if there is none, it will have the value string.Empty.
                        value = param2.Substring(name.Length);
                        if (!string.IsNullOrEmpty(value)) return true;
                    }
                }
                else if (found)
                {
                    // Another parameter follows the found one, so the found parameter has no value.
                    break;
                }
            }
            else if (found)
            {
                // If in previous iteration the parameter has been found, and the cur param didn't start with valid param start char,
                // it is assumed to be the value of the param that found in previous iteration.
                value = temp;
                break;
            }
        }

        return found;
    }
}

/*
 * Builds strings of random symbols of a given length, optionally without repeated symbols.
 */
using UnityEngine;

public static class ProfanityGenerator 
{
  static char defaultSymbol = '#';
  static char[] symbols = new char[]{
    '!',
    '@',
    '#', 
    '%',
    '*',
    '?'
  };

  public static string GetString(int length, bool repeat = false)
  {
    string profanityString = string.Empty;

    while (profanityString.Length < length)
    {
      string symbol = GetRandomSymbol().ToString();
      // Repeats are allowed when requested or when length exceeds the symbol count. Otherwise only
      // unused symbols are added, so length 3 gives three distinct symbols.
      if (repeat || (!repeat && length > symbols.Length) || (!repeat && !profanityString.Contains(symbol)))
      {
        profanityString += symbol;
      }
    }

    return profanityString;
  }

  static char GetRandomSymbol()
  {
    if (symbols.Length <= 0)
    {
      return defaultSymbol;
    }
    return symbols[Random.Range(0, symbols.Length)];
  }
}

/*
 * Runs each console line on the launched phone until quit.
 */
using System;

namespace AndroidHost
{
  static class Program
  {
    static void Main()
    {
      using Phone phone = new Phone();
      Console.Write(phone.Launch());
      string line;
      while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
      {
        Console.WriteLine($"> {line}");
        Console.Write(phone.Run(line));
      }
    }
  }
}

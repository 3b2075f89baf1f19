// The stand-in host's start: one command a line on standard input, the screen printed after each.
using System;

namespace melriMex.Host
{
    public static class Program
    {
        public static void Main()
        {
            var phone = new Phone();
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0)
                    continue;
                phone.Run(line);
                Console.WriteLine(phone.Screen());
            }
        }
    }
}

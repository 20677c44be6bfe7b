using System;

namespace Ixberex
{
    /// <summary>
    /// Log lines (info, warning, error) to standard error.
    /// </summary>
    public static class Log
    {
        public static void i(object msg)
        {
            Console.Error.WriteLine("[I] " + msg);
        }

        public static void w(object msg)
        {
            Console.Error.WriteLine("[W] " + msg);
        }

        public static void e(object msg)
        {
            Console.Error.WriteLine("[E] " + msg);
        }
    }
}

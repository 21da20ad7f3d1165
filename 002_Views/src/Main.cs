using System;
using System.Windows.Interop;

namespace ProductApp
{
    // The plug-in's part: hands the application and the page address (the first argument) to the host.
    public static class Program
    {
        public static int Main(string[] args)
        {
            return SilverlightHost.Run(new App(), args[0], Console.In, Console.Out);
        }
    }
}

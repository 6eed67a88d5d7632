// Stands in for DfuSeDemo.exe, the chip vendor's DFU tool: takes the .dfu file it is given and
// reports the download done (no device is programmed).
using System;
using System.IO;

namespace DfuSeDemo
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("DfuSe: no .dfu file given");
                return 1;
            }
            var length = new FileInfo(args[0]).Length;
            Console.WriteLine("DfuSe: " + Path.GetFileName(args[0]) + " (" + length + " bytes) downloaded to the device in DFU mode: done");
            return 0;
        }
    }
}

// Does the calling program's part: Example.exe create <file> <ls> | obtain <file> | uninstall <file>
using System;

namespace TVM.Example
{
    static class Program
    {
        static void Main(string[] args)
        {
            switch (args[0])
            {
                case "create":
                    Console.WriteLine(TVInterop.CreateLockingMechanism(args[1], int.Parse(args[2])));
                    break;
                case "obtain":
                    Console.WriteLine(TVInterop.ObtainLockingMechanism(args[1]));
                    break;
                case "uninstall":
                    TVInterop.UninstallLockingMechanism(args[1]);
                    break;
            }
        }
    }
}

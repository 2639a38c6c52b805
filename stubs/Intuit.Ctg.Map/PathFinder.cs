// Stand-in for PathFinder of the maker's shared library, which no registry serves: only the
// members that TVInterop calls.
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Intuit.Ctg.Map
{
    public static class PathFinder
    {
        /// <summary>
        /// The full path of name in the folder of the assembly that calls this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CombineWithAbsolutePathOfCallingAssembly(string name)
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), name);
        }

        public static string GetCompleteExecutingAssemblyDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}

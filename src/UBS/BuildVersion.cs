using System.Reflection;

namespace UBS
{
    /// <summary>
    /// The app's build version, read from the assembly's version.
    /// </summary>
    public class BuildVersion
    {
        public int major;
        public int minor;
        public int build;

        public static BuildVersion Load()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            return new BuildVersion { major = version.Major, minor = version.Minor, build = version.Build };
        }
    }
}

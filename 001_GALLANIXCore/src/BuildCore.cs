/*
 * Holds build-wide constants: version, release channel, listening port and a package end marker.
 */
namespace GALLANIX.Core
{
    public enum BuildType
    {
        Release = 0,
        ReleaseCandidate = 1,
        Beta = 2
    }

    public class BuildCore
    {

        public static readonly string BuildNumber = "v0.30.0";

        public static readonly BuildType BuildType = BuildType.Beta;

        /// <summary>
        /// True when the current channel's value is at least the argument's; as Beta is 2, all
        /// three channels pass.
        /// </summary>
        public static bool IsBuildLevel(BuildType typeTesting) => (int)BuildType >= (int)typeTesting;

        public static readonly int USER_LISTENING_PORT = 3001; 

        /*
         * An end-of-package special marker.
         */
        public static readonly byte[] EOP_MARKER = new byte[] { 9, 11, 18 };
    }
}

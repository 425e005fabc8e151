/*
 * Parses a dotted "major.minor.patch" string into a Version and keeps the last string passed in
 * the static VerStr.
 */
using UnityEngine;

namespace Framework
{
	public class Version
	{
		public Version()
		{
		}

        public static string VerStr = "1.0.0";
        public int BigVersion { get; set; }
        public int MiddleVersion { get; set; }
        public int SmallVersion { get; set; }

        public static Version CreateVersion(string verStr)
        {
            var verArr = verStr.Split('.');
            
            // VerStr is updated before parsing, so it changes even if parsing then throws. "1.2.3"
            // gives 1, 2 and 3.
            VerStr = verStr;
            var version = new Version()
            {
                BigVersion = int.Parse(verArr[0]), 
                MiddleVersion = int.Parse(verArr[1]),
                SmallVersion = int.Parse(verArr[2])
            };
            
            return version;
        }
	}
}

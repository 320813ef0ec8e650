using System.Text.RegularExpressions;

namespace FigmaToUnityUiToolKit.Internal
{

    public static class FigmaToUnityUiToolKitUtility
    {
        /// <summary>
        /// Example: "12:34 Name" becomes "12_34_Name". Every non-ASCII letter is replaced too, and
        /// the trailing newline replace never matches because the regex has already converted it.
        /// </summary>
        public static string FigmaIdToStyleClassName(string fileName)
        {
            // Replace any non-alphanumeric character with an underscore
            return Regex.Replace(fileName, "[^a-zA-Z0-9]", "_").Replace("\n", "_");
        }
        /// <summary>
        /// Same mapping as the style class name but with hyphens: "12:34" becomes "12-34".
        /// </summary>
        public static string FigmaIdToCssName(string fileName)
        {
            // Replace any non-alphanumeric character with a hyphen
            return Regex.Replace(fileName, "[^a-zA-Z0-9]", "-").Replace("\n", "-");
        }

        /// <summary>
        /// Dots are kept so an extension survives: "icon:1.png" becomes "icon_1.png". The space
        /// replace has no effect after the regex.
        /// </summary>
        public static string FigmaIdToFileName(string fileName)
        {
            // Replace any character other than letters, digits and dots with an underscore
            return Regex.Replace(fileName, "[^a-zA-Z0-9.]", "_").Replace(" ", "_");
        }

        /// <summary>
        /// Identical rule to FigmaIdToFileName, applied to vector names.
        /// </summary>
        public static string FigmaVectorNameToFileName(string fileName)
        {
            // Replace any character other than letters, digits and dots with an underscore
            return Regex.Replace(fileName, "[^a-zA-Z0-9.]", "_").Replace(" ", "_");
        }
    }
}

/*
 * Checks how FigmaToUnityUiToolKitUtility turns Figma IDs and vector names into style class, CSS
 * and file names.
 */
using FigmaToUnityUiToolKit.Internal;
using Xunit;

namespace FigmaToUnityUiToolKit.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void Turns_figma_ids_and_vector_names_into_class_css_and_file_names()
        {
            // Colons and spaces become underscores in class and file names and hyphens in CSS
            // names, while the dot before a file extension stays.
            Assert.Equal("12_34_Name", FigmaToUnityUiToolKitUtility.FigmaIdToStyleClassName("12:34 Name"));
            Assert.Equal("12-34-Name", FigmaToUnityUiToolKitUtility.FigmaIdToCssName("12:34 Name"));
            Assert.Equal("icon_1.png", FigmaToUnityUiToolKitUtility.FigmaIdToFileName("icon:1.png"));
            Assert.Equal("arrow_left.svg", FigmaToUnityUiToolKitUtility.FigmaVectorNameToFileName("arrow left.svg"));
        }
    }
}

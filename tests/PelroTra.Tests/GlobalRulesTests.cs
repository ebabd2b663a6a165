/*
 * Pins two helpers by example: Global.GetImagePath, which turns a recipe image address into the
 * https thumbnail address for its folder, and the GetStringBetween string extension. The assembly
 * attribute turns off parallel test runs for the whole test assembly, so tests that share the
 * app's static state, such as Global's lists and the harness's current pages, run one at a time.
 */
using PelroTra.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelroTra.Tests
{
    public class GlobalRulesTests
    {
        [Fact]
        public void GetImagePathMapsEachFolderToItsThumbnail()
        {
            // Each folder maps to its own thumbnail subfolder: featured to featured/thumb, files
            // to files/small, images to images/thumb. An http address or one already in the
            // thumbnail folder gives the same https result, so applying the mapping twice changes
            // nothing.
            Assert.Equal("https://recipesite.example/imgpst/featured/thumb/a.jpg", Global.GetImagePath("http://recipesite.example/imgpst/featured/a.jpg"));
            Assert.Equal("https://recipesite.example/imgpst/featured/thumb/a.jpg", Global.GetImagePath("https://recipesite.example/imgpst/featured/thumb/a.jpg"));
            Assert.Equal("https://recipesite.example/files/small/b.jpg", Global.GetImagePath("https://recipesite.example/files/b.jpg"));
            Assert.Equal("https://recipesite.example/files/small/b.jpg", Global.GetImagePath("http://recipesite.example/files/small/b.jpg"));
            Assert.Equal("https://recipesite.example/images/thumb/c.jpg", Global.GetImagePath("https://recipesite.example/images/c.jpg"));
            Assert.Equal("https://recipesite.example/images/thumb/c.jpg", Global.GetImagePath("http://recipesite.example/images/thumb/c.jpg"));
            // An address on the mirror host moves to the main host's images folder without a
            // thumbnail subfolder.
            Assert.Equal("https://recipesite.example/images/d.jpg", Global.GetImagePath("http://mirrorsite.example/RS/images/d.jpg"));
            // This one file name maps to a fixed featured thumbnail instead of following the
            // folder rule.
            Assert.Equal("https://recipesite.example/imgpst/featured/thumb/rasajh-thumbnail.jpg", Global.GetImagePath("http://recipesite.example/images/rasaj-kadhi-1.jpg"));
            // A file that is not a jpg and any address on another host pass through unchanged.
            Assert.Equal("https://recipesite.example/images/e.gif", Global.GetImagePath("https://recipesite.example/images/e.gif"));
            Assert.Equal("https://other.example/images/f.jpg", Global.GetImagePath("https://other.example/images/f.jpg"));
        }

        [Fact]
        public void GetStringBetweenFindsTheTextOrGivesEmpty()
        {
            Assert.Equal("abc123", "<iframe src=\"https://www.youtube.com/embed/abc123\"></iframe>".GetStringBetween("embed/", "\""));
            // With no start marker the result is empty rather than null.
            Assert.Equal("", "no markers here".GetStringBetween("embed/", "\""));
            // A start marker with no end marker after it also gives empty, not the rest of the
            // string.
            Assert.Equal("", "embed/abc123".GetStringBetween("embed/", "\""));
        }
    }
}

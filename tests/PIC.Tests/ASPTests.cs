/*
 * Checks, against the sample database, that ASP(1, 1).Present fills a TreeView with a single model
 * node whose procedure children carry set image indexes and tags. It also checks that procedure
 * and key pictures load with the expected sizes.
 */
using System.Windows.Forms;
using Xunit;

namespace PIC.Tests
{
    public class ASPTests
    {
        public ASPTests()
        {
            SampleData.Open();
        }

        [Fact]
        public void PresentBuildsTheModelsProcedureTree()
        {
            TreeView tree = new TreeView();
            new ASP(1, 1).Present(tree);
            Assert.Single(tree.Nodes);
            TreeNode root = tree.Nodes[0];
            Assert.Equal("Ford Transit", root.Text);
            Assert.Equal(new[] { "Key programming", "Lock removal" }, new[] { root.Nodes[0].Text, root.Nodes[1].Text });
            TreeNode programming = root.Nodes[0];
            Assert.Equal(0, programming.ImageIndex);
            Assert.Null(programming.Tag);
            Assert.Equal(1, programming.Nodes[0].ImageIndex);
            Assert.Null(programming.Nodes[0].Tag);
            Assert.Equal(2, programming.Nodes[1].ImageIndex);
            Assert.Equal(1, programming.Nodes[1].Tag);
            Assert.Equal(3, root.Nodes[1].Nodes[0].ImageIndex);
            Assert.Equal(2, root.Nodes[1].Nodes[0].Tag);
            // Only the first procedure node is asserted expanded; the second node's state is not
            // checked.
            Assert.True(programming.IsExpanded);
        }

        [Fact]
        public void PicturesAreReadFromTheProcedurePictureFile()
        {
            // In the sample, procedure 2 has a picture and 3 has none, and ICASPPic(1) gives a 200
            // by 120 image.
            Assert.True(ICASPPic.HasPicture(2));
            Assert.False(ICASPPic.HasPicture(3));
            ICASPPic pic = new ICASPPic(1);
            Assert.Equal(200, pic.Picture.Width);
            Assert.Equal(120, pic.Picture.Height);
            Assert.Equal(40, new ICKeyPic(2).Picture.Width);
        }
    }
}

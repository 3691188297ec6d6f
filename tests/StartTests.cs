/*
 * Replays every line of example.txt through the app, then checks the mode, the vertex and member
 * names, and the counts of three vertices and two members.
 */
using System.IO;
using InterfaceClass;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void ReadmeExampleDrawsTheBeamAndChangesTheMode()
        {
            Harness h = new Harness();
            string shown = null;
            foreach (string line in File.ReadAllLines("example.txt"))
                shown = h.App.Run(line) ?? shown;
            Assert.Contains("mode: SingleSelect", shown);
            foreach (string name in new[] { "= A", "= B", "= C", "= (1)", "= (2)" }) Assert.Contains(name, shown);
            Assert.Equal(3, GameManager.gameManager.drawVertices.numVertex);
            Assert.Equal(2, GameManager.gameManager.drawMembers.numMember);
            h.NoErrors();
        }
    }
}

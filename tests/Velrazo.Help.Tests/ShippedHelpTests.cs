/*
 * Checks that the help pages shipped to the test output under guide/PxHelp load for each language
 * with the HTML manager. The only root must be the page with ID home, and its single child must be
 * the page with ID buttons.
 */
using System;
using System.IO;
using Xunit;

namespace Velrazo.Help.Tests
{
    public class ShippedHelpTests
    {
        [Theory]
        [InlineData("ita")]
        [InlineData("eng")]
        public void ShippedPagesLoadWithTheHomePageAtTheRoot(string language)
        {
            // As HelpWindow loads UISettings.HelpPath, <program folder>\guide\PxHelp\<language>.
            IPxHelpManager manager = PxHelpManagerFactory.CreateHelpManager("HTML");

            Assert.True(manager.Initialize(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "guide", "PxHelp", language), false));

            IPxHelpTocItem home = Assert.Single(manager.Toc.Nodes);
            Assert.Equal("home", home.HelpItem.ID);
            Assert.Equal("buttons", Assert.Single(home.Nodes).HelpItem.ID);
        }
    }
}

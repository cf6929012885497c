using System;
using System.IO;
using Newtonsoft.Json.Linq;
using WindowsFormsApp1;
using Xunit;

namespace Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsNewProjectStartPage()
        {
            App.NewProject();
            App.Run(() =>
            {
                Assert.Equal(1, DS.getds.online);
                Assert.Equal("0", App.Main.designform.selpage);
                Assert.Contains("class page=loadcom(page);", App.Main.codeform.cedit.Text);
                Assert.Equal(480, DS.getds.LCD_W);
            });
        }
    }
}

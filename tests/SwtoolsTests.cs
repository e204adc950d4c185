using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using SWTOOLS;
using Xunit;

namespace SWTOOLS.Tests
{
    public class SwtoolsTests
    {
        [Fact]
        public void Time1980_HinUndZurueck()
        {
            DateTime t = new DateTime(1980, 1, 2, 1, 0, 0);
            Assert.Equal(t, swtools.Time1980ToTime(90000));
            Assert.Equal(90000u, swtools.TimeToTime1980(t));
        }

        [Fact]
        public void Gleitkomma_GueltigUndKleinAufNull()
        {
            Assert.True(swtools.CheckSingle(1.5f));
            Assert.False(swtools.CheckSingle(Single.NaN));
            Assert.True(swtools.CheckDouble(-2.5));
            Assert.False(swtools.CheckDouble(Double.PositiveInfinity));
            Assert.Equal(0.0f, swtools.SetTo0IfToSmall(1e-13f));
            Assert.Equal(0.5f, swtools.SetTo0IfToSmall(0.5f));
        }

        [Fact]
        public void Ibksl_HaengtTrennerNurEinmalAn()
        {
            String mitTrenner = "daten" + Path.DirectorySeparatorChar;
            Assert.Equal(mitTrenner, swtools.ibksl("daten"));
            Assert.Equal(mitTrenner, swtools.ibksl(mitTrenner));
        }

        [Fact]
        public void MakeValidFilename_ErsetztUngueltigeZeichen()
        {
            Assert.Equal("a_b_c.txt", swtools.MakeValidFilename("a:b/c.txt", '_'));
        }

        [Fact]
        public void GetHelpfileName_NachSprache()
        {
            CultureInfo vorher = Application.CurrentCulture;
            try
            {
                Application.CurrentCulture = new CultureInfo("de-DE");
                Assert.EndsWith("_DEU.CHM", swtools.GetHelpfileName());
                Application.CurrentCulture = new CultureInfo("fr-FR");
                Assert.EndsWith("_ENG.CHM", swtools.GetHelpfileName());
            }
            finally
            {
                Application.CurrentCulture = vorher;
            }
        }

        [Fact]
        public void Delay_WartetMitUndOhneEvents()
        {
            Stopwatch sw = Stopwatch.StartNew();
            swtools.delay(100, true);
            Assert.True(sw.ElapsedMilliseconds > 80);
            sw.Restart();
            swtools.delay(100);
            Assert.True(sw.ElapsedMilliseconds > 80);
        }
    }
}

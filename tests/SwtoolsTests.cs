/*
 * xUnit tests that pin down the expected results of the static swtools helpers and the save and
 * load round trip of Resultfile. Most tests only call pure functions with fixed inputs. The help
 * file test changes the shared Application.CurrentCulture and restores it in finally. The
 * Resultfile test writes real files into the per-user application directory and leaves them there.
 */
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
            // 90000 seconds after 1980-01-01 00:00 are 25 hours, which gives 01:00 on the next
            // day.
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
            // 1e-13 is treated as too small and becomes 0, while 0.5 passes through unchanged.
            Assert.Equal(0.0f, swtools.SetTo0IfToSmall(1e-13f));
            Assert.Equal(0.5f, swtools.SetTo0IfToSmall(0.5f));
        }

        [Fact]
        public void Ibksl_HaengtTrennerNurEinmalAn()
        {
            String mitTrenner = "daten" + Path.DirectorySeparatorChar;
            Assert.Equal(mitTrenner, swtools.ibksl("daten"));
            // A path that already ends in a separator must not get a second one.
            Assert.Equal(mitTrenner, swtools.ibksl(mitTrenner));
        }

        [Fact]
        public void MakeValidFilename_ErsetztUngueltigeZeichen()
        {
            Assert.Equal("a_b_c.txt", swtools.MakeValidFilename("a:b/c.txt", '_'));
            // The NUL character is replaced like ':' and '/', one replacement character for each
            // bad character.
            Assert.Equal("a_b.txt", swtools.MakeValidFilename("a\0b.txt", '_'));
        }

        [Fact]
        public void GetHelpfileName_NachSprache()
        {
            // The culture is global to the application, so it is saved here and put back in
            // finally; otherwise later tests would run under fr-FR.
            CultureInfo vorher = Application.CurrentCulture;
            try
            {
                Application.CurrentCulture = new CultureInfo("de-DE");
                Assert.EndsWith("_DEU.CHM", swtools.GetHelpfileName());
                Application.CurrentCulture = new CultureInfo("fr-FR");
                // A language other than German falls back to the English help file.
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
            // Each bound is below the requested 100 ms to leave room for timer inaccuracy.
            Assert.True(sw.ElapsedMilliseconds > 80);
            sw.Restart();
            swtools.delay(100);
            Assert.True(sw.ElapsedMilliseconds > 80);
        }

        [Fact]
        public void KuerzePfad_GenauAnzahlZeichen()
        {
            // The 41-character path keeps its first 9 and last 9 characters with ".." between
            // them, exactly 20 in all; the 16-character path already fits and stays unchanged.
            Assert.Equal("/home/ben..eadme.txt", swtools.KürzePfad("/home/benutzer/projekte/swtool/readme.txt", 20));
            Assert.Equal("/home/readme.txt", swtools.KürzePfad("/home/readme.txt", 20));
        }

        [Fact]
        public void GetUserDir_UnterAnwendungsdaten()
        {
            String dir = swtools.GetUserDirForThisApplication();
            String appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            Assert.StartsWith(appData + Path.DirectorySeparatorChar, dir);
            Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), dir);
            // On systems whose separator is not a backslash, the result must not contain any
            // backslash.
            if (Path.DirectorySeparatorChar != '\\') Assert.DoesNotContain("\\", dir);
        }

        [Fact]
        public void GetEintrag_ZwischenBeginnUndEnde()
        {
            Assert.Equal("Wert", swtools.GetEintrag("Name=Wert;X=1", 0, "Name=", ";", true));
            // An empty key reads from the start of the string up to the first end separator.
            Assert.Equal("abc", swtools.GetEintrag("abc;def", 0, "", ";", true));
            Assert.Equal("", swtools.GetEintrag("A=;B=2", 0, "A=", ";", true));
            // The last entry has no closing ";" and is still found; a missing key gives
            // KeyNotFound and not an empty string.
            Assert.Equal("Wert", swtools.GetEintrag("X=1;Name=Wert", 0, "Name=", ";", true));
            Assert.Equal(swtools.KeyNotFound, swtools.GetEintrag("X=1;Y=2", 0, "Name=", ";", true));
        }

        [Fact]
        public void GetEintrag_SchluesselInAnfuehrungszeichenZaehltNicht()
        {
            String s = "X=\"Name=a\";Name=\"b;c\",Y=1";
            // "Name=" inside the quoted value of X is skipped. "|" separates alternative end
            // strings, and the ";" inside the quoted "b;c" does not end the value, so the "," ends
            // it.
            Assert.Equal("b;c", swtools.GetEintrag(s, 0, "Name=", ";|,", true));
            Assert.Equal(swtools.KeyNotFound, swtools.GetEintrag("X=\"Name=a\"", 0, "Name=", ";", true));
            // A lone quote between spaces gives an empty string.
            Assert.Equal("", swtools.RemoveAZ(" \" ", '\"'));
        }

        [Fact]
        public void MoveEintrag_MitLangemTrenner()
        {
            String s = "a::b::c";
            Assert.Equal("a", swtools.MoveEintrag(ref s, "::"));
            Assert.Equal("b::c", s);
            // The second call removes "b" and leaves "c", which the third call returns, leaving an
            // empty string.
            swtools.MoveEintrag(ref s, "::");
            Assert.Equal("c", swtools.MoveEintrag(ref s, "::"));
            Assert.Equal(String.Empty, s);
        }

        [Fact]
        public void GetTimeString_StundenUeber24()
        {
            Assert.Equal("025:30:00", swtools.GetTimeString(new TimeSpan(1, 1, 30, 0)));
        }

        [Fact]
        public void Version_TextUndZahl()
        {
            Assert.Equal(115, swtools.GetIntVersion("1.15"));
            // A comma is accepted like a dot, and text without digits gives -1.
            Assert.Equal(205, swtools.GetIntVersion("2,05"));
            Assert.Equal(-1, swtools.GetIntVersion("neu"));
            Assert.Equal("1.15", swtools.getGetStrVersion(115));
        }

        [Fact]
        public void Resultfile_SpeichernUndLaden()
        {
            String dir = swtools.GetUserDirForThisApplication();
            Directory.CreateDirectory(dir);
            Resultfile erg = new Resultfile();
            erg.ZeitStartUTC = new DateTime(2026, 12, 10, 8, 30, 15);
            erg.ZeitEndeUTC = new DateTime(2026, 12, 10, 9, 0, 0);
            erg.Status = 2;
            erg.MaxWiederholungen = 3;
            erg.ErrorList.Add("Größe falsch");
            erg.ErrorList.Add("Übertrag fehlt");
            erg.RückgabeParams = new String[] { "a=1", "b=2" };
            // String.Empty makes Save use its default location, the user directory plus the
            // program name with the extension ".ERG", which the Load call below rebuilds.
            Assert.Null(erg.Save(String.Empty));

            Resultfile geladen = new Resultfile();
            Assert.Null(geladen.Load(Path.Combine(dir, Path.GetFileNameWithoutExtension(erg.ProgrammName) + ".ERG")));
            Assert.Equal(erg.ProgrammName, geladen.ProgrammName);
            Assert.Equal(erg.ZeitStartUTC, geladen.ZeitStartUTC);
            Assert.Equal(erg.ZeitEndeUTC, geladen.ZeitEndeUTC);
            Assert.Equal(2, geladen.Status);
            Assert.Equal(3, geladen.MaxWiederholungen);
            Assert.Equal(erg.Logfilename, geladen.Logfilename);
            Assert.Equal(erg.ErrorList, geladen.ErrorList);
            Assert.Equal(erg.ProcessID, geladen.ProcessID);
            Assert.Equal(erg.RückgabeParams, geladen.RückgabeParams);

            // Load returns the error instead of throwing it: a missing file gives
            // FileNotFoundException and an empty file gives IndexOutOfRangeException.
            Assert.IsType<FileNotFoundException>(new Resultfile().Load(Path.Combine(dir, "fehlt.ERG")));
            File.WriteAllText(Path.Combine(dir, "leer.ERG"), "");
            Assert.IsType<IndexOutOfRangeException>(new Resultfile().Load(Path.Combine(dir, "leer.ERG")));
        }
    }
}

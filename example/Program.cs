/*
 * Runs the swtools helpers on fixed sample inputs and prints each result next to the call that
 * made it, then saves a Resultfile with the default name and loads it back. The printed values
 * match what tests/SwtoolsTests.cs asserts for the same inputs, so the output doubles as a quick
 * manual check.
 */
using System;
using System.Diagnostics;
using System.IO;
using SWTOOLS;

namespace SWTOOLS.Example
{
    // Beispiel: ruft jede Aufgabe der Bibliothek einmal auf und gibt aus, was zurückkommt
    class Program
    {
        static void Main()
        {
            // 90000 seconds are 25 hours, so this prints 1980-01-02 01:00:00, and converting back
            // gives 90000 again.
            DateTime t = swtools.Time1980ToTime(90000);
            Console.WriteLine("Time1980ToTime(90000): {0:yyyy-MM-dd HH:mm:ss}, zurück: {1}", t, swtools.TimeToTime1980(t));
            Console.WriteLine("CheckSingle(NaN): {0}, CheckDouble(2.5): {1}, SetTo0IfToSmall(1e-13): {2}",
                swtools.CheckSingle(Single.NaN), swtools.CheckDouble(2.5), swtools.SetTo0IfToSmall(1e-13f));
            Console.WriteLine("ibksl(\"daten\"): {0}", swtools.ibksl("daten"));
            Console.WriteLine("MakeValidFilename(\"a:b/c.txt\", '_'): {0}", swtools.MakeValidFilename("a:b/c.txt", '_'));
            Console.WriteLine("KürzePfad(..., 20): {0}", swtools.KürzePfad("/home/benutzer/projekte/swtools/readme.txt", 20));
            Console.WriteLine("GetUserDirForThisApplication(): {0}", swtools.GetUserDirForThisApplication());
            Console.WriteLine("GetHelpfileName(): {0}", swtools.GetHelpfileName());
            // The value is quoted, so the result is Wert 1 without the quotes.
            Console.WriteLine("GetEintrag(\"X=1;Name=\\\"Wert 1\\\";Y=2\", Name=, ;): {0}",
                swtools.GetEintrag("X=1;Name=\"Wert 1\";Y=2", 0, "Name=", ";", true));
            String liste = "a::b::c";
            // Returns the text before the first "::" and shortens liste through ref, so this
            // prints a with the rest b::c.
            String erster = swtools.MoveEintrag(ref liste, "::");
            Console.WriteLine("MoveEintrag(\"a::b::c\", \"::\"): {0}, Rest: {1}", erster, liste);
            // Both 100 ms delays are timed together, so about 200 ms is expected.
            Stopwatch sw = Stopwatch.StartNew();
            swtools.delay(100, true);
            swtools.delay(100);
            Console.WriteLine("delay(100, true) + delay(100): {0} ms", sw.ElapsedMilliseconds);
            // One day plus 1:30 is printed as 025:30:00, because the hours are counted past 24.
            Console.WriteLine("GetTimeString(1 d 1:30:00): {0}", swtools.GetTimeString(new TimeSpan(1, 1, 30, 0)));
            Console.WriteLine("GetIntVersion(\"1.15\"): {0}, getGetStrVersion(115): {1}",
                swtools.GetIntVersion("1.15"), swtools.getGetStrVersion(115));

            // The loaded file is looked for in this directory, so it is created first; the call
            // does nothing if the directory already exists.
            Directory.CreateDirectory(swtools.GetUserDirForThisApplication());
            Resultfile erg = new Resultfile();
            erg.Status = 1;
            erg.ErrorList.Add("Größe falsch");
            erg.ZeitEndeUTC = DateTime.Now.ToUniversalTime();
            // Save returns an Exception instead of throwing it, and returns null on success.
            Exception fehler = erg.Save(String.Empty);
            Resultfile geladen = new Resultfile();
            // The file is only read back if saving worked, and its name is built from the program
            // name plus ".ERG".
            if (fehler == null)
                fehler = geladen.Load(Path.Combine(swtools.GetUserDirForThisApplication(), Path.GetFileNameWithoutExtension(erg.ProgrammName) + ".ERG"));
            Console.WriteLine("Resultfile Save/Load: {0}", fehler == null ? "Status " + geladen.Status + ", Fehler: " + String.Join(", ", geladen.ErrorList) : fehler.Message);
        }
    }
}

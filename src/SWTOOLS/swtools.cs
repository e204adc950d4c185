/*
 * Provides static helpers for 1980-based second timestamps, float checks, path and file-name
 * handling, quote-aware extraction of keyword-delimited entries, delays, and culture-neutral
 * version numbers. The Resultfile class stores run data as a plain text file in Windows-1252.
 * Eight fixed lines come first, then any number of return parameters. Save writes this layout and
 * Load reads it back in the same order. Both methods return a caught exception instead of
 * throwing, and null on success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;

namespace SWTOOLS
{

    public static class swtools
    {
        /// <summary>
        /// Sentinel returned by GetEintrag when the begin keyword is absent; an empty string
        /// instead means the keyword was found but nothing follows it.
        /// </summary>
        public const String KeyNotFound = "KEY NOT FOUND!";

        // Umrechnung des Dateidatums/Zeitstempels
        public static DateTime Time1980ToTime(UInt32 T1980)
        {
            DateTime T0 = new DateTime(1980, 1, 1, 0, 0, 0);

            // Seconds are added to a 1980-01-01 base with unspecified kind, e.g. 86400 gives
            // 1980-01-02 00:00.
            return T0.AddSeconds(T1980);
        }

        public static UInt32 TimeToTime1980(DateTime T)
        {
            DateTime T0 = new DateTime(1980, 1, 1, 0, 0, 0);

            // Convert.ToUInt32 rounds the fractional seconds to the nearest value and throws
            // OverflowException for times before 1980 or beyond the UInt32 range.
            return Convert.ToUInt32(T.Subtract(T0).TotalSeconds);
        }

        // Prüfen auf gültige Gleitkommazahlen
        public static bool CheckSingle(Single si)
        {
            if (Single.IsInfinity(si) || Single.IsNaN(si)) return false;
            return true;
        }

        public static bool CheckDouble(Double db)
        {
            if (Double.IsInfinity(db) || Double.IsNaN(db)) return false;
            return true;
        }
        public static Single SetTo0IfToSmall(Single value)
        {
            // Magnitudes below 1e-12 are forced to exact 0; the float is widened to double for the
            // comparison.
            Double little = 0.000000000001;

            if (Math.Abs(value) < little) value = 0.0f;

            return value;
        }

        // sorgt dafür, dass das Verzeichnis mit abschließendem Slash vorhanden ist
        public static String ibksl(String Pfad)
        {
            // Adds the platform separator only when it is missing, e.g. "C:\Temp" becomes
            // "C:\Temp\".
            if (!Pfad.EndsWith(Path.DirectorySeparatorChar.ToString())) return Pfad + Path.DirectorySeparatorChar;
            return Pfad;
        }

        // welche Zeichen (AZ) am (vorderen, hinteren) Anfang eines Textes entfernen
        public static String RemoveAZ(String s, char AZchar)
        {
            // Whitespace is trimmed first, then at most one AZchar is removed at each end, e.g. "
            // \"abc\" " gives abc; the empty check after the first removal covers a lone quote.
            String Src = s.Trim();
            if (Src == String.Empty) return String.Empty;

            if ((Src[0] == AZchar)) Src = Src.Remove(0, 1);

            if ((Src != String.Empty) && (Src[Src.Length - 1] == AZchar)) Src = Src.Remove(Src.Length - 1, 1);

            return Src;
        }

        // prüft, ob die Position in IndexOf innerhalb eines "*****"-Textes Bereich ist, ungerechnet das sich im Text befindliche Zeichen AZChar
        public static bool IsInAZ(String S, int TrennerPos, char AZChar)
        {
            bool IsIn = false;
            bool result = false;

            // Every AZChar toggles the state before the position test, so an opening quote counts
            // as inside and a closing one as outside: for a"b"c, positions 1 and 2 are inside, 3
            // is not. A negative or too large position never matches and yields false.
            for (int i = 0; i < S.Length; i++)
            {
                if (S[i] == AZChar) IsIn = !IsIn;
                if (i == TrennerPos) { result = IsIn; break; }
            }
            return result;
        }

        // liefert die Position des ersten Vorkommen eins Textes S, wobei der Text nicht innerhalb eines "*****"-Textes Bereich ist
        private static Int32 getPosKW(String KW, String s, bool IgnoreKeywordInAZ)
        {
            Int32 pKW = -1;

            if (IgnoreKeywordInAZ)
            {
                // Starting at -1 makes the first search begin at index 0; each retry resumes one
                // past the previous hit until a hit lies outside quotes or none is left
                // (IsInAZ(-1) is false).
                do
                {
                    pKW = s.IndexOf(KW, pKW + 1);
                } while ((IsInAZ(s, pKW, '\"') == true) && (pKW > -1));
            }
            else
            {
                pKW = s.IndexOf(KW);
            }
            return pKW;
        }


        // Prüft ob ein "Öffnen-Suchstring" sowie ein "Schliesen-suchstring" enthalten istund liefert zwischen liegenden Text zurück, 
        // Innerhalb eines "*****"(Anführungsstriche) Bereiches sind ungültige Treffer, diese müssen separat durch Fehlerüberprüfung erkannt werden.

        public static String GetEintrag(String S, int PosStart, String KeywordBegin, String KeywordEnd, bool IgnoreKeywordInAZ)
        {
            // PosStart equal to the length gives an empty remainder; a negative value makes
            // Substring throw.
            if (PosStart > S.Length) return String.Empty;

            int p1, p2, p3;
            String so = S.Substring(PosStart);

            if (KeywordBegin != String.Empty)
            {
                p1 = getPosKW(KeywordBegin, so, IgnoreKeywordInAZ);
            }
            else
                p1 = 0;


            if (p1 >= 0)
            {
                // p1 is moved to the last character of the begin keyword so the Remove cuts
                // through it; with an empty keyword p1 becomes -1 and nothing is removed.
                p1 = p1 + KeywordBegin.Length - 1;

                so = so.Remove(0, p1 + 1); // so ist rest der Linie hinter Begin-Keyword

                // das am nächsten liegende End-Keyword begrenzt den Eintrag
                if (KeywordEnd != String.Empty)
                {
                    bool gefunden = false;
                    p2 = so.Length;
                    // KeywordEnd may list alternatives separated by '|' and the earliest hit wins,
                    // e.g. so = "abc;def,ghi" with ";|," gives p2 = 3 and the entry abc.
                    foreach (String Kw in KeywordEnd.Split('|'))
                    {
                        p3 = getPosKW(Kw, so, IgnoreKeywordInAZ);
                        if (p3 >= 0) gefunden = true;

                        if ((p3 >= 0) && (p3 < p2)) p2 = p3;
                    }
                    // With no end keyword found the entry runs to the end of the remaining text.
                    if (!gefunden) p2 = so.Length;     // keines der End-Keyword gefunden
                }
                else
                    p2 = so.Length;

                if (p2 < 0) return String.Empty;

                // The entry is trimmed and loses one surrounding double quote on each side.
                return RemoveAZ(so.Substring(0, p2), '\"');
            }
            return KeyNotFound;
        }

        /// <summary>
        /// Splits at the first Trenner, returns the trimmed head and leaves the trimmed tail in s,
        /// e.g. "a; b; c" with ";" returns a and leaves "b; c"; without a separator the whole text
        /// is returned and s is emptied, so repeated calls consume a list.
        /// </summary>
        public static String MoveEintrag(ref String s, String Trenner)
        {
            String fg = s;
            int p = s.IndexOf(Trenner);

            if (p < 0)
            {
                s = String.Empty;
                return fg.Trim();
            }
            String S1 = s.Substring(0, p);
            String S2 = s.Substring(p + Trenner.Length);
            s = S2.Trim();
            return S1.Trim();
        }

        public static String GetUserDirForThisApplication()
        {
            // Builds ApplicationData\CompanyName\ProductName\ with a trailing separator; the
            // directory is not created here.
            return System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + Application.CompanyName + Path.DirectorySeparatorChar + Application.ProductName + Path.DirectorySeparatorChar;
        }
        
        /// <summary>
        /// The name part is what follows the last backslash and gets ':' '/' and all invalid
        /// file-name characters replaced; the path part has '/' and invalid path characters
        /// replaced before GetDirectoryName drops its last segment, so forward slashes never act as
        /// separators.
        /// </summary>
        public static String MakeValidFilename(String Filename, char ReplaceChar)
        {
            String[] ss = Filename.Split('\\');
            String Name = ss[ss.Length-1];
            Name = Name.Replace(':', ReplaceChar);
            Name = Name.Replace('/', ReplaceChar);

            String pfad = Filename.Replace('/', ReplaceChar);

            char[] ch;
            ch = Path.GetInvalidFileNameChars();
            foreach (char c in ch)
            {
                Name = Name.Replace(c, ReplaceChar);
            }
            Name = Path.GetFileName(Name);
            ch = Path.GetInvalidPathChars();
            foreach (char c in ch)
            {
                pfad = pfad.Replace(c, ReplaceChar);
            }
            pfad = Path.GetDirectoryName(pfad);
            return Path.Combine(pfad, Name);
        }
        
        public static String GetHelpfileName()
        {
            System.Globalization.CultureInfo culture = Application.CurrentCulture;
            // Only the three-letter code DEU picks the German help; any other culture gets ENG,
            // e.g. C:\App\Tool.exe gives C:\App\Tool_DEU.CHM.
            String S = culture.ThreeLetterISOLanguageName.ToUpper();
            String idxfile = String.Empty;
            String AppName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            String AppPfad = Path.GetDirectoryName(Application.ExecutablePath);

            idxfile = Path.Combine(AppPfad, AppName) + '_';
            if (S == "DEU")
            {
                idxfile = idxfile + "DEU.CHM";
            }
            else
            {
                idxfile = idxfile + "ENG.CHM";
            }
            return idxfile;
        }
        /// <summary>
        /// Cuts characters from around the middle and inserts "..": for length 20 and Anzahl 10, k
        /// = 12, p1 keeps 4 characters, p2 drops 6 leaving 4, giving a 10-character result.
        /// </summary>
        public static string KürzePfad(string Pfad, int Anzahl)
        {
            if (Pfad.Length <= Anzahl) return Pfad;

            int l = Pfad.Length / 2;
            String p1 = Pfad.Substring(0, l);
            String p2 = Pfad.Substring(l);

            int k = Pfad.Length - Anzahl + 2;
            String PZ = p1.Substring(0, p1.Length - k / 2) + ".." + p2.Substring(k - k / 2);
            // Falls back to the full path when the shortened form would not be shorter.
            if (PZ.Length >= Pfad.Length) return Pfad;
            return PZ;
        }

        // delay echte de Milliksedunden, während die Eventverarbeitung läuft, evtl gesperrt werden kann
        public static void delay(int T_ms, bool Events)
        {
            // Spins on the wall clock for the whole time; with Events set, the message loop is
            // pumped on each pass so the UI keeps responding.
            DateTime Anfang = DateTime.Now;

            while (DateTime.Now < Anfang.AddMilliseconds(T_ms))
            {
                if (Events)
                    Application.DoEvents();
            }
        }

        public static void delay(int T_ms)
        {
            DateTime Anfang = DateTime.Now;

            // Sleeps 1 ms per pass without pumping messages, so a UI thread stays blocked for the
            // full delay.
            while (DateTime.Now < Anfang.AddMilliseconds(T_ms))
                Thread.Sleep(1);
        }

        public static String GetTimeString(TimeSpan T)
        {
            // Hours are total hours, not capped at 24 and padded to three digits, e.g. 1 day 2 h 3
            // min 4 s gives 026:03:04.
            int Stunde = (int)T.TotalHours;
            int Minute = T.Minutes;
            int Secunde = T.Seconds;

            return String.Format("{0:000}:{1:00}:{2:00}", Stunde, Minute, Secunde);
        }

        public static Char GetDecimalTrenner()
        {
            // Uses the currency decimal separator of the current culture, taking its first
            // character.
            return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator[0];
        }


        public static int GetIntVersion(String sVersion)
        {
            // Both '.' and ',' are mapped to the culture separator, so "1.25" and "1,25" both give
            // 125; unparsable text gives -1.
            string s = sVersion.Replace('.', GetDecimalTrenner());
            s = s.Replace(',', GetDecimalTrenner());
            Double d;
            if (Double.TryParse(s, out d))
            {
                return (int)Math.Round(d * 100);
            }
            return -1;
        }

        public static String getGetStrVersion(int iVersion)
        {
            // Zero means no version and gives an empty string; otherwise 125 gives "1.25" with a
            // dot in any culture.
            if (iVersion == 0) return String.Empty;

            Double d = iVersion / 100.0;
            string s = d.ToString("0.00");
            return s.Replace(GetDecimalTrenner(), '.');
        }
    }

    public class Resultfile
    {
        public string ProgrammName;
        public DateTime ZeitStartUTC;
        public DateTime ZeitEndeUTC;
        public int Status;
        public int MaxWiederholungen;
        public string Logfilename;
        public List<string> ErrorList;
        public int ProcessID;
        public string[] RückgabeParams;

        /// <summary>
        /// Defaults: start time is now in UTC, end time is MinValue, and the log file is &lt;exe
        /// name&gt;.LOG in the per-user application directory.
        /// </summary>
        public Resultfile()
        {
            ProgrammName = Application.ExecutablePath;
            ZeitStartUTC = DateTime.Now.ToUniversalTime();
            ZeitEndeUTC = DateTime.MinValue;
            Status = 0;
            MaxWiederholungen = 0;
            Logfilename = Path.Combine(swtools.GetUserDirForThisApplication(), Path.GetFileNameWithoutExtension(ProgrammName) + ".LOG");
            ErrorList = new List<string>();
            ProcessID = Process.GetCurrentProcess().Id;
            RückgabeParams = null;
        }

        public System.Exception Load(string Filename)
        {
            string[] ss;
            try
            {
                // Read errors are returned, not thrown, as are parse errors below.
                ss = File.ReadAllLines(Filename, Encoding.GetEncoding(1252));
            }
            catch (Exception ee)
            {
                return ee;
            }

            try
            {
                ProgrammName = ss[0].Trim();
                // Dates use de-DE parsing to match Save. Fewer than eight lines raise an index
                // error that is returned, and fields assigned before it keep their new values.
                ZeitStartUTC = DateTime.Parse(ss[1], new System.Globalization.CultureInfo("de-DE", true));
                ZeitEndeUTC = DateTime.Parse(ss[2], new System.Globalization.CultureInfo("de-DE", true));
                Status = int.Parse(ss[3]);
                MaxWiederholungen = int.Parse(ss[4]);
                Logfilename = ss[5].Trim();
                ErrorList.Clear();
                // Empty parts are dropped, so an empty error line yields an empty list.
                ErrorList.AddRange(ss[6].Split(new String[] { ":CRLF:" }, StringSplitOptions.RemoveEmptyEntries));
                ProcessID = int.Parse(ss[7]);
                // Lines after the eighth become RückgabeParams; with exactly eight lines the
                // previous value is kept.
                if (ss.Length > 8)
                {
                    List<string> l = new List<string>();
                    for (int i = 8; i < ss.Length; i++)
                    {
                        l.Add(ss[i]);
                    }
                    RückgabeParams = l.ToArray();
                }
            }
            catch (System.Exception ee)
            {
                return ee;
            }
            return null;
        }

        public System.Exception Save(string Filename)
        {

            if (Filename == string.Empty)
            {
                // An empty name defaults to <program name>.ERG in the per-user application
                // directory.
                Filename = Path.Combine(swtools.GetUserDirForThisApplication(), Path.GetFileNameWithoutExtension(ProgrammName) + ".ERG");
            }

            List<String> l = new List<string>();

            l.Add(ProgrammName);
            l.Add(ZeitStartUTC.ToString(new System.Globalization.CultureInfo("de-DE", true)));
            l.Add(ZeitEndeUTC.ToString(new System.Globalization.CultureInfo("de-DE", true)));
            l.Add(Status.ToString());
            l.Add(MaxWiederholungen.ToString());
            l.Add(Logfilename);
            String s = String.Empty;
            // Errors are joined with ":CRLF:" so the list stays on one line and the fixed line
            // order holds.
            for (int i = 0; i < ErrorList.Count; i++)
            {
                s = s + ErrorList[i];
                if (i < ErrorList.Count - 1)
                    s = s + ":CRLF:";
            }
            l.Add(s);
            l.Add(ProcessID.ToString());
            if (RückgabeParams != null)
            {
                foreach (String p in RückgabeParams)
                    l.Add(p);
            }
            try
            {
                // Overwrites an existing file; a missing directory or other write error is
                // returned as the exception.
                File.WriteAllLines(Filename, l.ToArray(), Encoding.GetEncoding(1252));
            }
            catch (Exception ee)
            {
                return ee;
            }
            return null;
        }
    }
}

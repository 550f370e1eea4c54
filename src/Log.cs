/*
 * Writes a CSV power log. The constructor creates or overwrites the file and writes a title and
 * column header. Each Write call then reopens the file, appends one row through Dump and closes it
 * again.
 */
using System;
using System.Globalization;
using System.IO;

namespace YellowFrog
{
    public class Log
    {
        public string FileName = "";
        public string FileSize = "0 bytes";

        public Log(string fn)
        {
            FileName = fn;
            using (StreamWriter sw = File.CreateText(FileName))
            {
                sw.WriteLine("YellowFrog Power Log");
                sw.WriteLine("");
                sw.WriteLine("Date,Time,Frequency,Power (dBm),Power (Watts),Overflow/Underflow");
            }
        }

        public void Write(double f, double dbm, double watts, bool overflow, bool underflow)
        {
            using (StreamWriter sw = File.AppendText(FileName))
            {
                // Invariant culture keeps '.' as the decimal mark, so a value cannot split into
                // extra CSV fields; f = 14.2, dbm = 30, watts = 1 gives 14.2000,30.00,1.00.
                string s = f.ToString("F04", CultureInfo.InvariantCulture) + "," + dbm.ToString("F02", CultureInfo.InvariantCulture) + "," + watts.ToString("F02", CultureInfo.InvariantCulture);
                if (overflow)
                    s += ",Overflow";
                if (underflow)
                    s += ",Underflow";
                Dump(s, sw);
                sw.Close();
            }

        }

        public static void Dump(string s, TextWriter w)
        {
            // Date and time are read from the clock when the row is written, formatted in the
            // current culture, and placed before the caller's fields.
            w.WriteLine("{0},{1},{2}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), s);
            w.Flush();
        }
    }
}

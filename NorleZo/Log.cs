/*
 * Appends lines to Log.txt, opening the file for each call; the static constructor deletes any
 * earlier log once before the first write.
 */
using System.IO;

namespace NorleZo
{
    class Log
    {
        static string fileName = "Log.txt";
        static Log()
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        public static void Comment(string s)
        {
            using (StreamWriter sw = new StreamWriter(fileName, true))
            {
                sw.WriteLine(s);
            }
        }
    }
}

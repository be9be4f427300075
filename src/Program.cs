/*
 * Reads a JSON body from json.txt beside the program, POSTs it to the service URL (the value after
 * "-url" replaces the default) and writes the reply to jsonResult.txt. Any failure, including an
 * HTTP error status, is written there instead as a JSON object with the escaped exception message
 * and code "401".
 */
using System;
using System.Net;
using System.IO;
using System.Reflection;

namespace DiaWs
{
    class Program
    {
        /// <summary>
        /// Shared by input and output, so both files resolve beside the executable whatever the
        /// working directory.
        /// </summary>
        static string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        static void Main(string[] args)
        {
            string url = "https://tenant.ws.example/api/v3/sis/json";

            try
            {
                string jsonData = File.ReadAllText(path + "\\json.txt");
                for (int i = 0; i < args.Length; i++)
                {

                    // A trailing "-url" with no value is ignored, and if it is repeated the last
                    // one wins.
                    if (args[i] == "-url" && i + 1 < args.Length)
                    {
                        url = args[i + 1];
                    }
                }

                HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(url);
                wReq.ContentType = "application/json";
                wReq.Method = "POST";
                using (var sw = new StreamWriter(wReq.GetRequestStream()))
                {
                    sw.Write(jsonData);
                    sw.Flush();
                    sw.Close();
                }

                var httpResponse = (HttpWebResponse)wReq.GetResponse();
                using (var sr = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = sr.ReadToEnd();
                    Console.Write("result WS: " + result);
                    resultWrite(result);

                }
            }
            catch (Exception ex)
            {
                // Backslashes are escaped before quotes, because the reverse order would double
                // the backslashes added for quotes.
                resultWrite("{"
                 + "  \"msg\": \"" + ex.Message.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\","
                 + "  \"code\": \"401\""
                        + "}");
            }
        }
        static void resultWrite(string result)
        {
            // Deleting first makes AppendText start a fresh file, so only this run's result
            // remains.
            if (File.Exists(path + "\\jsonResult.txt"))
            {
                File.Delete(path + "\\jsonResult.txt");
            }
            TextWriter ResultWriter = File.AppendText(path + "\\jsonResult.txt");
            ResultWriter.WriteLine(result);
            ResultWriter.Flush();
            ResultWriter.Close();
        }
    }

}

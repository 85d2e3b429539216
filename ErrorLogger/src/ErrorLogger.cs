using System;
using System.IO;

namespace ErrorLogger
{
    /// <summary>
    /// Appends timestamped entries to err.ldx, resolved against the current working directory, not
    /// the executable's folder.
    /// </summary>
    public class ErrorLogger
    {
        //declaration for writer of text file
        private static TextWriter writer;

        public static void Write(string text)
        {

            {
                //text writing to the file
                writer = new StreamWriter(@"err.ldx",true);
                //adding to exisiting one after a new line

                writer.WriteLine(Environment.NewLine + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff ") + 
                    Environment.NewLine + text);
                                
                //writer stream is closed
                writer.Close();

            }

        }
        
        //function to delete file
        public static void DeleteFile()
        {
           try
          {
                 // Any failure to delete is swallowed, so callers get no signal.
                 File.Delete(@"err.ldx");
          }
          catch 
          {
          }

        }
    }
}
